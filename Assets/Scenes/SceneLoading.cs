using UnityEngine;

// The scene "Loading": the loading screen with its animated bird; ScreenLoading loads the game scene.
public static class SceneLoading
{
	public static void Build()
	{
		// Camera.main only returns a camera tagged "MainCamera", so this tag is what lets other
		// code find this camera.
		Scenes.Cam("Main Camera", 0f, 0f, -10f, 5f).tag = "MainCamera";

		GameObject go = Scenes.Obj("ScreenLoading", null, 0f, 0f);
		ScreenLoading coLoading = go.AddComponent<ScreenLoading>();
		coLoading._AngryBird = Scenes.Quad("AngryBird", go.transform, 0f, -1f, "Loading/angry_bird").gameObject;
		coLoading._GUITexture = Scenes.Obj("LoadingScreen", go.transform, 0.5f, 0.5f).AddComponent<GUITexture>();
		coLoading._GUITexture.texture = Scenes.Tex("Loading/loading_screen");
	}
}
