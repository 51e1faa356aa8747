/*
 * Scales the particle emitter's emission range by ProcentOrginalu / 100 at start; 50 halves it.
 */
using UnityEngine;

public class ParticleDeatilsLevel : MonoBehaviour
{
	public float ProcentOrginalu  = 100.0f;
	
	void Start ()
	{
	    particleEmitter.minEmission *= ProcentOrginalu / 100.0f;
		particleEmitter.maxEmission *= ProcentOrginalu / 100.0f;
	}
}
