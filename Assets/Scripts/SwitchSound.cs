/*
 * Keeps three indicator objects in step with the music state, showing only the one that matches
 * it. On enable it subscribes to MusicManager's change event and applies the state saved in
 * PlayerPrefs under "MusicState", defaulting to MUSIC. The handler is removed on disable.
 */
using UnityEngine;

public class 
SwitchSound
: 
MonoBehaviour
{
	public GameObject
		_MusicON, 
		_AmbientON,
		_Mute;
	
	void
Awake
()
	{
	}
	
	void
OnEnable
()
	{
		MusicManager.
EventMusicChangedState
+= EvSoundSwitched;
		
SwitchMusicTo
( ( MusicManager.EMusicState ) 
PlayerPrefs
.
GetInt
( "MusicState", (int) MusicManager.EMusicState.MUSIC ) );
	}
	
	void
OnDisable
()
	{
		
MusicManager
.
EventMusicChangedState
-= EvSoundSwitched;
	}
	
	void
EvSoundSwitched
( MusicManager.EMusicState 
eState
 )
	{
		
SwitchMusicTo
( 
eState
 );
	}
	
	private void
SwitchMusicTo
( MusicManager.EMusicState 
eState
 )
	{
		switch( 
eState
 ){
		case MusicManager.EMusicState.MUTE:
			
_Mute
.
SetActive
( true );
			
_AmbientON
.
SetActive
( false );
			
_MusicON
.
SetActive
( false );
			break;
		case MusicManager.EMusicState.AMBIENT:
			
_Mute
.
SetActive
( false );
			
_AmbientON
.
SetActive
( true );
			
_MusicON
.
SetActive
( false );
			break;
		case MusicManager.EMusicState.MUSIC:
			
_Mute
.
SetActive
( false );
			
_AmbientON
.
SetActive
( false );
			
_MusicON
.
SetActive
( true );
			break;
		}
	}
}
