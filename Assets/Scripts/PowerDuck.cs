/*
 * When an object tagged "Arrow" enters its trigger, the object stops and hides, asks
 * PowerUpManager for an explosion at its position, and grows its sphere trigger from 0 to
 * _MaxRange over _TimeExplosion seconds. Objects tagged "Birds" that enter while it is exploding
 * are passed to Bird.EvHitByPowerDuck. It destroys itself when the growth ends or when it drops
 * below _FloorY, and game over destroys its collider.
 */
using UnityEngine;

public class PowerDuck : MonoBehaviour
{
	public float _FloorY					= 25.0f;
	public float _MaxRange					= 25.0f;
	public float _TimeExplosion				= 0.5f;

	private float m_fTimer	= 0.0f;
	private SphereCollider m_COSphereCollider;
	private Rigidbody m_CORigidbody;
	private Transform m_COTransform;
	private bool m_bExploding				= false;

	private void Awake()
	{
		TheGame.EventGameOver += EvGameOver;
		m_COTransform = transform;
		m_COSphereCollider = GetComponent<SphereCollider>();
		m_CORigidbody = rigidbody;
	}

	private void OnDestroy()
	{
		TheGame.EventGameOver -= EvGameOver;
	}

	private void Update()
	{
		// Falling below _FloorY destroys it whether or not it is exploding.
		if(m_COTransform.position.y < _FloorY)
		{
			Destroy(gameObject);
		}
		/// eksplozja
		if(m_bExploding)
		{
			if(m_fTimer < _TimeExplosion)
			{
				m_fTimer += Time.deltaTime;
				if(m_fTimer >= _TimeExplosion)
				{
					m_fTimer = _TimeExplosion;
				}
				// With _TimeExplosion 0.5 and _MaxRange 25, after 0.25 s the radius is 12.5; the
				// null check covers the collider destroyed by EvGameOver.
				if(m_COSphereCollider) m_COSphereCollider.radius = (m_fTimer / _TimeExplosion) * _MaxRange;
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
	
	private void EvGameOver()
	{
		Destroy(m_COSphereCollider);
	}

	private void OnTriggerEnter(Collider coCollider)
	{
			//// strzała trafia eksplozje
		if(!m_bExploding && (coCollider.tag == "Arrow"))
		{
			EvHitArrow();
		}
		else if(m_bExploding && coCollider.tag == "Birds")
		{
			EvHitBird(coCollider);
		}
	}

	private void EvHitArrow()
	{
		m_CORigidbody.velocity= Vector3.zero;
		m_CORigidbody.useGravity = false;
		// Radius 0 makes the trigger start small, so it can then expand over birds.
		m_COSphereCollider.radius = 0.0f;
		renderer.enabled = false;
		PowerUpManager.singleton.DuckExplosion(transform.position);
		m_fTimer = 0.0f;
		m_bExploding = true;
		TheGame.singleton.ArrowsNo++;
	}

	private void EvHitBird(Collider coBirdCollider)
	{
		coBirdCollider.GetComponent<Bird>().EvHitByPowerDuck(this);
	}

	private void OnDrawGizmos()
	{
		if(m_COSphereCollider)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, m_COSphereCollider.radius);
		}
	}
}
