/*
 * Scrolls this object along local x at Speed units per second and wraps it to the opposite side,
 * using its own local z as the edge scale.
 */
using UnityEngine;

public class ChmuraMover : MonoBehaviour {
	
		public float Speed;
		
		private Transform m_COTransform;
		// Use this for initialization
		
		void Awake()
		{
				m_COTransform = transform;
		}
		
		// Update is called once per frame
		void Update () 
		{
	
				Vector3 pos = m_COTransform.localPosition;
		
				pos.x += Speed * Time.smoothDeltaTime;

				m_COTransform.localPosition = pos;

				//teleport
				float edge = m_COTransform.localPosition.z;
				// With z = 10, moving right past x = 19 jumps to -18, which is inside the opposite
				// limit, so it does not wrap straight back.
				if( m_COTransform.localPosition.x > edge * 1.9f && Speed > 0.0f )
				{
					pos = m_COTransform.localPosition;
					pos.x = -edge * 1.8f;
					m_COTransform.localPosition = pos;
				}
				if( m_COTransform.localPosition.x < -edge * 1.9f && Speed < 0.0f )
				{
					pos = m_COTransform.localPosition;
					pos.x = edge * 1.8f;
					m_COTransform.localPosition = pos;
				}
		}
}
