/*
 * Holds per-coin state that CoinsCustomEmitter creates in Emit and advances each frame.
 */
using UnityEngine;

public class CoinParticle
{
		public Vector3	src;
		public Vector3	start_vel;
		public float	t;
		public float	a1;
		public float	a2;
		public float	a3;
		public float	t1;
		public float	t2;
		public float	v;
}
