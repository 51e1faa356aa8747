/*
 * Turns a press, drag and release into a shot. Update counts the reload timer down, resets the
 * pose targets to neutral and starts aiming on a press that CanAim allows. While the button is
 * held, UpdateAiming sets the angle and draw from _Strzalka. Releasing calls ShotArrows, while
 * leaving game mode or showing the tutorial cancels the aim without a shot. UpdateAnim then eases
 * each current value toward its target and writes it into clips that never play by themselves.
 */
using UnityEngine;

// The player's bowman: press to aim (Strzalka), drag, release to shoot
public class Bowman : MonoBehaviour
{
		public Strzalka			_Strzalka;
		public Kontener			Strzaly;

		public float			_MinArrowSpeed		= 60.0f;
		public float			_MaxArrowSpeed		= 200.0f;
		public float			_ArrowsAngle		= 5.0f;
		public float			_TimeReload			= 0.3f;

		public GameObject		BowArrow;
		public Animation		Gibanie;
		public GameObject		Bow;

		public AudioSource		_SfxShootNoArrows;
		public AudioSource		_SfxShootFuryArrow;
		public AudioSource		_SfxStrechingBow;

		public static event System.Action< int >			EventShotArrows;

		private bool			m_bAiming			= false;
		private float			m_fReloadTimer		= 0.0f;
		private float			m_fShootAngle		= 90.0f;

		/// <summary>
		/// Pose values run from 0 to 1. 0.5 is the neutral lean, which matches the starting aim
		/// angle of 90.
		/// </summary>
		private float			m_fAnimGibniecieCurr			= 0.5f;
		private float			m_fAnimGibniecieTarget			= 0.5f;

		private float			m_fAnimNaciagniecieCurr			= 0.0f;
		private float			m_fAnimNaciagniecieTarget		= 0.0f;

		private float			m_fAnimNapiecieCurr				= 0.0f;
		private float			m_fAnimNapiecieTarget			= 0.0f;

		private Transform		m_COTransform		= null;

		void Awake()
		{
				m_COTransform = transform;
		}

		/// <summary>
		/// The clips are played with normalizedSpeed 0, so they stand still. UpdateAnim poses them
		/// every frame by setting normalizedTime.
		/// </summary>
		void Start()
		{
				Gibanie.Play( "Gibanie Pupkina" );

				Gibanie[ "Gibanie Pupkina" ].blendMode		= AnimationBlendMode.Blend;
				Gibanie[ "Gibanie Pupkina" ].weight			= 1.0f;
				Gibanie[ "Gibanie Pupkina" ].layer			= 1;
				Gibanie[ "Gibanie Pupkina" ].normalizedSpeed	= 0.0f;
				Gibanie[ "Gibanie Pupkina" ].normalizedTime	= 0.5f;

				Gibanie.Play( "Naciaganie Luku" );

				Gibanie[ "Naciaganie Luku" ].blendMode		= AnimationBlendMode.Blend;
				Gibanie[ "Naciaganie Luku" ].layer			= 4;
				Gibanie[ "Naciaganie Luku" ].normalizedSpeed	= 0.0f;
				Gibanie[ "Naciaganie Luku" ].normalizedTime	= 0.0f;

				Bow.animation.Play( "Default Take" );
				Bow.animation[ "Default Take" ].wrapMode          = WrapMode.ClampForever;
				Bow.animation[ "Default Take" ].normalizedSpeed	  = 0.0f;
				Bow.animation[ "Default Take" ].normalizedTime	  = 0.0f;
		}

		void Update()
		{
				if( m_fReloadTimer > 0.0f )
						m_fReloadTimer -= Time.deltaTime;

				// Reset every frame so that, once aiming stops, UpdateAnim eases the pose back to
				// neutral.
				m_fAnimGibniecieTarget = 0.5f;
				m_fAnimNaciagniecieTarget = 0.0f;
				m_fAnimNapiecieTarget = 0.0f;

				if( Input.GetMouseButtonDown( 0 ) && CanAim() )
				{
						m_bAiming = true;
						_Strzalka.UpdateStartPos();
						_SfxStrechingBow.Play();
				}

				if( m_bAiming )
				{
						if( !TheGame.singleton.m_bGameMode || GameMenu.singleton.IsTutorialVisible )
						{
								m_bAiming = false;
								_Strzalka.Release();
						}
						else if( Input.GetMouseButton( 0 ) )
								UpdateAiming();
						else
						{
								m_bAiming = false;
								_Strzalka.Release();
								ShotArrows();
						}
				}

				// The nocked arrow shows only when arrows are left and the reload is over.
				BowArrow.renderer.enabled = TheGame.singleton.ArrowsNo > 0 && m_fReloadTimer <= 0.0f;

				UpdateAnim();
		}

		bool CanAim()
		{
				if( !TheGame.singleton.m_bGameMode || GameMenu.singleton.IsTutorialVisible )
						return( false );

				RaycastHit hit;
				Ray ray = GameMenu.singleton.GuiCamera.ScreenPointToRay( Input.mousePosition );
				// Searched on each allowed press: a press on any visible Button's collider goes to
				// the menu, not the bow.
				Object[] vButtons = FindSceneObjectsOfType( typeof( Button ) );

				for( int i = 0; i < vButtons.Length; i++ )
				{
						Button coButton = (Button)vButtons[ i ];
						if( coButton.Visible && coButton.collider.Raycast( ray, out hit, 10000.0f ) )
								return( false );
				}
				return( true );
		}

