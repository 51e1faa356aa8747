/*
 * Drives the end-of-run summary: score, coins and birds counters, new-record stickers, a Twitter
 * button and a friends and global leaderboard line. Show either fills everything at once or, when
 * PlayerPrefs "ShowCountingSummary" is 1, starts a state machine that Update steps each frame. It
 * runs DELAY, then SCORE, COINS and BIRDS counting up, then the HISCORE states revealing stickers,
 * and ends at NOT_ACTIVE, which disables the component. m_fTimer is shared by all states and reset
 * at each hand-over. A tap, Hide or FillWholeSummaryScreen jumps straight to the final values.
 * Leaderboard results arrive through TGameCenterWrapper events subscribed in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class 
SummaryMenu
 : 
MonoBehaviour
{
	private enum
EState
	{
		NOT_ACTIVE,
		DELAY,
		SCORE,
		COINS,
		BIRDS,
		HISCORE_SCORE,
		HISCORE_COINS,
		HISCORE_BIRDS,
	}
	
	public OutOfArrows _OutOfArrows;
	public float _TimeCountingScore = 1.5f;
	public TextMesh Score, Coins, Birds, ShopItemsNo;
	public LocalizationTextMeshFont _TextFriendsHiScore;
	public TextMesh _TextGlobalRank;
	public GameObject ShopItemsIcon, _TextRecordToBeat;
	public AnimationCurve _AnimCountingScore;
	public AudioSource _AudioCountingScore;
	public MenuAnim _Twitter, _ChallengeButton;
	public GameObject[] NewSticker;
	/// <summary>
	/// One flag per record, in NewSticker order: 0 score, 1 coins, 2 birds. They are set in
	/// UpdateDelay and read when stickers are revealed.
	/// </summary>
	private bool[]
		m_bWasHiscore = new bool[3];
	public GameObject _GooglePlusOff;

	private EState
		m_eState;
	private float
		m_fTimer;
	private bool
		m_bVisible;
	/// <summary>
	/// Resting position of the friends line, captured in Awake so later updates can undo the
	/// sideways shift made for the Google Plus icon.
	/// </summary>
	private Vector3
		m_vTextFriendsHiScorePos = Vector3.zero;
	
	void
Awake
()
	{
		TwitterWrapper.
EventTwitterPostSucceeded
+= EvTwitterPostSucceeded;
		
TGameCenterWrapper
.
EventRetrieveFriendsToBeatFinished
+= 
EvRetrieveFriendsToBeatFinished
;
		
TGameCenterWrapper
.
EventRetrieveScoreForPlayerIDFinished
+= 
EvRetrieveScoreForPlayerIDFinished
;
		
_GooglePlusOff
.
SetActive
( false );
		
m_vTextFriendsHiScorePos
= _TextFriendsHiScore.
transform
.
localPosition
;
	}
	
	void
OnDestroy
()
	{
		TwitterWrapper.
EventTwitterPostSucceeded
-= EvTwitterPostSucceeded;
		
TGameCenterWrapper
.
EventRetrieveFriendsToBeatFinished
-= 
EvRetrieveFriendsToBeatFinished
;
		
TGameCenterWrapper
.
EventRetrieveScoreForPlayerIDFinished
-= 
EvRetrieveScoreForPlayerIDFinished
;
	}
	
	/// <summary>
	/// On resume while the summary is visible, the challenge button and the leaderboard line are
	/// refreshed, with a 0.5 s wait before scores are requested.
	/// </summary>
	void
OnApplicationPause
( bool 
bPause
 )
	{
		if( !
bPause
 && 
m_bVisible
 ){
			
ShowChallenge
( 0f );
			
UpdateBestScore
(0.5f);
		}
	}
	
	public void
Show
()
	{
		m_bVisible = true;
		
// Length of the DELAY state in seconds; UpdateDelay counts it down.
m_fTimer
= 1f;
		
audio
.
Play
();
		for( int 
a
= 0; 
a
 != 
NewSticker
.Length; ++
a
 ){
			
NewSticker
[
a
].
SetActive
( false );
		}
		// The count badge appears only when at least one shop item is available.
		int
			nItems = Shop.
singleton
.
CountAvailableItems
();
		if( nItems > 0 ){
			ShopItemsIcon.
SetActive
( true );
			ShopItemsNo.
text
= nItems.
ToString
();
		}else{
			ShopItemsIcon.
SetActive
( false );
		}
	
		if( !
_OutOfArrows
.
IsVisible
 ){
			
_OutOfArrows
.
Show
();
		}
	
		
if( 
PlayerPrefs
.
GetInt
( 
"ShowCountingSummary"
, 0 ) == 1 ){
			
_ChallengeButton
.
gameObject
.
SetActive
( false );
			
_Twitter
.
gameObject
.
SetActive
( false );
			
m_eState
 = 
EState
.DELAY;
	    	
enabled
 = true;
			
// Counters start at zero, and the score keeps its eight-digit width from the first frame.
Score
.
text
= 
"00000000";
			
Coins
.
text
= 
"0";
			
Birds
.
text
= 
"0";
			// Record flags from a previous summary are cleared before UpdateDelay sets them again.
			for( int 
a
= 0; 
a
 != 
m_bWasHiscore
.Length; ++a ){
				
m_bWasHiscore
[
a
] = false;
			}

			
UpdateBestScore
(1.5f);
		}else{
			
FillWholeSummaryScreen
();
		}
	}

	/// <summary>
	/// Restores the friends line position, then picks one of three texts. With no connection it
	/// shows an error text and hides the icon. With game center ready it shows a waiting text and
	/// schedules RetrevieScores after fDelay. Otherwise it shows another text beside the Google
	/// Plus icon.
	/// </summary>
	void 
UpdateBestScore( float 
fDelay
 )
	{
		
_TextFriendsHiScore
.
transform
.
localPosition
= m_vTextFriendsHiScorePos;
		if( 
Application
.
internetReachability
 != 
NetworkReachability.NotReachable
 ){
			
_TextGlobalRank
.
text
= 
"?";
			if( TGameCenterWrapper.
IsGameCenterReady
() ){
				_GooglePlusOff.
SetActive
( false );
				
_TextFriendsHiScore
.
Text
= 
			LocalizationManager
.
singleton
.
GetText
( "STZ_M_021" );
				
// Cancelling first keeps a single pending request when Show and a resume both call this within the
// delay.
CancelInvoke
( "RetrevieScores" );
				
Invoke
( "RetrevieScores", fDelay );
			}else{
				
_TextFriendsHiScore
.
Text
= 
			LocalizationManager
.
singleton
.
GetText
( "STZ_M_025" );
				_GooglePlusOff.
SetActive
( true );
				if( 
LocalizationManager
.
singleton
.
SelectedLanguage
 != 
LocalizationManager
.
ELanguageID
.GERMAN ){
					
// Outside German, the text shifts left by the icon's half-width plus 0.1, and the icon is placed
// at the text's right edge, one text half-height lower; Russian adds 0.25 to that drop.
Vector3
 
vExtTextFriendsHiScore
 = 
_TextFriendsHiScore
.
renderer
.
bounds
.
extents
;
					
Vector3
 
vExtGooglePlus
 = 
_GooglePlusOff
.
renderer
.
bounds
.
extents
;
				
	    	    	vExtGooglePlus.x += 0.1f;
				if( 
LocalizationManager
.
singleton
.
SelectedLanguage
 ==
LocalizationManager
.
ELanguageID
.RUSSIAN ){
					
vExtTextFriendsHiScore
.y += 0.25f;
				}
				_TextFriendsHiScore.
transform
.
position
 -= 
new Vector3
( 
vExtGooglePlus
.x, 0f, 0f );
	    		_GooglePlusOff.
transform
.
position
= 
_TextFriendsHiScore
.
transform
.
position
 + 
new Vector3
( 
vExtTextFriendsHiScore
.x + 
vExtGooglePlus
.x, -
vExtTextFriendsHiScore
.y, 0f );
				}else{
					
// German appends padding text before measuring, then trims 2.3 from the half-width to place the
// icon.
_TextFriendsHiScore
.
Text
+= "        an";
					
Vector3
 
vExtTextFriendsHiScore
 = 
_TextFriendsHiScore
.
renderer
.
bounds
.
extents;
					
vExtTextFriendsHiScore
.x -= 2.3f;
		    		_GooglePlusOff.
transform
.
position
= 
_TextFriendsHiScore
.
transform
.
position
 + 
new Vector3
( 
vExtTextFriendsHiScore
.x + 
_GooglePlusOff
.
renderer
.
bounds
.extents.x, -
vExtTextFriendsHiScore
.y, 0f );
				}
			}
		}else{
			
_TextFriendsHiScore
.
Text
= 
			LocalizationManager
.
singleton
.
GetText
( "STZ_SYS_002" );
			_GooglePlusOff.
SetActive
( false );
		}
	}
	
	public void
Hide
()
	{
		m_bVisible = false;
	    AdMobAndroid.
destroyBanner
();
		if( 
_OutOfArrows
.
IsVisible
 ){
			
_OutOfArrows
.
BroadcastMessage
( "Hide", SendMessageOptions.
DontRequireReceiver
 );
		}
		
		if( 
m_eState
 != 
EState
.NOT_ACTIVE ){
			
FillWholeSummaryScreen
();
		}
_Twitter
.
BroadcastMessage
( "Hide", SendMessageOptions.
DontRequireReceiver
 );
	}
	
	/// <summary>
	/// The parameters are not read; the friend to beat is chosen from the local high score. When
	/// none is returned, the player's own alias and high score are shown.
	/// </summary>
	protected void 
EvRetrieveFriendsToBeatFinished
( string 
strLeaderboardID
, List<TGameCenterWrapper.GCFriend> 
vFriendsList
 )
	{
		
_TextFriendsHiScore
.
transform
.
localPosition
= m_vTextFriendsHiScorePos;
		TGameCenterWrapper.
GCFriend
 
vFriendToBeat
 = TGameCenterWrapper.
singleton
.
GetFriendToBeat
( 
SaveGame
.
HighScore
 );
		if( 
vFriendToBeat
 != null ){
			
_TextFriendsHiScore
.
Text
= 
			vFriendToBeat._Alias + " " + vFriendToBeat._Value;
		}else{
			
_TextFriendsHiScore
.
Text
= 
TGameCenterWrapper
.
GetPlayerAlias
() + " " + 
SaveGame
.
HighScore
;
		}
	}
	
	protected void
EvRetrieveScoreForPlayerIDFinished
( 
TGameCenterWrapper.GCFriend
 
gcScore
 )
	{
		// Only the scores leaderboard updates the rank; results for other categories leave it
		// unchanged.
		if( 
gcScore
._Category == "Zombirds.Leaderboard.Scores" ){
			
_TextGlobalRank
.
text
 = 
gcScore
._Rank.
ToString
();
		}
	}
	
	void 
RetrevieScores
()
	{
		
TGameCenterWrapper

.
singleton
.
RetrieveFriendToBeatForPlayerID
(
		"Zombirds.Leaderboard.Scores", SaveGame.
HighScore
, 
TGameCenterWrapper
.
GetPlayerIdentifier
() );
	}
		
	void 
Update
()
	{
		// A tap skips the count only while it is running; during DELAY and after the count it is
		// ignored.
		if( 
Input
.
GetMouseButtonDown
( 0 )
		    && m_eState != EState.NOT_ACTIVE
			&& m_eState != EState.DELAY ){
			
EvPressed
();
		}
	
		switch( 
m_eState
 ){
		// Disabling stops Update entirely until the counting branch of Show enables the component
		// again.
		case 
EState
.NOT_ACTIVE:
	    	
enabled
 = false;
			break;
		case 
EState
.DELAY:
			
UpdateDelay
();
			break;
		case 
EState
.SCORE:
			
UpdateScore
();
			break;
		case 
EState
.COINS:
			
UpdateCoins
();
			break;
		case 
EState
.BIRDS:
			
UpdateBirds
();
			break;
		case 
EState
.HISCORE_SCORE:
			
UpdateHiScoreScore
();
			break;
		case 
EState
.HISCORE_COINS:
			
UpdateHiScoreCoins
();
			break;
		case 
EState
.HISCORE_BIRDS:
			
UpdateHiScoreBirds
();
			break;
		}
	}
	
	private void 
UpdateDelay
()
	{
		
m_fTimer
 -= Time.
deltaTime
;
		if( 
m_fTimer
 <= 0f ){
			
m_fTimer
= 0f;
			// Both SecurePrefs flags are one-shot and are cleared when read, so a later summary
			// does not show the same sticker again. The coins record is instead compared and saved
			// right here.
			if( SecurePrefs.
GetInt
("NewPointsHi", 0 ) == 1 ){
				SecurePrefs.
SetInt
("NewPointsHi", 0 );
				
m_bWasHiscore
[0] = true;
			}
			if( 
TheGame
.
singleton
.
CollectedCoins
 > 
SaveGame
.
HighScoreCoins
 ){
				
SaveGame
.
HighScoreCoins
= 
TheGame
.
singleton
.
CollectedCoins
;
				
m_bWasHiscore
[1] = true;
			}
			if( SecurePrefs.
GetInt
("NewBirdssHi", 0 ) == 1 ){
				SecurePrefs.
SetInt
("NewBirdssHi", 0 );
				
m_bWasHiscore
[2] = true;
			}
			
m_eState
 = 
EState
.SCORE;
		}
	}
	
	private void 
UpdateScore
()
	{
		
Score
.
text
= 
			string
.
Format
( "{0:00000000}", 
UpdateCounters
( ref 
m_fTimer
, 
_TimeCountingScore
, 
TheGame
.
singleton
.
Score
 ) );
		// A zero target moves on at once instead of waiting out the count.
		if( 
m_fTimer
 >= 
_TimeCountingScore
 || 
TheGame
.
singleton
.
Score
 == 0 ){
			
// Reset so that the next counter's curve starts at its beginning.
m_fTimer
= 0f;
			
m_eState
 = 
EState
.COINS;
		}
	}
	
	private void 
UpdateCoins
()
	{
		
Coins
.
text
= 
UpdateCounters
( ref 
m_fTimer
, 
_TimeCountingScore
, 
TheGame
.
singleton
.
CollectedCoins
 ).
ToString
();
		if( 
m_fTimer
 >= 
_TimeCountingScore
 || 
TheGame
.
singleton
.
CollectedCoins
 == 0 ){
			
m_fTimer
= 0f;
			
m_eState
 = 
EState
.BIRDS;
		}
	}
	
	private void 
UpdateBirds
()
	{
		
Birds
.
text
= 
UpdateCounters
( ref 
m_fTimer
, 
_TimeCountingScore
, 
TheGame
.
singleton
.
StatisticsGetValue
( 
TheGame
.
EStatType
.BIRDS_KILLED ) ).
ToString
();
		if( 
m_fTimer
 >= 
_TimeCountingScore
 || 
TheGame
.
singleton
.
StatisticsGetValue
( 
TheGame
.
EStatType
.BIRDS_KILLED ) == 0 ){
			
// Starting halfway makes the first record pause last half of _TimeCountingScore: 0.75 s with the
// default 1.5.
m_fTimer
= 
_TimeCountingScore
 / 2f;
			
m_eState
 = 
EState
.HISCORE_SCORE;
		}
	}
	
	private void 
UpdateHiScoreScore
()
	{
		
m_fTimer
 += Time.
deltaTime
;
		if( 
m_fTimer
 >= 
_TimeCountingScore
 ){
			
m_fTimer
= 0f;
			
ShowChallenge
( 0f );
			
ShowTwitter
( 0f );
			// Each HISCORE state waits _TimeCountingScore and reveals the next flagged sticker,
			// skipping unflagged ones. Example: flags false, true, true reveal the coins sticker
			// here, then the birds sticker one wait later in HISCORE_BIRDS.
			if( 
CheckHiScores
( 0 ) ){
				
m_eState
 = 
EState
.HISCORE_COINS;
			}else if( 
CheckHiScores
( 1 ) ){
				
m_eState
 = 
EState
.HISCORE_BIRDS;
			}else{
			
CheckHiScores
( 2 );
				
m_eState
 = 
EState
.NOT_ACTIVE;
			}
		}
	}
	
	private void 
UpdateHiScoreCoins
()
	{
		
m_fTimer
 += Time.
deltaTime
;
		if( 
m_fTimer
 >= 
_TimeCountingScore
 ){
			
m_fTimer
= 0f;
			if( 
CheckHiScores
( 1 ) ){
				
m_eState
 = 
EState
.HISCORE_BIRDS;
			}else{
			
CheckHiScores
( 2 );
				
m_eState
 = 
EState
.NOT_ACTIVE;
			}
		}
	}
	
	private void 
UpdateHiScoreBirds
()
	{
		
m_fTimer
 += Time.
deltaTime
;
		if( 
m_fTimer
 >= 
_TimeCountingScore
 ){
			
CheckHiScores
( 2 );
			
m_fTimer
= 0f;
			
m_eState
 = 
EState
.NOT_ACTIVE;
			
enabled
 = false;
		}
	}
	
	/// <summary>
	/// Advances m_fTimer by the frame time and reads the curve at the old and new fractions of
	/// fCounterTime, scaled by the target and truncated. Example: target 1000, fCounterTime 1.5,
	/// m_fTimer 0.75 and a curve value of 0.5 give 500. The tick sound starts when the shown value
	/// changes and is not already playing. Once the time is used up, the exact target is returned.
	/// </summary>
	private int 
UpdateCounters
( ref float 
fTimer
, float 
fCounterTime
, int 
nTargetValue
 )
	{
		float
			fTimeOld = 
fTimer
;
		
m_fTimer
+= Time.
deltaTime
;
		if( 
m_fTimer
 < 
fCounterTime
 ){
			int
				nCurrentValue = (int)(
_AnimCountingScore
.
Evaluate
(( 
fTimeOld
)/fCounterTime)*
nTargetValue
),
				nNextValue = (int)(
_AnimCountingScore
.
Evaluate
(( 
m_fTimer
)/fCounterTime)*
nTargetValue
);
			if( 
nCurrentValue
 != 
nNextValue
 ){
				
nCurrentValue
 = 
nNextValue
;
				if( !
_AudioCountingScore
.isPlaying ){
					
_AudioCountingScore
.
Play
();
				}
			}
			return 
nNextValue
;
		}else{
			return 
nTargetValue
;
		}
	}
	
	/// <summary>
	/// nStartIndex must be 0 to 2 to stay inside m_bWasHiscore.
	/// </summary>
	private bool 
CheckHiScores
( int 
nStartIndex
 )
	{
		if( 
m_bWasHiscore
[
nStartIndex
] ){
			ActivateSticker( 
nStartIndex
 );
			return true;
		}
		return false;
	}
	
	private void 
ShowTwitter
( float 
fDelay
 )
	{
		// Shown only while the high score exceeds the value stored under "TwitterHiscore"; the
		// default of -1 lets any high score of zero or more qualify.
		if( SecurePrefs.GetInt("TwitterHiscore", -1) < 
SaveGame
.
HighScore
 ){
			
_Twitter
.
gameObject
.
SetActive
( true );
			
_Twitter
.
ExtraDelay
 = 
fDelay
;
			
_Twitter
.
BroadcastMessage
( "Show", SendMessageOptions.
DontRequireReceiver
 );
		}else{
			
_Twitter
.
gameObject
.
SetActive
( false );
		}
	}
	
	private void 
ShowChallenge
( float 
fDelay
 )
	{
		
_ChallengeButton
.
gameObject
.
SetActive
( false );
	}
	
	private void
ActivateSticker
( int 
nIndex
 )
	{
		
NewSticker
[
nIndex
].
SetActive
( true );
		
NewSticker
[
nIndex
].
audio
.
Play
();
	}
	
	/// <summary>
	/// Stops the state machine, writes the final values, reveals every flagged sticker and shows
	/// the Twitter button with a 2 s extra delay.
	/// </summary>
	private void
FillWholeSummaryScreen
()
	{
		if( m_eState == EState.DELAY ){ m_fTimer = 0f; UpdateDelay(); }	// a count cut short still reads its new hiscores
		
m_eState
 = 
EState
.NOT_ACTIVE;
		
enabled
 = false;
		
Score
.
text
= 
		string
.
Format
( "{0:00000000}", 
TheGame
.
singleton
.
Score
 );
		
Coins
.
text
= 
TheGame
.
singleton
.
CollectedCoins
.
ToString
();
		
Birds
.
text
= 
TheGame
.
singleton
.
StatisticsGetValue
( 
TheGame
.
EStatType
.BIRDS_KILLED ).
ToString
();
		for( int 
a
= 0; 
a
 != 
m_bWasHiscore
.Length; ++a ){
			if( 
m_bWasHiscore
[
a
] && 
NewSticker
[
a
] != null ){
				
NewSticker
[
a
].
SetActive
( true );
			}
		}
		
ShowTwitter
( 2f );
	}
		
	/// <summary>
	/// Parses the major and minor parts of the system version and clamps the minor to 9 so it fits
	/// one decimal: "7.12" gives 7.9. Any parse exception returns false, and 6.0 or above returns
	/// true.
	/// </summary>
	private bool
CanSendOsVersion
()
	{
		string[]
			strVersion = 
	 UnityEngine.
iPhoneSettings
.
systemVersion
.
Split
( '.' );
		float
			fVersion = 3.0f;
		try{
		if( strVersion.
Length
 > 1 ){
			
fVersion
= int.
Parse
( strVersion
[0] );
			
fVersion
+= Mathf.Min( int.
Parse
( strVersion
[1] ), 9 )*0.1f;
			
		}else if( strVersion.
Length
 > 0 ){
			
fVersion
= int.
Parse
( strVersion
[0] );
		}
		if( 
fVersion
 >= 6.0f ){
			return true;
		}
		}catch{
			return false;
		}
		return false;
	}
	
	private void
EvChallengeSubmited
()
	{
		SecurePrefs.
SetInt
("ChallengeHiscore", 
SaveGame
.
HighScore
 );
		
_ChallengeButton
.
BroadcastMessage
( "Hide", SendMessageOptions.
DontRequireReceiver
 );
	}
	
	/// <summary>
	/// Same final values as FillWholeSummaryScreen, but the Twitter button gets no extra delay.
	/// </summary>
	private void 
EvPressed
()
	{
		
m_eState
 = 
EState
.NOT_ACTIVE;
		
enabled
 = false;
		
Score
.
text
= 
		string
.
Format
( "{0:00000000}", 
TheGame
.
singleton
.
Score
 );
		
Coins
.
text
= 
TheGame
.
singleton
.
CollectedCoins
.
ToString
();
		
Birds
.
text
= 
TheGame
.
singleton
.
StatisticsGetValue
( 
TheGame
.
EStatType
.BIRDS_KILLED ).
ToString
();
		
ShowChallenge
( 0f );
		
ShowTwitter
( 0f );
		for( int 
a
= 0; 
a
 != 
m_bWasHiscore
.Length; ++a ){
			if( 
m_bWasHiscore
[
a
] && 
NewSticker
[
a
] != null ){
				
NewSticker
[
a
].
SetActive
( true );
			}
		}
	}
	
	private void 
EvTwitterPostSucceeded
()
	{
		
_Twitter
.
BroadcastMessage
( "Hide", SendMessageOptions.
DontRequireReceiver
 );
	}

	void
EvGameOver
()
	{
	}
	
}
