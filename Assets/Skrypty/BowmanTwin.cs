/*
 * Drives a bowman who slides in from 4 units left of TheGame.singleton.LeftTopPos.x, fires a set
 * number of arrow volleys up and to the right at random angles, then slides back out. Setting
 * Visible starts a run, and Update steps a four-state machine. ENTERING and LEAVING run the same
 * _AnimEnter curve forward and backward along m_vEndPos. AIMING counts the time between shots,
 * calls ShotArrow, and feeds the aim angle and draw progress into three frozen animation clips
 * through UpdateAnim. Menu and game-over events force the exit, and two static events report the
 * arrows fired and the end of the run.
 */
using UnityEngine;

public class BowmanTwin : MonoBehaviour
{
		/// <summary>
		/// Evaluated at m_fTimer / _TimeEnter (0 to 1) and scaled onto m_vEndPos. A curve value of
		/// 0 leaves the bowman at m_vStartPos, and 1 puts him the full m_vEndPos further along.
		/// </summary>
		public AnimationCurve	_AnimEnter;
		public float			_TimeEnter			= 0.5f;
		/// <summary>
		/// Supplies the arrow objects: ShootMoreArrows takes one per arrow with GetItem, then
		/// positions, activates and launches it.
		/// </summary>
		public Kontener			Strzaly;

		/// <summary>
		/// Volleys per appearance. Each volley fires _NumArrowsPersShot arrows spread _ArrowsAngle
		/// degrees apart, so the defaults give 5 × 3 = 15 arrows.
		/// </summary>
		public int				_NumShoots			= 5;
		public int				_NumArrowsPersShot	= 3;
		public float			_ArrowsAngle		= 10.0f;
		public float			_TimeBtwShoots		= 0.5f;
		/// <summary>
		/// Bounds for the aim angle, passed to the integer Random.Range, whose upper bound is
		/// exclusive, so the defaults pick 45 to 74 degrees.
		/// </summary>
		public int				_MinAngle			= 45;
		public int				_MaxAngle			= 75;

		public GameObject		BowArrow;
		public Animation		Gibanie;
		public GameObject		Bow;
		public float[]			_ShotAngle;

		enum EState
		{
			NOT_ACTIVE	= 0,
			ENTERING	= 1,
			AIMING		= 2,
			LEAVING		= 3
		};

		/// <summary>
		/// Launch speed in units per second, set on each arrow's rigidbody.
		/// </summary>
		private float			m_fArrowSpeed		= 200.0f;
		private float			m_fShootAngle		= 0.0f;

		/// <summary>
		/// In each Curr/Target pair, UpdateAnim eases Curr toward Target. Gibniecie drives the
		/// "Gibanie Pupkina" clip, Naciagniecie drives "Naciaganie Luku", and Napiecie drives the
		/// bow's "Default Take".
		/// </summary>
		private float			m_fAnimGibniecieCurr			= 0.0f;
		private float			m_fAnimGibniecieTarget			= 0.0f;

		private float			m_fAnimNaciagniecieCurr			= 0.0f;
		private float			m_fAnimNaciagniecieTarget		= 0.0f;

		private float			m_fAnimNapiecieCurr				= 0.0f;
		private float			m_fAnimNapiecieTarget			= 0.0f;

		/// <summary>
		/// Every aiming frame resets this to 0.2 s. Once it runs out, Update returns the Gibniecie
		/// and Naciagniecie targets to their neutral 0.5 and 0.
		/// </summary>
		private float			m_fGibniecieZeroTimer			= 0.0f;

		/// <summary>
		/// Entry progress in seconds, from 0 to _TimeEnter. LEAVING counts it back down from
		/// wherever it stands.
		/// </summary>
		private float			m_fTimer			= 0.0f;
		private float			m_fTimeBtwShoots	= 0.0f;

		/// <summary>
		/// Points opposite to the flight direction: arrows get -m_vArrowDir as velocity, and the
		/// aim angle is measured from this vector.
		/// </summary>
		private Vector3			m_vArrowDir			= Vector3.zero;

		private Vector3			m_vStartPos;
		private Vector3			m_vEndPos;

		private Transform		m_COTransform		= null;

		private int				m_nCurrNumShoots	= 0;

		public AudioSource		_SfxShootNoArrows;
		public AudioSource		_SfxShootFuryArrow;
		public AudioSource		_SfxStrechingBow;

		private EState			m_eState			= EState.NOT_ACTIVE;

		/// <summary>
		/// EventShotArrows receives the number of arrows launched per call. EventEndShotingArrows
		/// fires once, when the last volley of a run is shot.
		/// </summary>
		public static event System.Action< int >			EventShotArrows;
		public static event System.Action					EventEndShotingArrows;

