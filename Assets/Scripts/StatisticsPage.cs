/// <summary>
/// Opens and closes a statistics page and fills its text meshes with lifetime totals and records
/// from StatisticsManager, SaveGame, TheGame and LocalizationManager. OpenShop activates the page
/// below its resting spot and writes every stat text. It then chains timed calls: _Activate after
/// 0.7 s sets the movement target back to m_vOrgPos, and ShowBottomChains 0.9 s later shows the
/// chains and sets m_bActivated. CloseShop reverses this by cancelling any pending ShowBottomChains
/// and lowering the target, and _CloseShop deactivates the root after 0.5 s. The movement fields
/// are shared with MenuPage.
/// </summary>
public class 
StatisticsPage
 : 
MenuPage
{
	/// <summary>
	/// Each text mesh holds several values, one per line, so the order of terms in each
	/// concatenation below decides which line each value lands on.
	/// </summary>
	public UnityEngine.
TextMesh
 _MainStats,
		_ZombirdsStats, _ZombirdsStats2, _CoinsStats, _FuryStats, _ArrowsStats, _ScoreStats, _OtherStats,
		_HardestObjective, _HardestObjectiveDesc;
	
	private void 
OpenShop
()
	{
		_MenuRoot.
SetActive
( true );
		// Starts 30 units below the resting position and sets the target to that same spot, so the
		// page holds still until _Activate moves the target up.
		_MenuRoot.
transform
.
localPosition
= 
m_vOrgPos
 - UnityEngine.
Vector3
.
up
 * 30f;
		
m_vPosTarget
 = 
_MenuRoot
.
transform
.
localPosition
;
		
_Chains
.
SetActive
( false );
		
m_vChainsMaterialOffset
 = UnityEngine.
Vector2
.
zero
;
		
m_COBackChainMaterial
.
mainTextureOffset
= 
m_vChainsMaterialOffset
;
		
_MainStats
.
text
= StatisticsManager.
singleton
.
TotalBirdsKilled
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalArrowsShot
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalArrowsMissed
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
ShotAccuracy
.
ToString
() + 
" %\n" 
+ 
				FormatHourMinSec
( (int)StatisticsManager.
singleton
.
TotalTimeInFuryMode
) + 
"\n" 
+ StatisticsManager.
singleton
.
TotalCoinsCollected
.
ToString
() + 
"\n" 
+ 
				FormatHourMinSec
( (int)StatisticsManager.
singleton
.
TotalTimeInGameMode
 ) + 
"\n" 
+ StatisticsManager.
singleton
.
TotalNumberPlays
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalPumpkidsLost
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalPumpkidsSaved
.
ToString
()
+ 
"\n" 
+ StatisticsManager.
singleton
.
TotalTweeted
.
ToString
();
		
_ZombirdsStats
.
text
= SaveGame.
HighScoreBirds
.
ToString
() + 
"\n" 
+ ((int)StatisticsManager.
singleton
.
MaxBounceTime
).
ToString
() + 
" s\n" 
+ StatisticsManager.
singleton
.
TotalBirdsEscaped
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
PercentShot
.
ToString
() + 
" %"
;
		
// Seven rows in fixed order; BIRD_02 and BIRD_02_SMALL are summed into a single row by the
// two-argument overload.
_ZombirdsStats2
.
text
= 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_04
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_02
,
		Bird.
EBirdType
.
BIRD_02_SMALL
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_03
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_01
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_05
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_06
 ) + 
"\n" 
+ 
	GetStringStatsZombirds
(
		Bird.
EBirdType
.
BIRD_SKULL
)
;
		
_CoinsStats
.
text
= SaveGame.
HiScoreCollectedGold
 + 
"\n" 
+ StatisticsManager.
singleton
.
TotalBank
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalSpentInStore
.
ToString
();
		
_FuryStats
.
text
= 
	FormatMinSec
( (int)SaveGame.
HiScoreFuryTime
 ) + 
"\n" 
+ StatisticsManager.
singleton
.
TotalFuryStarted
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
TotalBirdsBurned
.
ToString
();
		
_ArrowsStats
.
text
= StatisticsManager.
singleton
.
TotalArrFallKill
.
ToString
() + 
"\nx" 
+ StatisticsManager.
singleton
.
ArrMaxBirdKill
.
ToString
() + 
"\n" 
+ SaveGame.
HighScoreBirdsInARow
.
ToString
() + 
"\n" 
+ SaveGame.
HiScoreKebabInARow
.
ToString
();
		
_ScoreStats
.
text
= SaveGame.
HighScore
.
ToString
() + 
"\n" 
+ StatisticsManager.
singleton
.
CurrentScore
.
ToString
();
		
_OtherStats
.
text
= StatisticsManager.
singleton
.
TotalSecretsPressed
 + 
"\n" 
+ ((int)StatisticsManager.
singleton
.
TotalPumpkidFallDistance
).
ToString
() + 
" m"
;
		
_HardestObjective
.
text
= 
			string
.
Format
( 
LocalizationManager
.
singleton
.
GetText
("STZ_ST_014"), StatisticsManager.
singleton
.
HardestObjectiveAttempts
 );
		// Clamps the hardest objective so it never points past the objective the player has
		// reached, because it is used as an index into Objectives below.
		if( StatisticsManager.
singleton
.
HardestObjectiveIndex
 > SaveGame.
ObjectiveCurrIndex
 ){
			StatisticsManager.
singleton
.
HardestObjectiveIndex
= SaveGame.
ObjectiveCurrIndex
;
		}
		// Shows the hardest objective unless it is index 0 while the player is on the last
		// objective, in which case the current one is shown. Example: with 10 objectives, current
		// index 9 and hardest 0, the text comes from Objectives[9].
		if( StatisticsManager.
singleton
.
HardestObjectiveIndex
> 0 ||
			SaveGame.
ObjectiveCurrIndex
 < TheGame.
singleton
.
Objectives
.Length - 1){
			_HardestObjectiveDesc.
text
= TheGame.
singleton
.
Objectives
[ StatisticsManager.
singleton
.
HardestObjectiveIndex
].
GetTextObjective
();
		}else{
			_HardestObjectiveDesc.
text
= TheGame.
singleton
.
Objectives
[ SaveGame.
ObjectiveCurrIndex
].
GetTextObjective
();
		}
		
		Invoke
( "_Activate", 0.7f );
	}
	
	/// <summary>
	/// Builds one row for a single bird type as the killed, escaped and GetTotalBirdsKilledPumkin
	/// counts, joined by " / ".
	/// </summary>
	private string 
