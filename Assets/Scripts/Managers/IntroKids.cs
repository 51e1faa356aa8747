using UnityEngine;
using System;

// The kids of the intro: tapping them is a secret.
public class IntroKids : MonoBehaviour
{
	public static event Action EventSecretPressed;

	void Update()
	{
		RaycastHit hit;
		// Fires only on the frame the press begins, and only if it hits this collider within 10000
		// units.
		if (Input.GetMouseButtonDown(0) && collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000f))
		{
			if (EventSecretPressed != null)
				EventSecretPressed();
		}
	}
}