		/// <summary>
		/// Setting true starts a new run only from NOT_ACTIVE and resets its timers and shot count.
		/// Setting false sends any active state into LEAVING, so an interrupted entry backs out
		/// from its current position.
		/// </summary>
		public bool Visible
		{
				get{ return( m_eState != EState.NOT_ACTIVE ); }
				set{ if( value == true && m_eState == EState.NOT_ACTIVE )
					 {
						 m_eState = EState.ENTERING;
						 m_fTimer = 0.0f;
						 m_fTimeBtwShoots = 0.0f;
						 m_nCurrNumShoots = 0;
						 enabled = true;
					 }
					 else if( value == false && m_eState != EState.NOT_ACTIVE )
					 {
						 	m_eState = EState.LEAVING;
					 }		
				   }
		}

		void Awake()
		{
				m_COTransform = transform;		
		}

		void OnDestroy()
		{	
		}

		// Use this for initialization
		void Start()
		{
				// Each clip is started, then frozen with normalizedSpeed 0, so that normalizedTime
				// acts as a pose slider. A time of 0.5 here matches the neutral
				// m_fAnimGibniecieCurr value.
				Gibanie.Play( "Gibanie Pupkina" );

				Gibanie[ "Gibanie Pupkina" ].blendMode		= AnimationBlendMode.Blend;
				Gibanie[ "Gibanie Pupkina" ].weight			= 1.0f;
				Gibanie[ "Gibanie Pupkina" ].layer			= 1;
				Gibanie[ "Gibanie Pupkina" ].normalizedSpeed	= 0.0f;
				Gibanie[ "Gibanie Pupkina" ].normalizedTime	= 0.5f;

				m_fAnimGibniecieCurr		= 0.5f;
				m_fAnimGibniecieTarget		= 0.5f;

				Gibanie.Play( "Naciaganie Luku" );
			
				Gibanie[ "Naciaganie Luku" ].blendMode		= AnimationBlendMode.Blend;
				Gibanie[ "Naciaganie Luku" ].layer			= 4;
				Gibanie[ "Naciaganie Luku" ].normalizedSpeed	= 0.0f;
				Gibanie[ "Naciaganie Luku" ].normalizedTime	= 0.0f;

				// ClampForever holds the last frame, which matters because UpdateAnim can push
				// this clip's time up to 1.5.
				Bow.animation.Play( "Default Take" );
				Bow.animation[ "Default Take" ].wrapMode          = WrapMode.ClampForever;
				Bow.animation[ "Default Take" ].normalizedSpeed	  = 0.0f;
				Bow.animation[ "Default Take" ].normalizedTime	  = 0.0f;

				BowArrow.renderer.enabled = false;

				// Keeps the scene's y and z but moves x to 4 units left of LeftTopPos.x. m_vEndPos
				// is an offset added to this point, not an absolute target.
				m_vStartPos = m_COTransform.position;
				m_vStartPos.x = TheGame.singleton.LeftTopPos.x - 4.0f;
				m_vEndPos = new Vector3( 9.5f, 0.0f, 0.0f );

				m_COTransform.position = m_vStartPos;
		}

		void OnEnable()
		{
				GameMenu.EventBtnPlayPressed += EvBtnPlayPressed;		
				GameMenu.EventBtnNewGamePressed += EvBtnPlayPressed;		
				GameMenu.EventBtnMainMenuPressed += EvBtnPlayPressed;		
				
				TheGame.EventGameOver += EvBtnPlayPressed;
		}

		void OnDisable()
		{
				GameMenu.EventBtnPlayPressed -= EvBtnPlayPressed;		
				GameMenu.EventBtnNewGamePressed -= EvBtnPlayPressed;		
				GameMenu.EventBtnMainMenuPressed -= EvBtnPlayPressed;		
				TheGame.EventGameOver -= EvBtnPlayPressed;
		}

		/// <summary>
		/// Bound to the three GameMenu button events and TheGame.EventGameOver, each of which sends
		/// an active bowman into LEAVING.
		/// </summary>
		void EvBtnPlayPressed( )
		{
				Visible = false;
		}

		// Update is called once per frame
		void Update()
		{
				if( m_fGibniecieZeroTimer > 0.0f )
						m_fGibniecieZeroTimer -= Time.deltaTime;
				else
				{
						m_fAnimGibniecieTarget = 0.5f;
						m_fAnimNaciagniecieTarget = 0.0f;
				}

				// Cleared every frame, so the bow tension target stays 0 unless UpdateAiming sets
				// it again in this frame.
				m_fAnimNapiecieTarget = 0.0f;

				switch( m_eState )
				{
						case EState.NOT_ACTIVE:	
								break;
						case EState.ENTERING:
								UpdateEntering();	
								break;
						case EState.AIMING:	
							// Aiming pauses while TheGame.singleton.m_bGameMode is false, which
							// freezes the shot timer and the pose.
							if( TheGame.singleton.m_bGameMode )	
								UpdateAiming();	
								break;
						case EState.LEAVING:	
								UpdateLeaving();	
								break;
				}			
		}

