/*
 * Sets the rope's texture from the fever count, clamped to the texture array; Awake registers the
 * singleton.
 */
using UnityEngine;

public class RageBar : MonoBehaviour {

	public GameObject Rope;
	public Texture2D[] RopeTextures;

	public int FeverCounter {
		set {
			Rope.renderer.material.SetTexture("_MainTex", RopeTextures[Mathf.Clamp(value, 0, RopeTextures.Length-1)]);
		}
	}

	public static RageBar singleton;
	
	void Awake () {
		singleton = this;
	}

}
