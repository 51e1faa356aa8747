/*
 * Plays background music through one AudioSource using a playback state machine that Update
 * drives: fades read _FadeInOutCurve at normalized time and multiply it by m_fCurrentVolume. A
 * clip change goes through FadeOutFadeIn, which either swaps the clip at once or queues it in
 * m_CONextAudioClip for UpdateFadeOut to start when the fade-out ends. A separate sound mode
 * (MUTE, AMBIENT, MUSIC) is kept in PlayerPrefs and cycled by the sound button. ConfirmSwitchSound
 * applies that mode by setting the listener volume and choosing a menu or game clip. Menu and game
 * events subscribed in Awake drive every transition, and a song index advanced by completed
 * objectives is kept across sessions through SecurePrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awoken instance.
	/// </summary>
	public static MusicManager singleton;

	/// <summary>
	/// Raised by EvBtnSwitchSoundPressed with the new mode after each press.
	/// </summary>
	public static event Action<EMusicState> EventMusicChangedState;
	/// <summary>
	/// Read with a 0..1 argument: during a fade-in the argument rises from 0 to 1, and during a
	/// fade-out it falls from 1 to 0.
	/// </summary>
	public AnimationCurve _FadeInOutCurve;
	public AudioClip _GameAmbient;
	public AudioClip _MainMenuAmbient;
	public AudioClip _MainMenuSong;
	public AudioClip[] _Songs;
	public AudioSource _JingleStartGame;
	public AudioSource _JingleObjectiveScreen;
	public AudioSource _JingleSummaryScreen;
	public AudioSource _JingleObjAchieved;
	public float _WaitTimeToPlayJingleGameOver = 1.0f;
	public float _TimeFadeIn = 2.0f;
	public float _TimeFadeOut = 1.0f;
	public float _Volume = 1.0f;
	public bool _FadeInOnAwake = true;
	/// <summary>
	/// With 5, every fifth objective advances m_nCurrentSongIndex by one.
	/// </summary>
	public int _NumObjCompletedToSwitch = 5;
	public float _WaitTimeToPlayFirstTimeMusic = 1.0f;

	/// <summary>
	/// Chooses between menu and game clips in ConfirmSwitchSound and gates LoadMusic.
	/// </summary>
	private bool m_bInMainMenu = true;
	private EMusicState m_eMusicState = EMusicState.MUSIC;
	private float m_fCurrentVolume = 1.0f;
	/// <summary>
	/// Captured in Awake before MUTE can zero the listener, and restored when leaving MUTE.
	/// </summary>
	private float m_fInitListenerVolume = 1.0f;
	/// <summary>
	/// The mode at the time pause was pressed; EvBtnResumePressed compares it with the current mode
	/// to detect a change made while paused.
	/// </summary>
	private EMusicState m_ePrevState = EMusicState.MUSIC;
	/// <summary>
	/// Starts as STOP, the first enum member.
	/// </summary>
	private EState m_eState;
	private int m_nCurrentSongIndex;
	private int m_nNumCompletedObj;
	/// <summary>
	/// Counts up from 0 to _TimeFadeIn during a fade-in and down from _TimeFadeOut to 0 during a
	/// fade-out.
	/// </summary>
	private float m_fFadeInOutTimer;
	private AudioSource m_COAudioSource;
	/// <summary>
	/// A clip queued for when the current fade-out ends; FadeOut clears it.
	/// </summary>
	private AudioClip m_CONextAudioClip;

	/// <summary>
	/// Assumes m_nCurrentSongIndex, which is restored from SecurePrefs, lies within _Songs.
	/// </summary>
	public AudioClip COInitClip
	{
		get
		{
			return _Songs[m_nCurrentSongIndex];
		}
	}

	public bool IsJingleObjectiveScreenPlaying
	{
		get
		{
			return _JingleObjectiveScreen.isPlaying;
		}
	}

	public bool IsMusicEnabled
	{
		get
		{
			return (m_eMusicState == EMusicState.MUSIC);
		}
	}
	
	void Awake()
	{
		singleton = this;
		m_fInitListenerVolume = AudioListener.volume;
		m_COAudioSource = GetComponent<AudioSource>();
		// Guarantees _Songs has at least one entry, so index 0 lookups succeed.
		if (_Songs.Length == 0)
		{
			_Songs = new AudioClip[1];
			_Songs[0] = m_COAudioSource.clip;
		}
		// Defaults to MUSIC when no value was saved.
		m_eMusicState =(EMusicState) PlayerPrefs.GetInt("MusicState", (int) EMusicState.MUSIC);
		// MUTE silences the whole listener, not just this source.
		if (m_eMusicState == EMusicState.MUTE)
		{
			AudioListener.volume = 0.0f;
		}
		else if (m_eMusicState == EMusicState.AMBIENT)
		{
			m_COAudioSource.clip = _MainMenuAmbient;
		}
		m_fCurrentVolume = _Volume;
		m_COAudioSource.volume = m_fCurrentVolume;
		// These two values are written back in OnApplicationPause.
		m_nCurrentSongIndex = SecurePrefs.GetInt("MusicIndex", 0);
		m_nNumCompletedObj = SecurePrefs.GetInt("MusicObjCompl", 0);
		// Playback begins only after _WaitTimeToPlayFirstTimeMusic seconds, through LoadMusic.
		Invoke("LoadMusic", _WaitTimeToPlayFirstTimeMusic);
		GameMenu.EventBtnPlayPressed += EvBtnPlayPressed;
		GameMenu.EventBtnMainMenuPressed += EvBtnMainMenuPressed;
		// Leaving the summary screen is handled like returning to the main menu.
		GameMenu.EventBtnExitSummaryPressed += EvBtnMainMenuPressed;
		GameMenu.EventBtnExitObjectivePressed += EvBtnExitObjectivePressed;
		GameMenu.EventBtnSwitchSoundPressed += EvBtnSwitchSoundPressed;
		GameMenu.EventBtnNewGamePressed += EvBtnNewGamePressed;
		GameMenu.EventBtnPausePressed += EvBtnPausePressed;
		GameMenu.EventBtnResumePressed += EvBtnResumePressed;
		TheGame.EventGameOver += EvGameOver;
		TheGame.EventObjectiveAchieved += EvObjectiveAchieved;
	}

	/// <summary>
	/// Removes each handler added in Awake, since the static events would otherwise keep calling
	/// into a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		GameMenu.EventBtnPlayPressed -= EvBtnPlayPressed;
		GameMenu.EventBtnMainMenuPressed -= EvBtnMainMenuPressed;
		GameMenu.EventBtnExitSummaryPressed -= EvBtnMainMenuPressed;
		GameMenu.EventBtnExitObjectivePressed -= EvBtnExitObjectivePressed;
		GameMenu.EventBtnSwitchSoundPressed -= EvBtnSwitchSoundPressed;
		GameMenu.EventBtnNewGamePressed -= EvBtnNewGamePressed;
		GameMenu.EventBtnPausePressed -= EvBtnPausePressed;
		GameMenu.EventBtnResumePressed -= EvBtnResumePressed;
		TheGame.EventGameOver -= EvGameOver;
		TheGame.EventObjectiveAchieved -= EvObjectiveAchieved;
	}

	void Start()
	{
	}

	/// <summary>
	/// PAUSE and STOP disable the component, so Update stops running until FadeIn or FadeOut sets
	/// enabled again; PLAY does nothing per frame.
	/// </summary>
	void Update()
	{
		switch (m_eState)
		{
			case EState.FADE_IN:
				UpdateFadeIn();
				break;
			case EState.FADE_OUT:
				UpdateFadeOut();
				break;
			case EState.PAUSE:
				enabled = false;
				break;
			case EState.PLAY:
				break;
			case EState.STOP:
				enabled = false;
				break;
		}
	}

	/// <summary>
	/// With _TimeFadeIn 2, after 1 s the volume is curve(0.5) * m_fCurrentVolume; once the timer
	/// reaches 2 it is clamped and the state becomes PLAY.
	/// </summary>
	void UpdateFadeIn()
	{
		m_fFadeInOutTimer += Time.deltaTime;
		if (m_fFadeInOutTimer >= _TimeFadeIn)
		{
			m_fFadeInOutTimer = _TimeFadeIn;
			m_eState = EState.PLAY;
			enabled = true;
		}
		m_COAudioSource.volume = _FadeInOutCurve.Evaluate(m_fFadeInOutTimer / _TimeFadeIn) * m_fCurrentVolume;
	}

	/// <summary>
	/// When the timer reaches 0 it stops the source. If a clip is queued, Stop has already set
	/// STOP, so FadeIn takes its restart branch and re-enables the component.
	/// </summary>
	void UpdateFadeOut()
	{
		m_fFadeInOutTimer -= Time.deltaTime;
		if (m_fFadeInOutTimer <= 0.0f)
		{
			m_fFadeInOutTimer = 0.0f;
			enabled = false;
			Stop();
			if (m_CONextAudioClip != null)
			{
				m_COAudioSource.clip = m_CONextAudioClip;
				m_CONextAudioClip = null;
				FadeIn();
			}
		}
		m_COAudioSource.volume = _FadeInOutCurve.Evaluate(m_fFadeInOutTimer / _TimeFadeOut) * m_fCurrentVolume;
	}

	/// <summary>
	/// Advances to the next song, wrapping to 0, once playback is within _TimeFadeOut of the clip
	/// end; a 120 s clip with a 1 s fade triggers at 119 s. With one song it only disables the
	/// component.
	/// </summary>
	void UpdatePlay()
	{
		if (_Songs.Length > 1)
		{
			if (m_COAudioSource.time >= (m_COAudioSource.clip.length - _TimeFadeOut))
			{
				m_nCurrentSongIndex++;
				if (m_nCurrentSongIndex >= _Songs.Length)
				{
					m_nCurrentSongIndex = 0;
				}
				FadeOutFadeIn(_Songs[m_nCurrentSongIndex]);
			}
		}
		else
		{
			enabled = false;
		}
	}

	public void Stop()
	{
		m_COAudioSource.Stop();
		m_eState = EState.STOP;
	}

	public void Pause()
	{
		m_COAudioSource.Pause();
		m_eState = EState.PAUSE;
	}

	public void Resume()
	{
		if ((m_eState == EState.PAUSE) || (m_eState == EState.STOP))
		{
			m_COAudioSource.Play();
			m_eState = EState.PLAY;
		}
	}

	/// <summary>
	/// Restores full volume at once, without a fade.
	/// </summary>
	public void Play()
	{
		m_COAudioSource.volume = m_fCurrentVolume;
		m_COAudioSource.Play();
		m_eState = EState.PLAY;
	}

	/// <summary>
	/// Unlike Play(), this leaves the volume unchanged.
	/// </summary>
	public void Play(ulong delay)
	{
		m_COAudioSource.Play(delay);
		m_eState = EState.PLAY;
	}

	/// <summary>
	/// From PLAY it starts a full fade-out. From FADE_IN it keeps the same curve point: halfway
	/// through a 2 s fade-in gives a timer of 0.5 of a 1 s fade-out. From PAUSE it goes straight to
	/// STOP. Callers that queue a clip must do so after calling this, because it clears the queue.
	/// </summary>
	public void FadeOut()
	{
		if (m_eState == EState.PLAY)
		{
			m_eState = EState.FADE_OUT;
			m_fFadeInOutTimer = _TimeFadeOut;
			enabled = true;
		}
		else if (m_eState == EState.FADE_IN)
		{
			m_eState = EState.FADE_OUT;
			m_fFadeInOutTimer = ((m_fFadeInOutTimer / _TimeFadeIn) * _TimeFadeOut); 
		}
		else if (m_eState == EState.PAUSE)
		{
			m_eState = EState.STOP;
		}
		m_CONextAudioClip = null;
	}

	public void FadeOutFadeIn(AudioClip coNextMusic)
	{
		// Nothing happens when the requested clip has the same name as the current one and is
		// already playing or fading in.
		if ((coNextMusic.name != m_COAudioSource.clip.name) || ((m_eState != EState.PLAY) && (m_eState != EState.FADE_IN)))
		{
			FadeOut();
			// STOP here means the source was already stopped or paused, so there is nothing to
			// fade out and the new clip starts fading in at once.
			if (m_eState == EState.STOP)
			{
				m_COAudioSource.clip = coNextMusic;
				FadeIn();
			}
			else
			{
				// A later request while still fading out replaces this one.
				m_CONextAudioClip = coNextMusic;
			}
		}
	}

	/// <summary>
	/// PLAY and FADE_IN are left as they are. From FADE_OUT the fade reverses at the same curve
	/// point: 0.25 s left of a 1 s fade-out becomes a timer of 0.5 of a 2 s fade-in.
	/// </summary>
	public void FadeIn()
	{
		if ((m_eState == EState.STOP) || (m_eState == EState.PAUSE))
		{
			m_eState = EState.FADE_IN;
			m_fFadeInOutTimer = 0.0f;
			m_COAudioSource.volume = _FadeInOutCurve.Evaluate(0) * m_fCurrentVolume;
			m_COAudioSource.Play();
			enabled = true;
		}
		else if (m_eState == EState.FADE_OUT)
		{
			m_eState = EState.FADE_IN;
			m_fFadeInOutTimer = ((m_fFadeInOutTimer / _TimeFadeOut) * _TimeFadeIn);
		}
	}

	/// <summary>
	/// The clip is assigned whatever the state, but the fade only starts from STOP, PAUSE or
	/// FADE_OUT.
	/// </summary>
	public void FadeIn(AudioClip coClip)
	{
		m_COAudioSource.clip = coClip;
		FadeIn();
	}

	public bool IsPlaying()
	{
		return m_COAudioSource.isPlaying;
	}

	/// <summary>
	/// Sets the listener to exactly 1 or 0, ignoring m_fInitListenerVolume and the saved mode.
	/// </summary>
	public static void EnableSound(bool bEnabled)
	{
		if (bEnabled)
		{
			AudioListener.volume = 1.0f;
		}
		else
		{
			AudioListener.volume = 0.0f;
		}
	}

	/// <summary>
	/// Reads &lt;dataPath&gt;/TempSfx/&lt;name&gt;.ogg and replaces _Songs[nIndex] only when bytes
	/// arrived. The clip name drops the extension, and FadeOutFadeIn compares that name.
	/// </summary>
	IEnumerator Load(string strSampleName, int nIndex)
	{
		strSampleName += ".ogg";
		print("Laduje muzyke o nazwie " + strSampleName);
		WWW www = new WWW("file://" + Application.dataPath + "/TempSfx/" + strSampleName);
		yield return www;
		if (www.size > 0)
		{
			_Songs[nIndex] = www.GetAudioClip(false);
			_Songs[nIndex].name = strSampleName.Replace(".ogg", string.Empty);
		}
	}

	/// <summary>
	/// Fades in either way; when no bytes arrive, it fades in whatever clip the source already
	/// holds.
	/// </summary>
	IEnumerator LoadMainMenu(string strSampleName)
	{
		strSampleName += ".ogg";
		print("Laduje muzyke o nazwie " + strSampleName);
		WWW www = new WWW("file://" + Application.dataPath + "/TempSfx/" + strSampleName);
		yield return www;
		if (www.size > 0)
		{
			_MainMenuSong = www.GetAudioClip(false);
			_MainMenuSong.name = strSampleName.Replace(".ogg", string.Empty);
			m_COAudioSource.clip = _MainMenuSong;
			FadeIn();
		}
		else
		{
			FadeIn();
		}
	}

	IEnumerator LoadClip(AudioClip coClip)
	{
		string strSampleName = coClip.name + ".ogg";
		print("Laduje muzyke o nazwie " + strSampleName);
		WWW www = new WWW("file://" + Application.dataPath + "/TempSfx/" + strSampleName);
		yield return www;
		if (www.error == null)
		{
			coClip = www.GetAudioClip(false);
			coClip.name = strSampleName.Replace(".ogg", string.Empty);
		}
	}

	/// <summary>
	/// Drops any pending pause hook so that a menu animation ending later does not pause the menu
	/// music.
	/// </summary>
	void EvBtnMainMenuPressed()
	{
		m_bInMainMenu = true;
		MenuAnim.EventEndShowing -= EvPauseGame;
		ConfirmSwitchSound();
	}

	/// <summary>
	/// Only MUSIC gets the start jingle, delayed 0.75 s; both AMBIENT and MUTE request the game
	/// ambient clip.
	/// </summary>
	void EvBtnPlayPressed()
	{
		m_bInMainMenu = false;
		if (m_eMusicState == EMusicState.MUSIC)
		{
			FadeOutFadeIn(_Songs[m_nCurrentSongIndex]);
			Invoke("PlayJingleStartGame", 0.75f);
		}
		else
		{
			FadeOutFadeIn(_GameAmbient);
		}
	}

	/// <summary>
	/// Cycles MUSIC to AMBIENT to MUTE and back to MUSIC, then saves the result. Outside the main
	/// menu the change takes effect later, on resume or on return to the menu.
	/// </summary>
	void EvBtnSwitchSoundPressed()
	{
		switch (m_eMusicState)
		{
			case EMusicState.MUTE:
				m_eMusicState = EMusicState.MUSIC;
				break;
			case EMusicState.AMBIENT:
				m_eMusicState = EMusicState.MUTE;
				break;
			case EMusicState.MUSIC:
				m_eMusicState = EMusicState.AMBIENT;
				break;
		}
		PlayerPrefs.SetInt("MusicState", (int)m_eMusicState);
		if (m_bInMainMenu)
		{
			ConfirmSwitchSound();
		}
		if (EventMusicChangedState != null)
		{
			EventMusicChangedState(m_eMusicState);
		}
	}

	/// <summary>
	/// In MUSIC it uses FadeIn(clip) instead of a cross-fade, so the clip is swapped immediately.
	/// </summary>
	void ConfirmSwitchSound()
	{
		switch (m_eMusicState)
		{
			case EMusicState.MUTE:
				AudioListener.volume = 0.0f;
				Stop();
				break;
			case EMusicState.AMBIENT:
				AudioListener.volume = m_fInitListenerVolume;
				if (m_bInMainMenu)
				{
					FadeOutFadeIn(_MainMenuAmbient);
				}
				else
				{
					FadeOutFadeIn(_GameAmbient);
				}
				break;
			case EMusicState.MUSIC:
				AudioListener.volume = m_fInitListenerVolume;
				if (m_bInMainMenu)
				{
					FadeIn(_MainMenuSong);
				}
				else
				{
					FadeIn(_Songs[m_nCurrentSongIndex]);
				}
				break;
		}
	}

	void EvGameOver()
	{
		// The jingle plays _WaitTimeToPlayJingleGameOver seconds after the fade-out starts.
		FadeOut();
		Invoke("PlayJingleGameOver", _WaitTimeToPlayJingleGameOver);
	}

	void EvBtnNewGamePressed()
	{
		MenuAnim.EventEndShowing -= EvPauseGame;
		// Fades the current clip back in without changing it.
		FadeIn();
		PlayJingleStartGame();
	}

	void EvBtnExitObjectivePressed()
	{
		if (m_eMusicState == EMusicState.MUSIC)
		{
			_JingleSummaryScreen.Play();
		}
	}

	/// <summary>
	/// The counter advances in every mode. With a threshold of 5 and 3 songs at index 2, the fifth
	/// objective resets the counter and wraps the index to 0. The fade happens only in MUSIC; in
	/// other modes the new index is used the next time music plays.
	/// </summary>
	void EvObjectiveAchieved(string name)
	{
		if (m_eMusicState == EMusicState.AMBIENT)
		{
			_JingleObjAchieved.Play();
		}
		m_nNumCompletedObj++;
		if (m_nNumCompletedObj >= _NumObjCompletedToSwitch)
		{
			m_nNumCompletedObj = 0;
			m_nCurrentSongIndex++;
			if (m_nCurrentSongIndex >= _Songs.Length)
			{
				m_nCurrentSongIndex = 0;
			}
			if (m_eMusicState == EMusicState.MUSIC)
			{
				FadeOutFadeIn(_Songs[m_nCurrentSongIndex]);
			}
		}
	}

	/// <summary>
	/// If the mode changed while paused, it is reapplied; otherwise the paused source simply
	/// resumes.
	/// </summary>
	void EvBtnResumePressed()
	{
		MenuAnim.EventEndShowing -= EvPauseGame;
		if (m_ePrevState != m_eMusicState)
		{
			ConfirmSwitchSound();
		}
		else
		{
			Resume();
		}
	}

	/// <summary>
	/// The actual Pause waits until MenuAnim.EventEndShowing fires; resume, new game and main menu
	/// remove this hook.
	/// </summary>
	void EvBtnPausePressed()
	{
		m_ePrevState = m_eMusicState;
		MenuAnim.EventEndShowing += EvPauseGame;
	}

	void EvPauseGame()
	{
		if (m_eMusicState != EMusicState.MUTE)
		{
			Pause();
		}
	}

	void PlayJingleGameOver()
	{
		if (m_eMusicState == EMusicState.MUSIC)
		{
			if (TheGame.singleton.ObjectiveDone)
			{
				_JingleObjectiveScreen.Play();
			}
			else
			{
				_JingleSummaryScreen.Play();
			}
		}
	}

	void PlayJingleStartGame()
	{
		if (m_eMusicState == EMusicState.MUSIC)
		{
			_JingleStartGame.Play();
		}
	}

	/// <summary>
	/// Saves only when the app is pausing, not when it resumes.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		if (bPause)
		{
			SecurePrefs.SetInt("MusicIndex", m_nCurrentSongIndex);
			SecurePrefs.SetInt("MusicObjCompl", m_nNumCompletedObj);
		}
	}

	/// <summary>
	/// Runs once after the Awake delay, and only in the main menu and outside MUTE. Without
	/// _FadeInOnAwake it just marks the state as PLAY without calling Play on the source.
	/// </summary>
	void LoadMusic()
	{
		if (m_bInMainMenu)
		{
			if (m_eMusicState != EMusicState.MUTE)
			{
				if (_FadeInOnAwake)
				{
					FadeIn();
				}
				else
				{
					m_eState = EState.PLAY;
				}
			}
		}
	}

	/// <summary>
	/// Stored in PlayerPrefs as an int (MUTE 0, AMBIENT 1, MUSIC 2), so reordering the members
	/// changes what saved values mean.
	/// </summary>
	public enum EMusicState
	{
		MUTE,
		AMBIENT,
		MUSIC
	}

	private enum EState
	{
		STOP,
		PAUSE,
		PLAY,
		FADE_IN,
		FADE_OUT
	}
}
