/*
 * On Start, replaces the local x scale with the Android field's value.
 */
using UnityEngine;

public class SkalaDekoracji : MonoBehaviour {
	
	public float iOs = 1f;
	public float Android = 1.11f;

	void Start () {

		Vector3 v = transform.localScale;
		v.x = Android;
		transform.localScale = v;
	}
}
