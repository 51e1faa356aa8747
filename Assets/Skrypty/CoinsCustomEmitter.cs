/*
 * Turns gold from killed birds into coins that fly from the kill point to this object's position,
 * drawn through a legacy ParticleEmitter. Kill events from Bird and BirdSkull call Emit once per
 * coin, and each call queues a CoinParticle. Update then moves every coin along the Pos curve with
 * a wobble, rewrites the whole particle array, and raises EventCoinsCollected(1) for each coin
 * that arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsCustomEmitter : MonoBehaviour
{
		/// <summary>
		/// Set in Awake; the last instance to wake overwrites it.
		/// </summary>
		public static CoinsCustomEmitter instance;

		public AnimationCurve Pos;
		public AnimationCurve Size;

		public AnimationCurve Drgania;

		ParticleEmitter emitter;

		Vector3 Target;

		public static event System.Action< int > EventCoinsCollected;
		
		void Awake()
		{
				instance = this;
		
				// Subscribed in Awake and removed in OnDestroy, so the handlers still queue coins
				// while the component is disabled.
				Bird.EventBirdKilledByArrow += EvBirdKilledByArrow;
				BirdSkull.EventBirdSkullKilledByArrow += EvBirdKilledByArrow;

				Bird.EventBirdKilledByPowerDuck += EvBirdKilledByPowerDuck;
				BirdSkull.EventBirdSkullKilledByPowerDuck += EvBirdKilledByPowerDuck;
		}

		void OnDestroy()
		{
				Bird.EventBirdKilledByArrow -= EvBirdKilledByArrow;
				BirdSkull.EventBirdSkullKilledByArrow -= EvBirdKilledByArrow;
				
				Bird.EventBirdKilledByPowerDuck -= EvBirdKilledByPowerDuck;
				BirdSkull.EventBirdSkullKilledByPowerDuck -= EvBirdKilledByPowerDuck;
		}

		// Use this for initialization
		void Start() 
		{
				emitter = GetComponent<ParticleEmitter>();

				// Coins always fly to where the emitter stood at Start; moving it later does not
				// change Target.
				Target = transform.position;
		}

		private List<CoinParticle> coins = new List<CoinParticle>();

		void Update()
		{
				
				if(coins.Count==0) return;

				// A fresh array the size of the live list is built every frame, so the emitter
				// shows one particle per queued coin.
				Particle[] particles = new Particle[coins.Count];

				for(int i=0; i!=coins.Count; i++)
				{
						CoinParticle cp = coins[i];
						
						// t is flight progress from 0 to 1, advancing at v per second, so a coin
						// arrives after 1 to 1.25 seconds.
						cp.t += Time.deltaTime * cp.v;
						cp.t = Mathf.Clamp01(cp.t);

						// The wobble phases grow per frame, scaled by timeScale rather than
						// deltaTime, so they stop while time is paused.
						cp.a1 += cp.t1 * Time.timeScale;
						cp.a2 += cp.t2 * Time.timeScale;

						cp.a3 += cp.t1 * cp.t2 * Time.timeScale;
						
						Particle particle;

						particle = new Particle();

						Vector3 drgania = Vector3.zero;
						
						drgania.x = Mathf.Sin( cp.a1 ) * 2.0f + Mathf.Cos( cp.a2 * 1.4f ) * 2.0f;
						drgania.y = Mathf.Sin( cp.a3 ) * 3.0f + Mathf.Cos( cp.a1 * 0.4f ) * 2.0f;
						
						// x swings up to ±4 and y up to ±5 before Drgania scales them by flight
						// progress.
						drgania *= Drgania.Evaluate(cp.t);

						particle.position = Vector3.Lerp(cp.src, Target, Pos.Evaluate(cp.t)) + drgania;					

						cp.start_vel *= 0.93f;
					
						particle.size =  Size.Evaluate(cp.t) * 4.0f;
						particle.energy = 1;
						particle.color = Color.white;
						
						particles[i] = particle;

						coins[i] = cp;
				}
				
				// Walks backward so that RemoveAt does not shift coins not yet checked. Arrived
				// coins still appear in this frame's array at Target.
				for( int i = coins.Count -1; i >= 0; i-- )
				{
						if(coins[i].t >= 1)
						{
								if( EventCoinsCollected != null )
								{	EventCoinsCollected( 1 );
								}

								coins.RemoveAt(i);
						}
				}
				emitter.particles = particles;
		}

		public void Emit(Vector3 pos)
		{
				pos.z = 0;
				
				CoinParticle p = new CoinParticle();
				
				p.src = pos; 
				p.a1 = Random.value;
				p.a2 = Random.value;
				p.a3 = Random.value;
				// Phase steps of 0.05 to 0.18 per frame and a speed of 0.8 to 1 give each coin its
				// own path and timing.
				p.t1 = Random.Range(0.05f, 0.18f);
				p.t2 = Random.Range(0.05f, 0.18f);
				p.v = Random.Range(0.8f, 1f);
				p.start_vel = Random.insideUnitSphere;
				p.start_vel.z = 0;
				
				coins.Add(p);
				
		}

		void EvBirdKilledByArrow(Bird coBird,Arrow coArrow)
		{
				// Pays out only in game mode and only for birds worth gold. For example, _Gold 3
				// with a SpeedUp multiplier of 2 emits 6 coins, each reported separately on
				// arrival.
				if( TheGame.singleton.m_bGameMode && coBird._Gold > 0 )
				{
						int multi = coBird._Gold;
					
						if( PowerUpManager.singleton.IsSpeedUpEnabled )
						{
								multi *= PowerUpManager.singleton.SpeedUpGoldMultiplier;
						}

				for( int i = 0; i != multi; i++ )
						{
								Emit( coBird.Position );
						}


				}
		}

		void EvBirdKilledByPowerDuck( Bird coBird, PowerDuck coPowerduck )
		{
			// Power-duck kills pay out like arrow kills. The arrow argument is not read, so null
			// is passed.
			EvBirdKilledByArrow( coBird, null );
		}
}