		void UpdateAiming()
		{
				_Strzalka.UpdateEndPos();

				// A zero direction leaves the angle and pose as they were.
				if( _Strzalka.ArrowDir == Vector3.zero )
						return;

				float targetAngle = Vector3.Angle( Vector3.right, _Strzalka.ArrowDir );

				m_fShootAngle = Mathf.Lerp( m_fShootAngle, targetAngle, 12.0f * Time.smoothDeltaTime );
				m_fShootAngle = Mathf.Clamp( m_fShootAngle, 10.0f, 170.0f );

				// Maps the clamped 10 to 170 degrees onto 0 to 1: an angle of 90 gives (90 - 10) /
				// 160 = 0.5.
				m_fAnimGibniecieTarget = ( m_fShootAngle - 10.0f ) / 160.0f;
				m_fAnimNaciagniecieTarget = Mathf.Clamp01( _Strzalka.PercentLegth );

				// Bow tension runs ahead of the draw: a draw of 0.4 asks for 0.6, and a full draw
				// asks for 1.5.
				m_fAnimNapiecieTarget = m_fAnimNaciagniecieTarget * 1.5f;

				Bow.transform.rotation = Quaternion.AngleAxis( 270.0f + m_fShootAngle, -Vector3.forward );
		}

		void UpdateAnim()
		{
				// Adds a lean in the aim's direction that grows with the draw: a target of 0.7 at
				// full draw gives 0.7 + 0.3 = 1.0. The clip is read backwards, through 1 minus the
				// value.
				m_fAnimGibniecieCurr = Mathf.Lerp( m_fAnimGibniecieCurr, m_fAnimGibniecieTarget + m_fAnimNaciagniecieCurr * 0.3f * Sign( m_fAnimGibniecieTarget - 0.5f ), 12.0f * Time.smoothDeltaTime );
				Gibanie.animation[ "Gibanie Pupkina" ].normalizedTime = 1.0f - m_fAnimGibniecieCurr;

				m_fAnimNaciagniecieCurr = Mathf.Lerp( m_fAnimNaciagniecieCurr, m_fAnimNaciagniecieTarget, 12.0f * Time.smoothDeltaTime );
				Gibanie.animation[ "Naciaganie Luku" ].normalizedTime = m_fAnimNaciagniecieCurr;

				m_fAnimNapiecieCurr = Mathf.Lerp( m_fAnimNapiecieCurr, m_fAnimNapiecieTarget, 12.0f * Time.smoothDeltaTime );
				Bow.animation[ "Default Take" ].normalizedTime = m_fAnimNapiecieCurr;
		}

		/// <summary>
		/// Zero counts as negative, so an aim of exactly 0.5 leans toward the low side.
		/// </summary>
		float Sign( float value )
		{
				if( value > 0.0f )
						return( 1.0f );
				return( -1.0f );
		}

		// the shop's upgrades: Power the arrow's speed, Energy the reloading, Crossbow the arrows a shot
		void ShotArrows()
		{
				if( _Strzalka.ArrowDir == Vector3.zero || m_fReloadTimer > 0.0f )
						return;

				if( TheGame.singleton.ArrowsNo <= 0 )
				{
						_SfxShootNoArrows.Play();
						return;
				}

				if( ! TheGame.singleton.IsFuryMode )
					audio.Play();
				else
					_SfxShootFuryArrow.Play();

				// The crossbow count is capped by the arrows left unless unlimited arrows are on.
				int nNumArrows = Shop.singleton.getCrossbow();
				if( !PowerUpManager.singleton.IsUnlimitedArrowsEnabled )
						nNumArrows = Mathf.Min( nNumArrows, TheGame.singleton.ArrowsNo );

				// With a draw of 0.5 and power 1, the speed is Lerp(60, 200, 0.5) = 130.
				float fSpeed = Mathf.Lerp( _MinArrowSpeed, _MaxArrowSpeed, Mathf.Clamp01( _Strzalka.PercentLegth ) ) * Shop.singleton.getPower();

				Vector3			start_pos	 = m_COTransform.position + ( Vector3.forward );
				// The arrow flies against ArrowDir.
				Vector3			velocity	 = -_Strzalka.ArrowDir * fSpeed;

				// Centres the fan: 3 arrows at 5 degrees start at -5 and go -5, 0, 5.
				float fArrowAngle = -( nNumArrows - 1 ) * 0.5f * _ArrowsAngle;

				for( int i = 0; i < nNumArrows; i++ )
				{
						GameObject go = Strzaly.GetItem();

						go.transform.position = start_pos;

						go.SetActive( true );

						go.rigidbody.velocity = Quaternion.Euler( 0.0f, 0.0f, fArrowAngle ) * velocity;

						fArrowAngle += _ArrowsAngle;
				}

				// Energy shortens the reload: 0.3 with energy 2 gives 0.15 seconds.
				m_fReloadTimer = _TimeReload / Shop.singleton.getEnergy();

				if( EventShotArrows != null )
				{
						// Subscribers get the number of arrows fired in this shot.
						EventShotArrows( nNumArrows );
				}
		}
}
