using UnityEngine;

public class ObjectiveDoneTune : MonoBehaviour
{
	bool fade;

	// Use this for initialization
	void Start ()
	{
		// Volume falls 0.025 per frame, so from 1.0 the object lasts about 40 frames.
		audio.volume = 1.0f;
		audio.Play();
		fade = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(fade)
		{
			audio.volume -= 0.025f;
			
			if(audio.volume <= 0.01f)
			{
				Destroy(gameObject);
			}
		}
	}
	
	void StopIt()
	{
		fade = true;
	}
}
