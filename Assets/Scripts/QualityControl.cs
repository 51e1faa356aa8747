/*
 * Holds camera references and field-of-view values set in the Inspector. Awake and Update do
 * nothing.
 */
using UnityEngine;

public class QualityControl : MonoBehaviour
{
	public float	iPhoneGUICameraFov;
	public Camera	GameCamera;
	public Camera	GUICamera;
	public float	iPhoneCameraFov = 57;
	
	void Awake()
	{
	}

	void Update()
	{
	}
}