		void UpdateEntering()
		{
				m_fTimer += Time.deltaTime;

				// On arrival the timer is clamped, so the final position is exactly curve(1) and
				// LEAVING later takes a full _TimeEnter. The first aim direction is also picked
				// here.
				if( m_fTimer >= _TimeEnter )
				{
						m_fTimer = _TimeEnter;
						m_fTimeBtwShoots = 0.0f;
						m_nCurrNumShoots = 0;

						// Rotating Vector3.left by angle a around z gives (-cos a, -sin a, 0). For
						// a = 45 that is about (-0.71, -0.71, 0), so the arrows fly up and to the
						// right.
						m_vArrowDir = Quaternion.AngleAxis( Random.Range( _MinAngle, _MaxAngle ), Vector3.forward ) * Vector3.left;
						
						m_eState = EState.AIMING;
				}

				m_COTransform.position = m_vStartPos + _AnimEnter.Evaluate( m_fTimer / _TimeEnter ) * m_vEndPos;
		}
		void UpdateLeaving()
		{
				m_fTimer -= Time.deltaTime;

				// Going below zero ends the run. The component stays enabled, but Update does
				// nothing in NOT_ACTIVE.
				if( m_fTimer < 0.0f )
				{
						m_fTimer = 0.0f;
						m_eState = EState.NOT_ACTIVE;
				}

				m_COTransform.position = m_vStartPos + _AnimEnter.Evaluate( m_fTimer / _TimeEnter ) * m_vEndPos;
		}

		void UpdateAiming()
		{
				m_fTimeBtwShoots += Time.deltaTime;

				// The first volley comes one full _TimeBtwShoots after aiming starts, then one per
				// interval. A new random direction is chosen right after each shot.
				if( m_fTimeBtwShoots >= _TimeBtwShoots )
				{
						m_fTimeBtwShoots = 0.0f;
						ShotArrow();

						m_vArrowDir = Quaternion.AngleAxis( Random.Range( _MinAngle, _MaxAngle ), Vector3.forward ) * Vector3.left;
				}
				
				BowArrow.renderer.enabled = true;
				
				// For the direction picked above, the angle to Vector3.right is 180 - a; for
				// example, a = 45 gives 135.
				float targetAngle = Vector3.Angle( Vector3.right, m_vArrowDir );
				
				// Eases toward the target, closing 12 × smoothDeltaTime of the gap each frame
				// (about 20% at 60 fps). Lerp caps that factor at 1 on slow frames.
				m_fShootAngle = Mathf.Lerp( m_fShootAngle, targetAngle, 12.0f * Time.smoothDeltaTime );
				m_fShootAngle = Mathf.Clamp( m_fShootAngle, 10.0f, 170.0f );
				
				
				// Maps the clamped 10 to 170 degree range onto 0 to 1; for example, 135 gives 125
				// / 160 ≈ 0.78.
				m_fAnimGibniecieTarget = ( m_fShootAngle - 10.0f ) / 160.0f;
				// Draw rises linearly from 0 just after a shot to nearly 1 before the next one.
				// The bow clip target runs 1.5 times as fast.
				m_fAnimNaciagniecieTarget = m_fTimeBtwShoots / _TimeBtwShoots;
				
				m_fAnimNapiecieTarget = m_fAnimNaciagniecieTarget * 1.5f;
				
				m_fGibniecieZeroTimer = 0.2f;

				// Rotates about -z by 270 + angle; a 135-degree aim gives 405 degrees, which is
				// the same as 45.
				Bow.transform.rotation = Quaternion.AngleAxis( 270.0f + m_fShootAngle, -Vector3.forward );

				UpdateAnim();
		}
		void UpdateAnim()
		{
				// The body pose is pushed up to 0.3 further from 0.5 as the draw grows. For
				// example, a target of 0.78 at full draw eases toward 1.08. The clip time is then
				// inverted as 1 - value.
				m_fAnimGibniecieCurr = Mathf.Lerp( m_fAnimGibniecieCurr, m_fAnimGibniecieTarget + m_fAnimNaciagniecieCurr * 0.3f * Sign( m_fAnimGibniecieTarget - 0.5f ), 12.0f * Time.smoothDeltaTime );
				Gibanie.animation[ "Gibanie Pupkina" ].normalizedTime = 1.0f - m_fAnimGibniecieCurr;
				
				m_fAnimNaciagniecieCurr = Mathf.Lerp( m_fAnimNaciagniecieCurr, m_fAnimNaciagniecieTarget, 12.0f * Time.smoothDeltaTime );
				Gibanie.animation[ "Naciaganie Luku" ].normalizedTime = m_fAnimNaciagniecieCurr;
				
				m_fAnimNapiecieCurr = Mathf.Lerp( m_fAnimNapiecieCurr, m_fAnimNapiecieTarget, 12.0f * Time.smoothDeltaTime );
				Bow.animation[ "Default Take" ].normalizedTime = m_fAnimNapiecieCurr;
		}