GetStringStatsZombirds
( Bird.EBirdType 
eType
 )
	{
		return 
			StatisticsManager.
singleton
.
GetTotalBirdsKilled
( 
eType
 ) + 
" / " 
+ StatisticsManager.
singleton
.
GetTotalBirdsEscaped
( 
eType
 ) + 
" / " 
+ StatisticsManager.
singleton
.
GetTotalBirdsKilledPumkin
(  eType );
	}
	
	/// <summary>
	/// Same row format for two types, with each column summed first: 3 and 2 kills make the row
	/// start with "5 / ".
	/// </summary>
	private string 
GetStringStatsZombirds
  ( Bird.EBirdType 
eType1
, Bird.EBirdType 
eType2
 )
	{
		int
			nBirdsKilled = StatisticsManager.
singleton
.
GetTotalBirdsKilled
( 
eType1
 ) + StatisticsManager.
singleton
.
GetTotalBirdsKilled
( 
eType2
 ),
			nBirdsEscaped = StatisticsManager.
singleton
.
GetTotalBirdsEscaped
( 
eType1
 ) + StatisticsManager.
singleton
.
GetTotalBirdsEscaped
( 
eType2
 ),
			nBirdsKilledPump = StatisticsManager.
singleton
.
GetTotalBirdsKilledPumkin
(  eType1 )
				+ StatisticsManager.
singleton
.
GetTotalBirdsKilledPumkin
(  eType2 );
		
		return 
			nBirdsKilled + 
" / " 
+ nBirdsEscaped + 
" / " 
+ nBirdsKilledPump;
	}
	
	/// <summary>
	/// Splits whole seconds into minutes and leftover seconds and drops the minutes when they are
	/// zero: 125 gives "2m 5s", 45 gives "45 s".
	/// </summary>
	private string 
FormatMinSec
( int 
nSeconds
 )
	{
		int
			nMinutes = nSeconds / 60,
			nReminderSec = nSeconds - nMinutes * 60;
		
		if( nMinutes > 0 ){
			return nMinutes.
ToString
() + 
"m " 
+ nReminderSec + 
"s";
		}
			
		return nReminderSec + 
" s";
	}
	
	/// <summary>
	/// Always prints all three units, even zeros: 3725 seconds gives 1 hour with 125 left, then 2
	/// minutes and 5 seconds, so "1h 2m 5s".
	/// </summary>
	private string 
FormatHourMinSec
( int 
nSeconds
 )
	{
		int
			nHours = nSeconds / 3600,
			nReminderSec = nSeconds - nHours * 3600,
			nMinutes = nReminderSec / 60;
		
		nReminderSec = nReminderSec - nMinutes * 60;
		
		return 
			nHours.
ToString
() + 
"h " 
+ nMinutes.
ToString
() + 
"m " 
+ nReminderSec.
ToString
() + 
"s";
	}
	
	private void 
_Activate
()
	{
		
m_vPosTarget
 = 
m_vOrgPos
;
		
Invoke
( "ShowBottomChains", 0.9f );
	}
	
	private void 
CloseShop
()
	{
		
_Chains
.
SetActive
( false );
		
// Cancels the chain reveal scheduled by _Activate, so chains hidden here cannot reappear after a
// quick close.
CancelInvoke
( "ShowBottomChains" );
		
// Drops the target lower than the opening offset, by an extra PercentDelta times 10.
m_vPosTarget
 = 
m_vOrgPos
 
			- UnityEngine.
Vector3
.
up
 * (30f + 
PercentDelta
 * 10f);
		
m_fSpeed
 = 0f;
		
Invoke
( "_CloseShop", 0.5f );
		
m_bActivated
 = false;
	}
	
	private void 
ShowBottomChains
()
	{
		
m_bActivated
 = true;
		
_Chains
.
SetActive
( true );
	}
	
	private void 
_CloseShop
()
	{
		
_MenuRoot
.
SetActive
( false );
	}
}
