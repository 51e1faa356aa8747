using UnityEngine;

public class ArrowStab : MonoBehaviour
{   
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // One-shot sound; if the source is not playing on the first frame, the object is destroyed
        // immediately.
        if (!audio.isPlaying)
        {
            GameObject.Destroy(gameObject);
        }
	}
}