		/// <summary>
		/// Sets each pose directly to its target scaled by fPercent instead of easing. For example,
		/// fPercent 0.5 with a draw target of 1 gives a clip time of 0.5.
		/// </summary>
		void UpdateAnimFast( float fPercent )
		{
				m_fAnimGibniecieCurr = ( m_fAnimGibniecieTarget + m_fAnimNaciagniecieCurr * 0.3f * Sign( m_fAnimGibniecieTarget - 0.5f ) ) * fPercent;
				Gibanie.animation[ "Gibanie Pupkina" ].normalizedTime = 1.0f - m_fAnimGibniecieCurr;
				
				m_fAnimNaciagniecieCurr = m_fAnimNaciagniecieTarget * fPercent;
				Gibanie.animation[ "Naciaganie Luku" ].normalizedTime = m_fAnimNaciagniecieCurr;
				
				m_fAnimNapiecieCurr = m_fAnimNapiecieTarget * fPercent;
				Bow.animation[ "Default Take" ].normalizedTime = m_fAnimNapiecieCurr;
		}

		/// <summary>
		/// Returns -1 for zero as well as for negatives, so a centred target of 0.5 bends the pose
		/// toward lower values.
		/// </summary>
		float Sign( float value )
		{
				if( value > 0.0f )
						return( 1.0f );
				return( -1.0f );
		}

		/// <summary>
		/// Plays the component's own AudioSource, or _SfxShootFuryArrow in fury mode, then fires
		/// one volley and counts it. The last allowed volley switches to LEAVING, starting from
		/// m_fTimer = _TimeEnter, and raises EventEndShotingArrows.
		/// </summary>
		void ShotArrow()
		{
				if( ! TheGame.singleton.IsFuryMode )
					audio.Play();
				else
				{
					_SfxShootFuryArrow.Play();
				}

				BowArrow.renderer.enabled = false;
				
				ShootMoreArrows( _NumArrowsPersShot, _ArrowsAngle );

				m_nCurrNumShoots ++;

				if( m_nCurrNumShoots >= _NumShoots )
				{
						m_eState = EState.LEAVING;				
						if( EventEndShotingArrows != null )
						{
							EventEndShotingArrows();
						}
				}
				else
						m_eState = EState.AIMING;				

		}

		/// <summary>
		/// Launches one arrow along -m_vArrowDir from one unit of +z in front of the bowman and
		/// reports a count of 1.
		/// </summary>
		void ShootOneArrow()
		{
				Vector3			velocity	 = -m_vArrowDir * m_fArrowSpeed;
				Vector3			start_pos	 = transform.position + Vector3.forward;
				
				GameObject go = Strzaly.GetItem();
				
				go.transform.position = start_pos;
				
				go.SetActive( true );
				
				go.rigidbody.velocity = velocity;

				if( EventShotArrows != null )
				{
						EventShotArrows( 1 );
				}
		}

		/// <summary>
		/// Spreads nNumArrows evenly around the aim direction, starting at an offset of -(n-1) ×
		/// fAngle / 2, so 3 arrows at 10 degrees get -10, 0 and +10. All arrows start at the same
		/// point with the same speed, and EventShotArrows reports the whole count once.
		/// </summary>
		void ShootMoreArrows( int nNumArrows, float fAngle )
		{		
				Vector3			start_pos	 = m_COTransform.position + ( Vector3.forward );			
				Vector3			velocity	 = -m_vArrowDir * m_fArrowSpeed;
				
				float fArrowAngle = -( nNumArrows -1 ) * fAngle * 0.5f;

				for( int i = 0; i < nNumArrows; i++ )
				{					
						GameObject go = Strzaly.GetItem();
						
						go.transform.position = start_pos;
						
						go.SetActive( true );
						
						go.rigidbody.velocity = Quaternion.Euler( 0.0f, 0.0f, fArrowAngle ) * velocity;

						go.GetComponent< Arrow >().ArrowFromBowman = false;

						fArrowAngle += fAngle;
				}

				if( EventShotArrows != null )
				{
						EventShotArrows( nNumArrows );
				}
		}

		Vector3 GetTarget()
		{
				return( Bird.GetActiveBird( 0 ).Position );
		}
}
