/*
 * Lets the player drag the moon. A press on its collider grabs it, and each frame the button is
 * held moves it by the change in the pointer's world position, with z kept. On release,
 * EventMoonDraged is raised only if the moon actually moved.
 */
using UnityEngine;
using System;

// The moon: it can be dragged across the sky, which is a secret.
public class TheMoon : MonoBehaviour
{
	public static event Action EventMoonDraged;

	private bool	m_bGrabbed = false;
	private bool	m_bMoved = false;
	private Vector3	m_vGrabPoint;

	void Update()
	{
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000f))
		{
			m_bGrabbed = true;
			m_bMoved = false;
			m_vGrabPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		if (m_bGrabbed && Input.GetMouseButton(0))
		{
			Vector3 vPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 vDelta = vPoint - m_vGrabPoint;
			vDelta.z = 0f;
			if (vDelta != Vector3.zero)
			{
				transform.position += vDelta;
				m_bMoved = true;
			}
			m_vGrabPoint = vPoint;
		}

		if (m_bGrabbed && Input.GetMouseButtonUp(0))
		{
			m_bGrabbed = false;
			if (m_bMoved && EventMoonDraged != null)
				EventMoonDraged();
		}
	}
}
