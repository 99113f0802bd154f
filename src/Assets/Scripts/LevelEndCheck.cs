/*
 * Decides when a mission ends and how, then loads the debrief scene and logs analytics events.
 * Start finds the civilian soldiers, schedules the mission-start notification and the analytics
 * setup, and marks the level as started. While LevelStatics.isLevelGameOn is true, Update runs its
 * checks once per cooldown: it fails the level when no soldiers or paratroopers remain, runs each
 * configured objective check to set that objective's completion flag, and treats the mission as
 * won once CheckEndLevel finds every flag set. A win either ends after instantlyEndDelay or first
 * spawns a landing zone the squad must reach; both paths, like a loss, set isEnded and finish
 * through WaitToEndLevel and EndLevel. The public Add...ToFlurry methods build up counters that
 * SaveFlurryData groups into ranges and sends when the level ends or is abandoned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelEndCheck : MonoBehaviour
{
	private Transform myTransform;
	/// <summary>
	/// Set when the instant-end path starts its delayed coroutine, so that path can start only
	/// once.
	/// </summary>
	private bool isInstantlyEndCalled = false;
	
	/// <summary>
	/// When true, a win ends after instantlyEndDelay seconds. When false, a win first spawns a
	/// landing zone and then waits until the squad reaches this object's trigger.
	/// </summary>
	public bool isInstantlyEnd = true;
	public float instantlyEndDelay = 4f;
	
	/// <summary>
	/// Seconds WaitToEndLevel waits before loading the debrief after a win. The civilian-loss fails
	/// in CheckResque and CheckBodyguard wait 1.35 times this, so 4 becomes 5.4.
	/// </summary>
	public float levelEndTime;
	public float waitToShowFailNotificationTime = 1.5f;
	public float waitToShowSuccessNotificationTime = 1.5f;
	
	/// <summary>
	/// Every listed objective must be completed for a win (see CheckEndLevel). Zombie and None have
	/// no case of their own and fall through to the kill-all-enemies check. CheckLandingZone reads
	/// only the first entry when it decides whether to announce the extraction objective.
	/// </summary>
	public LevelEndModes[] levelEndMode;
	/// <summary>
	/// Seconds between the end checks in Update. With the default of 1 and frames of about 16 ms,
	/// the checks run roughly every 60 frames rather than on every frame.
	/// </summary>
	public float cooldown = 1f;
	private float cooldownCounter;
	private bool isEnded;
	/// <summary>
	/// Map grid string of the last known soldier position. It is filled when CheckSoldiers fails
	/// the level and sent as LEVEL_FAIL_POSITION; otherwise it stays empty.
	/// </summary>
	private string failPosition = string.Empty;
	
	public int nextLevelNumber;
	
	/// <summary>
	/// Per-wave delays for the Delay objective: entry i is the wait after wave i is triggered, and
	/// later waves reuse the last entry. The array must hold at least one value while waves remain,
	/// because its last entry is read by index.
	/// </summary>
	public float[] enemySpawnCooldowns;
	/// <summary>
	/// Starts at 0, so the first Delay check triggers wave 0 at once. CooldownCounter lowers it
	/// every frame, but it is compared only on cooldown ticks, so wave timing is rounded to the
	/// check interval.
	/// </summary>
	private float enemySpawnCooldownCounter;
	public Transform[] waves;
	/// <summary>
	/// Index of the next wave to trigger. It equals waves.Length once every wave has spawned, which
	/// is the signal CheckDelay uses to start checking for remaining enemies.
	/// </summary>
	private int wavesIndex;
	
	/// <summary>
	/// Becomes true only in ActivateCivilianSoldierEndPoint. OnTriggerEnter needs it before it
	/// sends any civilian on to the end point.
	/// </summary>
	private bool isCivilianSoldiersFree = false;
	private bool isCivilianSoldiersTriggeredToGoEnd = false;
	
	/// <summary>
	/// Holds the prefab until a landing zone is activated. After that it holds the spawned
	/// instance, whose "rings" particles are later stopped, so a second activation would clone the
	/// instance rather than the prefab.
	/// </summary>
	public Transform landingZonePrefab;
	public float landingZoneYOffset = 0.5f;
	private bool isLandingZoneActivated;
	
	/// <summary>
	/// Set to true when a Soldier enters this trigger while the landing zone is active, and never
	/// reset, so CheckLandingZone succeeds on every later check.
	/// </summary>
	private bool isSoldierInEnd;
	
	/// <summary>
	/// One completion flag per objective type, set by the matching Check method and read by
	/// CheckEndLevel and IsLevelEndModeCompleted. isEndResque and isEndBodyguard are reassigned on
	/// each check; the others only go from false to true.
	/// </summary>
	private bool isEndKillAllEnemies;
	private bool isEndDestroyAllEnemyBuildings;
	private bool isEndDestroyAllEnemyVehicles;
	private bool isEndEliminate;
	private bool isEndResque;
	private bool isEndBodyguard;
	private bool isEndHitRun;
	private bool isEndDelay;
	private bool isEndGoToExtractionPoint;
	private bool isEndDestroyAllEnemyMissiles;
	
	/// <summary>
	/// Makes sure the mission-fail notification appears once, even if more than one fail path
	/// schedules it.
	/// </summary>
	private bool isFailShown;
	
	/// <summary>
	/// Updated on each check from the first remaining soldier. It stays Vector3.zero if no soldier
	/// was ever seen on a check.
	/// </summary>
	private Vector3 lastSoldiersPosition = Vector3.zero;
	
	/// <summary>
	/// Captured once in Start. Entries whose objects are destroyed later compare equal to null in
	/// Unity, which CheckResque and CheckBodyguard use to detect lost civilians.
	/// </summary>
	private GameObject[] civilianSoldiers;
	
	public bool showGizmo = true;
	
	private LevelSettings levelSettings;
	
	public GameObject levelEndWinAudio;
	public GameObject levelEndLoseAudio;
	
	/// <summary>
	/// Created by StartFlurry only when the Settings-tagged object has a LevelSettings component;
	/// otherwise it stays null and the counter methods do nothing. Its keys are the six counters
	/// added in StartFlurry.
	/// </summary>
	private Dictionary<string, int> flurryCountValues;
	private bool isFlurryStarted;
	
	private GameObject features;
	
	// Used for flurry
	private float levelPlayTime;
	
	void Start ()
	{
		myTransform = transform;
		cooldownCounter = cooldown;
		
		civilianSoldiers = GameObject.FindGameObjectsWithTag("CivilianSoldier");
		
		// The coroutine reads features only after its one-second wait, so assigning features a few
		// lines below is still early enough.
		StartCoroutine(WaitToShowMissionStart(1f));
		
		// The analytics setup runs after half a second, unless a counter method calls StartFlurry
		// earlier.
		StartCoroutine(WaitToStartFlurry(0.5f));
		
		features = GameObject.FindGameObjectWithTag("Features");
		
		LevelStatics.isLevelStarted = true;
	}
	
	/// <summary>
	/// Opens the end point for a rescue: it marks the civilians as free and spawns the landing zone
	/// once. Unlike ActivateLandingZone, it shows no go-to-extraction notification. Because it sets
	/// isLandingZoneActivated, Update will not spawn a second zone later.
	/// </summary>
	public void ActivateCivilianSoldierEndPoint()
	{
		if(!isLandingZoneActivated)
		{
			isCivilianSoldiersFree = true;
			isLandingZoneActivated = true;
			// The spawned instance replaces the prefab reference; the isLandingZoneActivated guard
			// above keeps this from happening twice.
			landingZonePrefab = (Transform)Instantiate(landingZonePrefab, myTransform.position, myTransform.rotation);
			
			// Put landingzone on the ground
			int layerMask = 1 << LayerMask.NameToLayer("Ground");
			RaycastHit hit;
			Vector3 heighPoint = myTransform.position+new Vector3(0,100,0);
			
			// Casts down from 100 units above this object for up to 1000 units, hitting only the
			// Ground layer. For example, ground at y = 2 puts the zone at y = 2.5 with the default
			// offset. If nothing is hit, the zone stays at this object's position.
			if(Physics.Raycast(heighPoint, Vector3.down, out hit, 1000f, layerMask))
			{
				landingZonePrefab.position = hit.point + new Vector3(0,landingZoneYOffset,0);
			}
		}
	}
	
	/// <summary>
	/// Sets up the per-level analytics counters once. For campaign play it also counts this attempt
	/// as a replay.
	/// </summary>
	public void StartFlurry()
	{
		if(!isFlurryStarted)
		{
			// The flag is set before AddCountValueToFlurry is called below, so that method's own
			// call to StartFlurry returns at once instead of recursing.
			isFlurryStarted = true;
			
			GameObject settingsObject = GameObject.FindGameObjectWithTag("Settings");
			
			if(settingsObject != null)
			{
				levelSettings = settingsObject.GetComponent<LevelSettings>();
				
				if(levelSettings != null)
				{
					flurryCountValues = new Dictionary<string, int>();
					
					// Stores the start time here; SaveFlurryData later turns this into the elapsed
					// time.
					levelPlayTime = Time.time;
					flurryCountValues.Add("REPLAY_COUNTER", 0);
					flurryCountValues.Add("DEAD_SOLDIERS_COUNT", 0);
					flurryCountValues.Add("LEVEL_FAIL_POSITION", 0);
					flurryCountValues.Add("CP_USED_BEFORE_LEVEL", 0);
					flurryCountValues.Add("CP_USED_IN_LEVEL", 0);
					flurryCountValues.Add("CP_USED_TOTAL", 0);
				}
			}
			
			// The campaign replay counter grows on each start and is reset to 0 only on a win in
			// EndLevel. The dictionary copy taken here is what SaveFlurryData reports, so the
			// reset does not change the value sent.
			if(!MenuProperties.isSingleMission)	// Campaign
			{
				MenuProperties.replayCounter++;
				AddCountValueToFlurry("REPLAY_COUNTER", MenuProperties.replayCounter);
			}
		}
	}
	
	/// <summary>
	/// Sends the end-of-level analytics events from the counters and the level number. If
	/// levelSettings was never found, nothing is sent. On a win, the Replays event reports the
	/// attempt number. On an abandon, only the Abandon event is sent; on a plain fail, the fail
	/// position and a Failed_Level event are sent. In every case it also sends the success or fail
	/// result, total and per-level play-time ranges, the dead-soldier count and the command-point
	/// ranges.
	/// </summary>
	private void SaveFlurryData(bool isSuccess, bool isAbandon)
	{
		if(levelSettings != null)
		{
			// Single missions never raise the counter, so they send no Replays event. For example,
			// a campaign win on the third start has a counter of 3 and logs THIRD_TRY; six or more
			// starts log FIFTH_OR_MORE_TRY.
			if(isSuccess && 
			   flurryCountValues["REPLAY_COUNTER"] > 0)
			{
				Dictionary<string, string> replayParams = new Dictionary<string, string>();
				
				if(flurryCountValues["REPLAY_COUNTER"] == 1)
				{
					replayParams.Add("FIRST_TRY", "Level_" + levelSettings.levelNumber);
				}
				else if(flurryCountValues["REPLAY_COUNTER"] == 2)
				{
					replayParams.Add("SECOND_TRY", "Level_" + levelSettings.levelNumber);
				}
				else if(flurryCountValues["REPLAY_COUNTER"] == 3)
				{
					replayParams.Add("THIRD_TRY", "Level_" + levelSettings.levelNumber);
				}
				else if(flurryCountValues["REPLAY_COUNTER"] == 4)
				{
					replayParams.Add("FOURTH_TRY", "Level_" + levelSettings.levelNumber);
				}
				else if(flurryCountValues["REPLAY_COUNTER"] == 5)
				{
					replayParams.Add("FIFTH_TRY", "Level_" + levelSettings.levelNumber);
				}
				else
				{
					replayParams.Add("FIFTH_OR_MORE_TRY", "Level_" + levelSettings.levelNumber);
				}
				
				FlurryAndroid.logEvent("Replays", replayParams, false);
			}
			
			// An abandon logs only the Abandon event, not the fail position or Failed_Level. The
			// SUCCESS_OR_FAIL event below still reports FAIL for it.
			if(isAbandon)
			{
				Dictionary<string, string> abandonLevelParams = new Dictionary<string, string>();
			
				abandonLevelParams.Add("ABANDON_LEVEL", "Level_" + levelSettings.levelNumber);
			
				FlurryAndroid.logEvent("Abandon", abandonLevelParams, false);
			}
			else if(!isSuccess)
			{
				// Level_X_GamePlay - only on fail
				Dictionary<string, string> levelGamePlayParams = new Dictionary<string, string>();
			
				levelGamePlayParams.Add("LEVEL_FAIL_POSITION", failPosition);
				
				FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_GamePlay", levelGamePlayParams, false);
			}
			
			// Level_X_GamePlay - on success and fail both
			if(isSuccess)	// SUCCESS
			{
				Dictionary<string, string> successOrFailParamsSuccess = new Dictionary<string, string>();
				
				successOrFailParamsSuccess.Add("SUCCESS_OR_FAIL", "SUCCESS");
				
				FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_GamePlay", successOrFailParamsSuccess, false);
			}
			else	// FAIL
			{
				Dictionary<string, string> successOrFailParamsFail = new Dictionary<string, string>();
				
				successOrFailParamsFail.Add("SUCCESS_OR_FAIL", "FAIL");
				
				FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_GamePlay", successOrFailParamsFail, false);
			}
			
			// Failed_Level
			if(!isSuccess && !isAbandon)
			{
				Dictionary<string, string> failedLevelParams = new Dictionary<string, string>();
			
				failedLevelParams.Add("FAILED_LEVEL", "Level_" + levelSettings.levelNumber);
				
				FlurryAndroid.logEvent("Failed_Level", failedLevelParams, false);
			}
			
			// Single_missions_total_playtime / Campaign_missions_total_playtime
			levelPlayTime = Time.time - levelPlayTime;
			
			float timeToUse;
			
			if(MenuProperties.isSingleMission)
			{
				MenuProperties.singleMissionTotalTime += levelPlayTime;
				timeToUse = MenuProperties.singleMissionTotalTime;
			}
			else
			{
				MenuProperties.campaignTotalTime += levelPlayTime;
				timeToUse = MenuProperties.campaignTotalTime;
			}
			
			Dictionary<string, string> missionsTotalPlayTimeParams = new Dictionary<string, string>();
			// Ranges are in seconds but labelled in hours. For example, a running total of 700 s
			// falls in 600 to 1800 and is sent as "0.1 - 0.5".
			if(timeToUse > -1 && timeToUse < 600)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "0.0 - 0.1");
			}
			else if(timeToUse > 600 && timeToUse < 1800)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "0.1 - 0.5");
			}
			else if(timeToUse > 1800 && timeToUse < 3600)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "0.5 - 1.0");
			}
			else if(timeToUse > 3600 && timeToUse < 7200)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "1.0 - 2.0");
			}
			else if(timeToUse > 7200 && timeToUse < 18000)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "2.0 - 5.0");
			}
			else if(timeToUse > 18000 && timeToUse < 36000)
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "5.0 - 10.0");
			}
			else
			{
				missionsTotalPlayTimeParams.Add("PLAY_TIME_IN_HOURS", "over 10.0");
			}
			
			if(MenuProperties.isSingleMission)
			{
				FlurryAndroid.logEvent("Single_missions_total_playtime", missionsTotalPlayTimeParams, false);
			}
			else
			{
				FlurryAndroid.logEvent("Campaign_missions_total_playtime", missionsTotalPlayTimeParams, false);
			}
			
			// Level_X_GamePlay
			Dictionary<string, string> levelGamePlayTimeParams = new Dictionary<string, string>();
			
			// Rounds the level time up to whole minutes, for example 188 s falls in 180 to 240 and
			// is sent as "4". Anything over ten minutes is sent as "10 - xxx".
			if(levelPlayTime == 0)
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "0");
			}
			else if(levelPlayTime > 0 && levelPlayTime <= 60)	// 1 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "1");
			}
			else if(levelPlayTime > 60 && levelPlayTime <= 120)	// 2 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "2");
			}
			else if(levelPlayTime > 120 && levelPlayTime <= 180)	// 3 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "3");
			}
			else if(levelPlayTime > 180 && levelPlayTime <= 240)	// 4 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "4");
			}
			else if(levelPlayTime > 240 && levelPlayTime <= 300)	// 5 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "5");
			}
			else if(levelPlayTime > 300 && levelPlayTime <= 360)	// 6 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "6");
			}
			else if(levelPlayTime > 360 && levelPlayTime <= 420)	// 7 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "7");
			}
			else if(levelPlayTime > 420 && levelPlayTime <= 480)	// 8 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "8");
			}
			else if(levelPlayTime > 480 && levelPlayTime <= 540)	// 9 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "9");
			}
			else if(levelPlayTime > 540 && levelPlayTime <= 600)	// 10 minute
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "10");
			}
			else	// 10 minute +
			{
				levelGamePlayTimeParams.Add("PLAY_TIME_MINUTES", "10 - xxx");
			}
			
			FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_GamePlay", levelGamePlayTimeParams, false);
			
			// Level_X_GamePlay
			Dictionary<string, string> levelGamePlayDeadSoldierParams = new Dictionary<string, string>();
			
			// Counts from 0 to 3 are sent as the number itself; any higher count is sent as "4+".
			switch(flurryCountValues["DEAD_SOLDIERS_COUNT"])
			{
				case 0:
					levelGamePlayDeadSoldierParams.Add("DEAD_COUNT", flurryCountValues["DEAD_SOLDIERS_COUNT"].ToString());
					break;
				case 1:
					levelGamePlayDeadSoldierParams.Add("DEAD_COUNT", flurryCountValues["DEAD_SOLDIERS_COUNT"].ToString());
					break;
				case 2:
					levelGamePlayDeadSoldierParams.Add("DEAD_COUNT", flurryCountValues["DEAD_SOLDIERS_COUNT"].ToString());
					break;
				case 3:
					levelGamePlayDeadSoldierParams.Add("DEAD_COUNT", flurryCountValues["DEAD_SOLDIERS_COUNT"].ToString());
					break;
				default:
					levelGamePlayDeadSoldierParams.Add("DEAD_COUNT", "4+");
					break;
			}
			
			FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_GamePlay", levelGamePlayDeadSoldierParams, false);
			
			// Level_X_CPUse
			Dictionary<string, string> levelCPUseParams = new Dictionary<string, string>();
			
			// Each of the three command-point counters is grouped into the same ranges. For
			// example, 8000 is sent as "7501 - 15000", and anything above 200000 is sent as
			// "200001 - xxx".
			if(flurryCountValues["CP_USED_BEFORE_LEVEL"] == 0)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "0");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 0 &&
			   	flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 7500)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "1 - 7500");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 7500 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 15000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "7501 - 15000");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 15000 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 22500)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "15001 - 22500");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 22500 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 30000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "22501 - 30000");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 30000 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 60000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "30001 - 60000");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 60000 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 100000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "60001 - 100000");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 100000 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 150000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "100001 - 150000");
			}
			else if(flurryCountValues["CP_USED_BEFORE_LEVEL"] > 150000 &&
			   		flurryCountValues["CP_USED_BEFORE_LEVEL"] <= 200000)
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "150001 - 200000");
			}
			else
			{
				levelCPUseParams.Add("CP_USED_BEFORE_LEVEL", "200001 - xxx");
			}
			
			if(flurryCountValues["CP_USED_IN_LEVEL"] == 0)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "0");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 0 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 7500)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "1 - 7500");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 7500 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 15000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "7501 - 15000");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 15000 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 22500)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "15001 - 22500");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 22500 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 30000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "22501 - 30000");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 30000 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 60000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "30001 - 60000");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 60000 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 100000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "60001 - 100000");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 100000 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 150000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "100001 - 150000");
			}
			else if(flurryCountValues["CP_USED_IN_LEVEL"] > 150000 &&
			   		flurryCountValues["CP_USED_IN_LEVEL"] <= 200000)
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "150001 - 200000");
			}
			else
			{
				levelCPUseParams.Add("CP_USED_IN_LEVEL", "200001 - xxx");
			}
			
			if(flurryCountValues["CP_USED_TOTAL"] == 0)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "0");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 0 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 7500)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "1 - 7500");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 7500 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 15000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "7501 - 15000");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 15000 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 22500)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "15001 - 22500");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 22500 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 30000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "22501 - 30000");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 30000 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 60000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "30001 - 60000");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 60000 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 100000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "60001 - 100000");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 100000 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 150000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "100001 - 150000");
			}
			else if(flurryCountValues["CP_USED_TOTAL"] > 150000 &&
			   		flurryCountValues["CP_USED_TOTAL"] <= 200000)
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "150001 - 200000");
			}
			else
			{
				levelCPUseParams.Add("CP_USED_TOTAL", "200001 - xxx");
			}
			
			// All three command-point ranges go out together in one CPUse event for this level.
			FlurryAndroid.logEvent("Level_" + levelSettings.levelNumber + "_CPUse", levelCPUseParams, false);
		}
	}
	
	/// <summary>
	/// Delays the setup so it runs after the scene's other Start methods, unless a counter call has
	/// already triggered it.
	/// </summary>
	private IEnumerator WaitToStartFlurry(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		StartFlurry();
	}
	
	/// <summary>
	/// Shows the mission-start notice with the configured objective list after the given delay.
	/// </summary>
	private IEnumerator WaitToShowMissionStart(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		features.GetComponent<NotificationManagerEZ>().ShowNotificationMissionStart(NotificationManagerEZ.NotificationTypeEZ.MissionStart, GameSettings.notificationMissionStartVisibleTime, levelEndMode);
	}
	
	/// <summary>
	/// Returns at once while the game is not on, or after any end path has set isEnded. Once a loss
	/// or a win has set LevelStatics.isLevelGameOn to false, no check runs again.
	/// </summary>
	void Update ()
	{
		// Only if level is on
		if(LevelStatics.isLevelGameOn)
		{
			if(!isEnded)
			{
				CooldownCounter();
				
				// The counter is reset to the full cooldown rather than carried over, so a long
				// frame does not cause two checks to run back to back.
				if(cooldownCounter <= 0)
				{
					cooldownCounter = cooldown;
					
					// Runs before the objective checks, so a squad wipe is caught on the same tick
					// as any objective. It can set isEnded, which the guard before the win path
					// checks.
					CheckSoldiers();
					
					for(int i=0; i<levelEndMode.Length; i++)
					{
						switch(levelEndMode[i])
						{
							case LevelEndModes.KillAllEnemies:
								if(!isEndKillAllEnemies)
								{
									CheckKillAllEnemies();
								}
								break;
							case LevelEndModes.DestroyAllEnemyBuildings:
								if(!isEndDestroyAllEnemyBuildings)
								{
									CheckDestroyAllEnemyBuildings();
								}
								break;
							case LevelEndModes.DestroyAllEnemyVehicles:
								if(!isEndDestroyAllEnemyVehicles)
								{
									CheckDestroyAllEnemyVehicles();
								}
								break;
							case LevelEndModes.Eliminate:
								if(!isEndEliminate)
								{
									CheckEliminate();
								}
								break;
							case LevelEndModes.Resque:
								if(!isEndResque)
								{
									CheckResque();
								}
								break;
							case LevelEndModes.Bodyguard:
								if(!isEndBodyguard)
								{
									CheckBodyguard();
								}
								break;
							case LevelEndModes.HitRun:
								if(!isEndHitRun)
								{
									CheckHitRun();
								}
								break;
							case LevelEndModes.Delay:
								if(!isEndDelay)
								{
									CheckDelay();
								}
								break;
							// The extraction objective has nothing to check here, so its flag is
							// set right away. Reaching the zone is tested later by
							// CheckLandingZone.
							case LevelEndModes.GoToExtractionPoint:
								if(!isEndGoToExtractionPoint)
								{
									isEndGoToExtractionPoint = true;
								}
								break;
							case LevelEndModes.DestroyAllEnemyMissiles:
								if(!isEndDestroyAllEnemyMissiles)
								{
									CheckDestroyAllEnemyMissiles();
								}
								break;
							// Covers Zombie and None, which are handled as kill all enemies.
							default:
								if(!isEndKillAllEnemies)
								{
									CheckKillAllEnemies();
								}
								break;
						}
					}
					
					// The !isEnded check is needed because CheckSoldiers, CheckResque or
					// CheckBodyguard may have failed the level earlier in this same tick. Without
					// it, a win could begin on top of that loss.
					if(CheckEndLevel() && !isEnded)
					{
						if(!isInstantlyEnd)
						{
							// If ActivateCivilianSoldierEndPoint already spawned a zone, this
							// guard reuses that zone instead of spawning a second one.
							if(!isLandingZoneActivated)
							{
								ActivateLandingZone();
							}
						}
						
						if(isInstantlyEnd)
						{
							// isInstantlyEndCalled check is here because this function is called many times since it's executed in Update()
							if(!isInstantlyEndCalled)
							{
								isInstantlyEndCalled = true;
								
								SetOwnHitPoints();
								
								// Setting isEnded stops Update right away. The end animation,
								// notification and debrief load all happen later in
								// WaitToInstantlyEnd.
								isEnded = true;	// Stop the game

								StartCoroutine(WaitToInstantlyEnd(instantlyEndDelay));
							}
						}
						else
						{
							// Checked on every tick until the squad arrives; only then does the
							// win sequence start.
							if(CheckLandingZone())
							{
								StartSoldiersEndAnimation();
								
								SetOwnHitPoints();
								
								StartCoroutine(WaitToShowSuccessNotification(waitToShowSuccessNotificationTime));
								
								isEnded = true;	// Stop the game

								StartCoroutine(WaitToEndLevel(levelEndTime, true));
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns isEnded, which becomes true as soon as any win or fail path starts, before the
	/// debrief scene loads.
	/// </summary>
	public bool IsLevelEnded()
	{
		return isEnded;
	}
	
	/// <summary>
	/// Raises the hit points of every Soldier and CivilianSoldier whose CharacterBase is not dead
	/// to 10000000. Both win paths call it.
	/// </summary>
	private void SetOwnHitPoints()
	{
		// Soldier's hitPoint this is needed since the experience level etc. needeed
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for(int i=0; i<soldiers.Length; i++)
		{
			if(soldiers[i] != null && 
			   soldiers[i].transform.GetComponent<CharacterBase>().isDead == false)
			{
				soldiers[i].transform.GetComponent<Health>().SetHitPoints(10000000);
			}
		}
		
		GameObject[] civilianSoldiers = GameObject.FindGameObjectsWithTag("CivilianSoldier");
		for(int i=0; i<civilianSoldiers.Length; i++)
		{
			if(civilianSoldiers[i] != null && 
			   civilianSoldiers[i].transform.GetComponent<CharacterBase>().isDead == false)
			{
				civilianSoldiers[i].transform.GetComponent<Health>().SetHitPoints(10000000);
			}
		}
	}
	
	private void CheckSoldiers()
	{
		// A defeat needs both no Soldier and no SoldierParatrooper objects. Soldiers still on
		// their way in as paratroopers keep the level going.
		GameObject[] controllableSoldiers = GameObject.FindGameObjectsWithTag("Soldier");
		
		if(controllableSoldiers.Length == 0)
		{
			GameObject[] soldierParatroopers = GameObject.FindGameObjectsWithTag("SoldierParatrooper");
			
			if(soldierParatroopers.Length == 0)	// All soldiers are dead and no paratroopers loaded
			{
				// Fail sequence: hide the buttons, play the lose sound, stop the game, record the
				// fail position, shut down enemy barracks, then show the fail notice and load the
				// debrief after their delays.
				HideMapAndHQButtons();
				
				Instantiate(levelEndLoseAudio);
				
				LevelStatics.isLevelGameOn = false;
				
				AddFailPositionToFlurry(lastSoldiersPosition);
				
				// Deactivate barracks
				GameObject[] destructibleBuildings = GameObject.FindGameObjectsWithTag("EnemyDestructibleBuilding");
				// Each building is searched for an EnemySpawnTrigger in its children; buildings
				// without children or without the component are skipped.
				for(int i=0; i<destructibleBuildings.Length; i++)
				{
					if(destructibleBuildings[i] != null && 
					   destructibleBuildings[i].transform.childCount > 0 && 
					   destructibleBuildings[i].GetComponentInChildren<EnemySpawnTrigger>() != null)
					{
						destructibleBuildings[i].GetComponentInChildren<EnemySpawnTrigger>().DeactivateBarracks();
					}
				}
				
				StartCoroutine(WaitToShowFailNotification(waitToShowFailNotificationTime));
				
				isEnded = true;	// Stop the game

				StartCoroutine(WaitToEndLevel(GameSettings.destroyTimeAfterDeathWaitMedi, false));
			}
		}
		else
		{
			// Only the first soldier's position is kept, and it becomes the fail position if the
			// squad is later wiped out.
			lastSoldiersPosition = controllableSoldiers[0].transform.position;
		}
	}
	
	/// <summary>
	/// Hides both buttons by scaling them to zero. If either one is not found, neither is hidden.
	/// </summary>
	private void HideMapAndHQButtons()
	{
		GameObject mapButton = GameObject.Find("MapButton");
		GameObject HQButton = GameObject.Find("HqButton");
		
		if(mapButton != null && HQButton != null)
		{
			mapButton.transform.localScale = Vector3.zero;
			HQButton.transform.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Shared win sequence: it stops the game, freezes every enemy, turret and barracks, hides
	/// their attack indicators, and moves the camera close before each soldier plays its end
	/// animation.
	/// </summary>
	private void StartSoldiersEndAnimation()
	{
		HideMapAndHQButtons();
		
		// SFX
		Instantiate(levelEndWinAudio);
		
		// Stop level
		LevelStatics.isLevelGameOn = false;
		
		// Stop land zone trails
		if(landingZonePrefab != null)
		{
			// Both the rings child and its particle system are checked, so a landing zone without
			// them is skipped.
			Transform ring = landingZonePrefab.FindChild("rings");
			if(ring != null && ring.particleSystem != null)
			{
				ring.particleSystem.Stop();
			}
		}
		
		// Enemy, Eliminate and EnemyGuard objects get the same shutdown of moving and shooting.
		// EnemyGuard objects have no attack indicator hidden.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for(int i=0; i<enemies.Length; i++)
		{
			CharacterEnemy characterEnemy = enemies[i].GetComponent<CharacterEnemy>();
			
			if(characterEnemy != null)
			{
				characterEnemy.isAutoShootingOn = false;
				characterEnemy.isObserving = false;
				characterEnemy.isShooting = false;
				characterEnemy.isMoving = false;
				characterEnemy.canShoot = false;
			}
			
			AttackIndicator attackIndicator = enemies[i].GetComponent<AttackIndicator>();
			
			if(attackIndicator != null)
			{
				attackIndicator.Hide();
			}
		}
		
		GameObject[] eliminateEnemies = GameObject.FindGameObjectsWithTag("Eliminate");
		for(int i=0; i<eliminateEnemies.Length; i++)
		{
			CharacterEnemy characterEnemy = eliminateEnemies[i].GetComponent<CharacterEnemy>();
			
			if(characterEnemy != null)
			{
				characterEnemy.isAutoShootingOn = false;
				characterEnemy.isObserving = false;
				characterEnemy.isShooting = false;
				characterEnemy.isMoving = false;
				characterEnemy.canShoot = false;
			}
			
			AttackIndicator attackIndicator = eliminateEnemies[i].GetComponent<AttackIndicator>();
			
			if(attackIndicator != null)
			{
				attackIndicator.Hide();
			}
		}
		
		GameObject[] enemyGuards = GameObject.FindGameObjectsWithTag("EnemyGuard");
		for(int i=0; i<enemyGuards.Length; i++)
		{
			CharacterEnemy characterEnemy = enemyGuards[i].GetComponent<CharacterEnemy>();
			
			if(characterEnemy != null)
			{
				characterEnemy.isAutoShootingOn = false;
				characterEnemy.isObserving = false;
				characterEnemy.isShooting = false;
				characterEnemy.isMoving = false;
				characterEnemy.canShoot = false;
			}
		}
		
		GameObject[] tankTurrets = GameObject.FindGameObjectsWithTag("TankTurret");
		for(int i=0; i<tankTurrets.Length; i++)
		{
			TankTurret tankTurret = tankTurrets[i].GetComponent<TankTurret>();
			
			if(tankTurret != null)
			{
				tankTurret.isShooting = false;
			}
			
			// The attack indicator for a turret sits on its parent vehicle, so the parent is
			// checked for null first.
			if(tankTurrets[i].transform.parent != null)
			{
				AttackIndicator attackIndicator = tankTurrets[i].transform.parent.GetComponent<AttackIndicator>();
				
				if(attackIndicator != null)
				{
					attackIndicator.Hide();
				}
			}
		}
		
		GameObject[] technicalTurrets = GameObject.FindGameObjectsWithTag("TechnicalTurret");
		for(int i=0; i<technicalTurrets.Length; i++)
		{
			TechnicalTurret technicalTurret = technicalTurrets[i].GetComponent<TechnicalTurret>();
			
			if(technicalTurret != null)
			{
				technicalTurret.isShooting = false;
			}
			
			if(technicalTurrets[i].transform.parent != null)
			{
				AttackIndicator attackIndicator = technicalTurrets[i].transform.parent.GetComponent<AttackIndicator>();
				
				if(attackIndicator != null)
				{
					attackIndicator.Hide();
				}
			}
		}
		
		// Destructible buildings
		GameObject[] destructibleBuildings = GameObject.FindGameObjectsWithTag("EnemyDestructibleBuilding");
		for(int i=0; i<destructibleBuildings.Length; i++)
		{

			if(destructibleBuildings[i] != null && 
			   destructibleBuildings[i].transform.childCount > 0 && 
			   destructibleBuildings[i].GetComponentInChildren<EnemySpawnTrigger>() != null)
			{
				destructibleBuildings[i].GetComponentInChildren<EnemySpawnTrigger>().DeactivateBarracks();
			}
			
			AttackIndicator attackIndicator = destructibleBuildings[i].GetComponent<AttackIndicator>();
			
			if(attackIndicator != null)
			{
				attackIndicator.Hide();
			}
		}
		
		// Expects CameraFollowTarget and CameraZoom components on the main camera.
		Camera.mainCamera.transform.GetComponent<CameraFollowTarget>().centerDistance = 0;
		Camera.mainCamera.transform.GetComponent<CameraZoom>().SetCameraNear(true);
		
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for(int i=0; i<soldiers.Length; i++)
		{
			// Random.value lies between 0 and 1, so each soldier starts its end animation 0 to 1.5
			// seconds later, staggering the squad.
			StartCoroutine(WaitToStartAnimation(Random.value * 1.5f, soldiers[i]));
		}
	}
	
	/// <summary>
	/// Instant-end path: after the delay, runs the same steps as the landing-zone win in Update.
	/// isEnded is already true by this point.
	/// </summary>
	private IEnumerator WaitToInstantlyEnd(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		StartSoldiersEndAnimation();
		
		SetOwnHitPoints();
		
		StartCoroutine(WaitToShowSuccessNotification(waitToShowSuccessNotificationTime));
				
		isEnded = true;	// Stop the game

		StartCoroutine(WaitToEndLevel(levelEndTime, true));
	}
	
	private IEnumerator WaitToStartAnimation(float seconds, GameObject soldier)
	{
		yield return new WaitForSeconds(seconds);
		
		// Expects every Soldier-tagged object to carry a CharacterSoldier component.
		soldier.transform.GetComponent<CharacterSoldier>().StartEndAnimation();
	}
	
	private IEnumerator WaitToShowSuccessNotification(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		features.GetComponent<NotificationManagerEZ>().ShowNotification(NotificationManagerEZ.NotificationTypeEZ.MissionSuccess, GameSettings.notificationMissionFailOrSuccessTime);
	}
	
	private IEnumerator WaitToShowFailNotification(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		// Both the squad-wipe path and the civilian-loss paths can schedule this notice; the flag
		// lets only the first one show.
		if(!isFailShown)
		{
			isFailShown = true;
			
			features.GetComponent<NotificationManagerEZ>().ShowNotification(NotificationManagerEZ.NotificationTypeEZ.MissionFail, GameSettings.notificationMissionFailOrSuccessTime);
		}
	}
	
	/// <summary>
	/// Submits an area-completion achievement when the loaded scene index matches one of three
	/// fixed values. Other scenes submit nothing.
	/// </summary>
	private void CheckLevelEndSuccessAchievements()
	{
		// AREA 1
		if(Application.loadedLevel == 11)
		{
			AchievementAgent.SubmitAchievement(AchievementAgent.AchievementType.INTO_THE_FREY);
		}
		// AREA 2
		else if(Application.loadedLevel == 21)
		{
			AchievementAgent.SubmitAchievement(AchievementAgent.AchievementType.OVER_THE_HILL);
		}
		// AREA 3
		else if(Application.loadedLevel == 31)
		{
			AchievementAgent.SubmitAchievement(AchievementAgent.AchievementType.COMING_HOME);
		}
	}
	
	private void CheckLevelEndFailAchievements()
	{
		// AREA 1, Level 1
		if(Application.loadedLevel == 2)
		{
			AchievementAgent.SubmitAchievement(AchievementAgent.AchievementType.ARE_YOU_TRYING);
		}
	}
	
	/// <summary>
	/// The achievements and the failed-mission flag are set at once, before the wait. Only the
	/// debrief load is delayed.
	/// </summary>
	private IEnumerator WaitToEndLevel(float seconds, bool isSuccess)
	{
		if(isSuccess)
		{
			CheckLevelEndSuccessAchievements();
		}
		else
		{
			CheckLevelEndFailAchievements();
		}
		
		if(!isSuccess)
		{
			MenuProperties.didLastMissionFail = true;
		}
		
		yield return new WaitForSeconds(seconds);
		
		EndLevel(isSuccess);
	}
	
	void OnTriggerEnter(Collider other)
	{
		// This only counts once a landing zone is active, so soldiers walking through earlier do
		// not pre-complete extraction.
		if(other.transform.tag == "Soldier" && isLandingZoneActivated)
		{
			isSoldierInEnd = true;
		}
		
		// A civilian entering the trigger is sent to the end point only on a rescue mission, after
		// the end point is opened, and only until every civilian has been sent.
		if(other.transform.tag == "CivilianSoldier" && 
		   !isCivilianSoldiersTriggeredToGoEnd && 
		   isCivilianSoldiersFree && 
		   IsResqueMission())
		{
			GameObject[] civilianSoldiers = GameObject.FindGameObjectsWithTag("CivilianSoldier");
			CharacterCivilianSoldier civilianSoldier = other.transform.GetComponent<CharacterCivilianSoldier>();
			
			if(!civilianSoldier.isTriggeredToGoEndPoint)
			{
				// Update followers target
				for(int i=0; i<civilianSoldiers.Length; i++)
				{
					CharacterCivilianSoldier civilianSoldierUpdate = civilianSoldiers[i].transform.GetComponent<CharacterCivilianSoldier>();
					
					// Civilians that were following the arriving one are handed on: they follow
					// whomever it followed if it was trailing another civilian, and otherwise they
					// look for a soldier. This keeps a follow chain from ending at a civilian who
					// has left it.
					if(civilianSoldierUpdate.targetToFollow == other.transform.gameObject)
					{
						if(civilianSoldier != null && civilianSoldier.isFollowOtherCivilian)
						{
							civilianSoldierUpdate.SetNewCivilianToFollow(civilianSoldier.targetToFollow);
						}
						else
						{
							civilianSoldierUpdate.FindNewSoldierToFollow();
						}
					}
				}
				
				civilianSoldier.EndFollowingAndGoToEndPoint();
				
				civilianSoldier.isTriggeredToGoEndPoint = true;
				
				// Check if all soldiers received trigger and deactivate rings
				bool isAllTriggered = true;
				for(int i=0; i<civilianSoldiers.Length; i++)
				{
					if(civilianSoldiers[i].transform.GetComponent<CharacterCivilianSoldier>().isTriggeredToGoEndPoint == false)
					{
						isAllTriggered = false;
						break;
					}
				}
				
				if(isAllTriggered)
				{
					// Stop land zone rings
					if(landingZonePrefab != null)
					{
						Transform ring = landingZonePrefab.FindChild("rings");
						if(ring != null && ring.particleSystem != null)
						{
							ring.particleSystem.Stop();
						}
					}
					
					isCivilianSoldiersTriggeredToGoEnd = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Both counters drop by the frame time. The spawn counter is not clamped, so it can go well
	/// below zero before CheckDelay resets it.
	/// </summary>
	private void CooldownCounter()
	{
		float deltaTime = Time.deltaTime;
		
		enemySpawnCooldownCounter-=deltaTime;
		cooldownCounter-=deltaTime;
	}
	
	// All levelEndModes must return true if levelEnd
	private bool CheckEndLevel()
	{
		// Starts true and is cleared by any listed objective whose flag is still false. An empty
		// levelEndMode array therefore counts as a win.
		bool isLevelEnd = true;
		
		for(int i=0; i<levelEndMode.Length; i++)
		{
			switch(levelEndMode[i])
			{
				case LevelEndModes.KillAllEnemies:
					if(!isEndKillAllEnemies)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.DestroyAllEnemyBuildings:
					if(!isEndDestroyAllEnemyBuildings)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.DestroyAllEnemyVehicles:
					if(!isEndDestroyAllEnemyVehicles)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.Eliminate:
					if(!isEndEliminate)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.Resque:
					if(!isEndResque)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.Bodyguard:
					if(!isEndBodyguard)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.HitRun:
					if(!isEndHitRun)
					{
						isLevelEnd = false;
					}
					break;
				case LevelEndModes.Delay:
					if(!isEndDelay)
					{
						isLevelEnd = false;
					}
					break;
				// Reaching the extraction point is checked separately by CheckLandingZone, so it
				// never blocks this check.
				case LevelEndModes.GoToExtractionPoint:
					// Always return true if goToExtractionPoint mode is on
					break;
				case LevelEndModes.DestroyAllEnemyMissiles:
					if(!isEndDestroyAllEnemyMissiles)
					{
						isLevelEnd = false;
					}
					break;
				default:
					if(!isEndKillAllEnemies)
					{
						isLevelEnd = false;
					}
					break;
			}
		}
		
		return isLevelEnd;
	}
	
	/// <summary>
	/// Keeps squad XP, grants the win rewards on success, marks the level as no longer started,
	/// sends analytics, stops the soldiers' animations and loads the Debrief scene through the
	/// LevelLoader object.
	/// </summary>
	private void EndLevel(bool isSuccess)
	{
		LevelSettings.KeepSquadXP();
		if(isSuccess)
		{
			LevelStatics.isMissionPlayedSuccessfully = true;
			
			LevelStatics.AddCommandPoints(GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.LevelEnd), new Vector3(0,0,0), 0, CommandPoints.CommandPointsType.LevelEnd);
			
			SoldierStorage.AddXPToActiveSoldiers(GameSettings.levelEndXP);
			
			if(!MenuProperties.isSingleMission)	// Campaign
			{
				// Resets the campaign replay count, so the next level's first attempt is counted
				// as 1.
				MenuProperties.replayCounter = 0;
			}
		}
		
		LevelStatics.isLevelStarted = false;
		
		SaveFlurryData(isSuccess, false);
		
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for(int i=0; i<soldiers.Length; i++)
		{
			soldiers[i].animation.Stop();
		}
		
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("Debrief", 0f);
	}
	
	// Called when in-game menu's 'leave level' button is pressed
	public void AbandonMission()
	{
		// Same XP keeping and analytics as EndLevel, marked as an abandon and not a win. It grants
		// no rewards and loads no scene.
		LevelSettings.KeepSquadXP();
		SaveFlurryData(false, true);
	}
	
	private bool CheckLandingZone()
	{
		// Passes if a soldier has touched the trigger. Otherwise it passes when the squad's
		// average position lies within the sphere radius.
		if(isSoldierInEnd)
		{
			if(levelEndMode[0] == LevelEndModes.GoToExtractionPoint)
			{
				features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.GoToExtractionPoint);
			}
			
			return true;
		}
		
		// Or avarage postion of the soldiers is inside collider
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		
		if(soldiers != null && soldiers.Length > 0)
		{
			// For example, soldiers at x = 0, 4 and 8 average to x = 4. Any single soldier can be
			// far outside as long as the average is inside.
			Vector3 avaragePosition = soldiers[0].transform.position;
			
			// Get all soldiers positions added
			for(int i=1; i<soldiers.Length; i++)
			{
				avaragePosition += soldiers[i].transform.position;
			}
			
			// Then devide by number of the soldiers
			avaragePosition /= soldiers.Length;
			
			// Requires this object's collider to be a SphereCollider; the cast throws otherwise.
			// The radius is used unscaled and compared against the distance to this object's
			// centre.
			SphereCollider collider = (SphereCollider)this.collider;
			
			if(Vector3.Distance(avaragePosition, myTransform.position) < collider.radius)
			{
				if(levelEndMode[0] == LevelEndModes.GoToExtractionPoint)
				{
					features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.GoToExtractionPoint);
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Shows the go-to-extraction notification and spawns the landing zone on the ground, as
	/// ActivateCivilianSoldierEndPoint does. Update calls it only while no zone is active.
	/// </summary>
	private void ActivateLandingZone()
	{
		features.GetComponent<NotificationManagerEZ>().ShowNotificationGoToExtraction(NotificationManagerEZ.NotificationTypeEZ.GoToExtraction, GameSettings.notificationGoToExtractionTime, LevelEndModes.None);
		
		isLandingZoneActivated = true;
		landingZonePrefab = (Transform)Instantiate(landingZonePrefab, myTransform.position, myTransform.rotation);
			
		// Put landingzone on the ground
		int layerMask = 1 << LayerMask.NameToLayer("Ground");
		RaycastHit hit;
		Vector3 heighPoint = myTransform.position+new Vector3(0,100,0);
		
		if(Physics.Raycast(heighPoint, Vector3.down, out hit, 1000f, layerMask))
		{
			landingZonePrefab.position = hit.point + new Vector3(0,landingZoneYOffset,0);
		}
	}
	
	/// <summary>
	/// Met when no Enemy-tagged object is left alive. An empty tag search counts as met too.
	/// </summary>
	private void CheckKillAllEnemies()
	{
		bool isObjective = true;
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		
		if(enemies.Length != 0)
		{
			for(int i=0; i<enemies.Length; i++)
			{
				CharacterBase character = enemies[i].transform.GetComponent<CharacterBase>();
				
				// Wounded enemies are skipped, so they never block the objective, even though they
				// are not dead.
				if(character.isWounded)
				{
					continue;
				}
				
				if(!character.isDead)
				{
					isObjective = false;
					
					break;
				}
			}
		}
		
		if(isObjective)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.KillAllEnemies);
			
			isEndKillAllEnemies = true;
		}
	}
	
	/// <summary>
	/// Met only when no object with the EnemyDestructibleBuilding tag remains.
	/// </summary>
	private void CheckDestroyAllEnemyBuildings()
	{
		GameObject[] enemyDesctructibleBuildings = GameObject.FindGameObjectsWithTag("EnemyDestructibleBuilding");
		
		if(enemyDesctructibleBuildings.Length == 0)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.DestroyAllEnemyBuildings);
			
			isEndDestroyAllEnemyBuildings = true;
		}
	}
	
	/// <summary>
	/// Met only when no Tank and no Technical objects remain.
	/// </summary>
	private void CheckDestroyAllEnemyVehicles()
	{
		GameObject[] tanks = GameObject.FindGameObjectsWithTag("Tank");
		GameObject[] technicals = GameObject.FindGameObjectsWithTag("Technical");
		
		if(tanks.Length == 0 && technicals.Length == 0)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.DestroyAllEnemyVehicles);
			
			isEndDestroyAllEnemyVehicles = true;
		}
	}
	
	/// <summary>
	/// Same rule as CheckKillAllEnemies, but applied to Eliminate-tagged targets.
	/// </summary>
	private void CheckEliminate()
	{
		bool isObjective = true;
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Eliminate");
		
		if(enemies.Length != 0)
		{
			for(int i=0; i<enemies.Length; i++)
			{
				CharacterBase character = enemies[i].transform.GetComponent<CharacterBase>();
				
				if(character.isWounded)
				{
					continue;
				}
				
				if(!character.isDead)
				{
					isObjective = false;
					
					break;
				}
			}
		}
		
		if(isObjective)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.Eliminate);
			
			isEndEliminate = true;
		}
	}
	
	/// <summary>
	/// Both flags start true and are cleared while scanning the civilians captured in Start. A
	/// remaining civilian that is not at the end point blocks success, and any remaining civilian
	/// means they are not lost.
	/// </summary>
	private void CheckResque()
	{
		bool isSavedAndIsInEndPoint = true;
		bool areCiviliansLost = true;
		
		if(civilianSoldiers != null && civilianSoldiers.Length > 0)
		{
			for(int i=0; i<civilianSoldiers.Length; i++)
			{
				if(civilianSoldiers[i] != null)
				{
					areCiviliansLost = false;
					
					CharacterCivilian civilian = civilianSoldiers[i].transform.GetComponent<CharacterCivilian>();
					
					if(civilian != null && !civilian.isInEndPoint)
					{
						isSavedAndIsInEndPoint = false;
						break;
					}
				}
			}
		}
		
		// Entries destroyed since Start are skipped. If every entry is null or dead, isAllDead
		// stays true and the mission counts as failed.
		bool isAllDead = true;
		for(int i=0; i<civilianSoldiers.Length; i++)
		{
			if(civilianSoldiers[i] != null && !civilianSoldiers[i].GetComponent<CharacterBase>().isDead)
			{
				isAllDead = false;
				break;
			}
		}
		
		// If all civilians are dead
		if(isAllDead)
		{
			// Regard as failed
			areCiviliansLost = true;
		}
		
		// A loss wins over success: it shows the hostages-killed notice, schedules the fail
		// notice, stops the game and loads the debrief after 1.35 times levelEndTime.
		if(areCiviliansLost)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotification(NotificationManagerEZ.NotificationTypeEZ.HostagesKilled, GameSettings.notificationMissionFailOrSuccessTime);
			
			StartCoroutine(WaitToShowFailNotification(waitToShowFailNotificationTime));
				
			isEnded = true;	// Stop the game
			
			StartCoroutine(WaitToEndLevel(levelEndTime*1.35f, false));
		}
		else if(isSavedAndIsInEndPoint)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.Resque);
		}
		
		// Reassigned on each call. Update stops calling this once it is true, so the objective-met
		// notice above is shown only once.
		isEndResque = isSavedAndIsInEndPoint;
	}
	
	/// <summary>
	/// Same rules as CheckResque, but it shows the journalists-killed notice on a loss and reports
	/// the Bodyguard objective.
	/// </summary>
	private void CheckBodyguard()
	{
		bool isSavedAndIsInEndPoint = true;
		bool areCiviliansLost = true;
		
		if(civilianSoldiers != null && civilianSoldiers.Length > 0)
		{
			for(int i=0; i<civilianSoldiers.Length; i++)
			{
				if(civilianSoldiers[i] != null)
				{
					areCiviliansLost = false;
					
					CharacterCivilian civilian = civilianSoldiers[i].transform.GetComponent<CharacterCivilian>();
					
					if(civilian != null && !civilian.isInEndPoint)
					{
						isSavedAndIsInEndPoint = false;
						break;
					}
				}
			}
		}
		
		bool isAllDead = true;
		for(int i=0; i<civilianSoldiers.Length; i++)
		{
			if(civilianSoldiers[i] != null && !civilianSoldiers[i].GetComponent<CharacterBase>().isDead)
			{
				isAllDead = false;
				break;
			}
		}
		
		// If all civilians are dead
		if(isAllDead)
		{
			// Regard as failed
			areCiviliansLost = true;
		}
		
		if(areCiviliansLost)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotification(NotificationManagerEZ.NotificationTypeEZ.JournalistsKilled, GameSettings.notificationMissionFailOrSuccessTime);
			
			StartCoroutine(WaitToShowFailNotification(waitToShowFailNotificationTime));
				
			isEnded = true;	// Stop the game
			
			StartCoroutine(WaitToEndLevel(levelEndTime*1.35f, false));
		}
		else if(isSavedAndIsInEndPoint)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.Bodyguard);
		}
		
		isEndBodyguard = isSavedAndIsInEndPoint;
	}
	
	/// <summary>
	/// Met once no object tagged Destroy remains.
	/// </summary>
	private void CheckHitRun()
	{
		GameObject[] destuctibleNotifierss = GameObject.FindGameObjectsWithTag("Destroy");
		
		if(destuctibleNotifierss == null || destuctibleNotifierss.Length == 0)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.HitRun);
			
			isEndHitRun = true;
		}
	}
	
	/// <summary>
	/// Triggers waves on a timer and counts as met only after the last wave has spawned and no
	/// unwounded enemy is left alive.
	/// </summary>
	private void CheckDelay()
	{
		bool isObjective = true;
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		
		if(waves.Length == wavesIndex)	// All enemies are spawned
		{
			if(enemies.Length != 0)
			{
				for(int i=0; i<enemies.Length; i++)
				{
					CharacterBase character = enemies[i].transform.GetComponent<CharacterBase>();
					
					if(character.isWounded)
					{
						continue;
					}
					
					if(!character.isDead)
					{
						isObjective = false;
						
						break;
					}
				}
			}
			
			if(isObjective)
			{
				features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.Delay);
				
				isEndDelay = true;
			}
		}
		else	// Still spawning
		{
			// Clearing the field before the timer runs out brings the next wave forward to this
			// tick.
			if(enemies.Length == 0)	// All enemies killed before next enemy wave
			{
				// Trigger spawn even the cooldown is over
				enemySpawnCooldownCounter = 0;
			}
			
			// Example with 3 waves and cooldowns {10, 20}: wave 0 spawns on the first check and
			// sets a 10 s wait. Wave 1 then sets 20 s, and wave 2 reuses the last entry, 20 s. The
			// index then reaches 3 and the end check begins.
			if(enemySpawnCooldownCounter <= 0)
			{
				// Reset counter, next wave will come after this cooldown
				if(enemySpawnCooldowns.Length > wavesIndex)
				{
					enemySpawnCooldownCounter = enemySpawnCooldowns[wavesIndex];
				}
				else
				{
					enemySpawnCooldownCounter = enemySpawnCooldowns[enemySpawnCooldowns.Length-1];
				}
				
				// Trigger spawn point
				if(waves.Length > wavesIndex)
				{
					EnemyWave enemywave = waves[wavesIndex].GetComponent<EnemyWave>();
					
					if(enemywave != null)
					{
						enemywave.TriggerSpawnPoints();
					}
					
					// Advances even if the wave object has no EnemyWave, so a missing component
					// skips that wave instead of stalling the sequence.
					wavesIndex++;
				}
			}
		}
	}
	
	/// <summary>
	/// Met when no enemy buildings remain, or when none of those left has a BuildingState whose
	/// command-points type is EnemyMissiles. Other kinds of buildings may still be standing.
	/// </summary>
	private void CheckDestroyAllEnemyMissiles()
	{
		GameObject[] enemyDestructibleBuildings = GameObject.FindGameObjectsWithTag("EnemyDestructibleBuilding");
		
		if(enemyDestructibleBuildings.Length == 0)
		{
			features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.DestroyAllEnemyMissiles);
			
			isEndDestroyAllEnemyMissiles = true;
		}
		else
		{
			bool isObjective = true;
			
			// If any buildings left that can give CPs
			for(int i=0; i<enemyDestructibleBuildings.Length; i++)
			{
				BuildingState buildingState = enemyDestructibleBuildings[i].transform.GetComponent<BuildingState>();
				
				if(buildingState != null && 
					buildingState.commandPointsType == CommandPoints.CommandPointsType.EnemyMissiles)
				{
					isObjective = false;
					break;
				}
			}
			
			if(isObjective)
			{
				features.GetComponent<NotificationManagerEZ>().ShowNotificationObjectiveMet(NotificationManagerEZ.NotificationTypeEZ.ObjectiveMet, GameSettings.notificationObjectiveMetTime, LevelEndModes.DestroyAllEnemyMissiles);
			
				isEndDestroyAllEnemyMissiles = true;
			}
		}
	}
	
	public bool IsLandingZoneActivated()
	{
		return isLandingZoneActivated;
	}
	
	/// <summary>
	/// Calls StartFlurry if the counters do not exist yet. Keys that are not among the six counters
	/// are ignored.
	/// </summary>
	private void AddCountValueToFlurry(string myKey, int myValue)
	{
		if(flurryCountValues == null)
		{
			StartFlurry();
		}
		
		if(flurryCountValues != null && flurryCountValues.ContainsKey(myKey))
		{
			flurryCountValues[myKey] += myValue;
		}
	}
	
	/// <summary>
	/// Logs a Dead_Reasons event right away and adds 1 to the dead-soldier count that
	/// SaveFlurryData reports later.
	/// </summary>
	public void AddDeathReasonToFlurry(string myKey)
	{
		Dictionary<string, string> deathReasons = new Dictionary<string, string>();
		
		deathReasons.Add("DEAD_REASON", myKey);
		
		FlurryAndroid.logEvent("Dead_Reasons", deathReasons, false);
		
		AddCountValueToFlurry("DEAD_SOLDIERS_COUNT", 1);
	}
	
	public void AddInGameBoughtToFlurry(string myKey)
	{
		Dictionary<string, string> inGameBought = new Dictionary<string, string>();
		
		inGameBought.Add("IN_GAME_PURCHASE", myKey);
		// The purchase key also becomes a parameter name mapped to the level. This reads
		// levelSettings, which StartFlurry fills in.
		inGameBought.Add(myKey, "Level_" + levelSettings.levelNumber);
		
		FlurryAndroid.logEvent("In_Game_Purchases", inGameBought, false);
	}
	
	public void AddMenuUseToFlurry(string myKey)
	{
		// Adds 1 to the given counter; only the six counters created in StartFlurry are affected.
		AddCountValueToFlurry(myKey, 1);
	}
	
	public void AddCPUseToFlurry(string myKey, int myValue)
	{
		// Adds the amount both to the named counter and to the total. For example,
		// ("CP_USED_IN_LEVEL", 500) raises each by 500, and an unknown key still raises the total.
		AddCountValueToFlurry(myKey, myValue);
		AddCountValueToFlurry("CP_USED_TOTAL", myValue);
	}
	
	public void AddFailPositionToFlurry(Vector3 position)
	{
		// Converts the world position into the map's grid string, which SaveFlurryData sends on a
		// plain fail.
		failPosition = features.GetComponent<Map>().PositionToGridString(position);
	}
	
	public string GetLevelEndModeString()
	{
		string tempString = string.Empty;
		
		for(int i=0; i<levelEndMode.Length; i++)
		{
			// Builds one "- " line per objective from the text for "END_" plus the enum name.
			// Lines are separated by newlines, with none after the last, so two objectives give
			// two lines.
			tempString += string.Concat(
				"- ",
				TextManager.GetText("END_" + levelEndMode[i].ToString()));
			
			if(i < levelEndMode.Length-1)	// Not last index
			{
				tempString += "\n";
			}
		}
		
		return tempString;
	}
	
	public bool IsLevelEndModeCompleted(LevelEndModes levelEndMode)
	{
		// The parameter hides the field of the same name. Zombie, None and any other value return
		// false.
		switch(levelEndMode)
		{
		case LevelEndModes.KillAllEnemies:
			return isEndKillAllEnemies;
		case LevelEndModes.DestroyAllEnemyBuildings:
			return isEndDestroyAllEnemyBuildings;
		case LevelEndModes.DestroyAllEnemyVehicles:
			return isEndDestroyAllEnemyVehicles;
		case LevelEndModes.Eliminate:
			return isEndEliminate;
		case LevelEndModes.Resque:
			return isEndResque;
		case LevelEndModes.Bodyguard:
			return isEndBodyguard;
		case LevelEndModes.HitRun:
			return isEndHitRun;
		case LevelEndModes.Delay:
			return isEndDelay;
		case LevelEndModes.GoToExtractionPoint:
			return isEndGoToExtractionPoint;
		case LevelEndModes.DestroyAllEnemyMissiles:
			return isEndDestroyAllEnemyMissiles;
		}
		
		return false;
	}
	
	public bool IsResqueMission()
	{
		// True if any entry is Resque, not just the first one. OnTriggerEnter relies on this
		// before it sends civilians to the end point.
		for(int i=0; i<levelEndMode.Length; i++)
		{
			if(levelEndMode[i] == LevelEndModes.Resque)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Objective types for levelEndMode. Zombie and None have no check of their own and are checked
	/// as KillAllEnemies; None is also passed to the go-to-extraction notification.
	/// </summary>
	public enum LevelEndModes
	{
		KillAllEnemies, 
		DestroyAllEnemyBuildings, 
		DestroyAllEnemyVehicles, 
		Eliminate, 
		Resque, 
		Bodyguard, 
		HitRun, 
		Delay, 
		GoToExtractionPoint, 
		DestroyAllEnemyMissiles, 
		Zombie, 
		None
	}
}
