// In a level: the level end checks, the soldiers' moving, spacing, shooting and rank, and the paratroopers.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test builds its level through StartLevel, advances simulated time and touches with
/// EngineLoop, then checks scene objects and static state such as SoldierStorage, LevelStatics and
/// CommandPoints. Each test ends with AssertNoScriptErrors, so a script error during the run fails
/// the test even when the other checks pass.
/// </summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// StartLevel registers the scene builder under this index and loads that same index, so both
	/// uses must keep the same value.
	/// </summary>
	const int LevelIndex = 5;

	// The briefing's Start Mission: the level scene loads with the objects every mission holds, then the test's own.
	static void StartLevel(int levelNumber, Action buildObjects)
	{
		// activeSoldiers is emptied after StartGame, so AddSoldier numbers ids from 0 and tests
		// can read the first soldier as activeSoldiers[0].
		StartGame();
		SoldierStorage.activeSoldiers = new SoldierStorage.SoldierData[0];
		// The builder runs when the level scene is built, so buildObjects sees the Features
		// object, the MainCamera and the ground already in place. Helpers called inside it rely on
		// this through FindWithTag("Features") and Camera.main.
		EngineLoop.RegisterScene("level", LevelIndex, () =>
		{
			// levelNumber feeds the analytics names checked later ("Level_1", "Level_3"). The
			// paratrooper limits test also shows level 11 allowing one more soldier than level 1.
			new GameObject("Settings") { tag = "Settings" }.AddComponent<LevelSettings>().levelNumber = levelNumber;
			GameObject features = new GameObject("Features") { tag = "Features" };
			// Notification() finds this object by name, so the name must stay "Notification" and
			// it must keep its SpriteText.
			GameObject notification = new GameObject("Notification");
			notification.transform.parent = features.transform;
			notification.AddComponent<SpriteText>();
			features.AddComponent<NotificationManagerEZ>();
			features.AddComponent<Map>();
			// The walk test expects an instance named "GotoMarker(Clone)", so the prefab name
			// matters.
			features.AddComponent<SoldierMove>().gotoPrefab = Prefab("GotoMarker");
			new GameObject("LevelLoader") { tag = "LevelLoader" }.AddComponent<LevelLoad>();
			// Tap and the drag tests project world points through this camera; the MainCamera tag
			// is what lets Camera.main return it.
			GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.transform.position = new Vector3(0f, 20f, 0f);
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraFollowTarget>();
			camera.AddComponent<CameraZoom>();
			// The ground sits on the layer named Ground so layer-filtered casts can reach it.
			// Centred at y -0.5 with a height of 1, its top face is at y = -0.5 + 0.5 = 0, where
			// all test objects stand.
			GameObject ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
			// Test objects are added last, after every object a mission needs.
			buildObjects();
		});
		LoadLevelWithLoadScreen.Level(LevelIndex);
	}

	/// <summary>
	/// The returned transform is a prefab, not a scene object. Unity names its instances with a
	/// "(Clone)" suffix, which the tests search for.
	/// </summary>
	static Transform Prefab(string name)
	{
		return EngineLoop.MakePrefab(new GameObject(name)).transform;
	}

	/// <summary>
	/// A LevelEnd-tagged point with a trigger sphere of radius 5, the given objectives and fixed
	/// timing and audio. With isInstantlyEnd false the mission ends through the landing zone
	/// instead (see the extraction test).
	/// </summary>
	static LevelEndCheck AddLevelEnd(Vector3 position, bool isInstantlyEnd, params LevelEndCheck.LevelEndModes[] modes)
	{
		GameObject levelEnd = new GameObject("LevelEnd") { tag = "LevelEnd" };
		levelEnd.transform.position = position;
		SphereCollider zone = levelEnd.AddComponent<SphereCollider>();
		zone.radius = 5f;
		zone.isTrigger = true;
		LevelEndCheck check = levelEnd.AddComponent<LevelEndCheck>();
		check.levelEndMode = modes;
		check.isInstantlyEnd = isInstantlyEnd;
		check.levelEndTime = 3f;
		check.levelEndWinAudio = Prefab("WinAudio").gameObject;
		check.levelEndLoseAudio = Prefab("LoseAudio").gameObject;
		check.landingZonePrefab = Prefab("LandingZone");
		// With no waves, only the objects placed in the scene count; the Delay wave case replaces
		// this array together with enemySpawnCooldowns.
		check.waves = new Transform[0];
		return check;
	}

	// A soldier of the scene, and the active soldier of that rank that the briefing gives it.
	static CharacterSoldier AddSoldier(Vector3 position, SoldierStorage.SoldierRanks rank)
	{
		// The id is the current count and the XP is the rank's threshold, so the second soldier
		// added gets id 1 and starts at exactly the given rank.
		SoldierStorage.SoldierData data = new SoldierStorage.SoldierData { id = SoldierStorage.activeSoldiers.Length, xp = SoldierStorage.GetRankXPValue(rank) };
		// Append and ToArray build a new array each time, so SoldierStorage.activeSoldiers is
		// replaced, not resized.
		SoldierStorage.activeSoldiers = SoldierStorage.activeSoldiers.Append(data).ToArray();
		GameObject soldier = new GameObject("Soldier") { tag = "Soldier", layer = LayerMask.NameToLayer("Soldiers") };
		soldier.transform.position = position;
		soldier.AddComponent<CharacterController>();
		soldier.AddComponent<Animation>();
		// 30 hit points; the special weapon test checks the thrower still has exactly 30.
		soldier.AddComponent<Health>().hitPoints = 30f;
		soldier.AddComponent<SoldierStatics>();
		return soldier.AddComponent<CharacterSoldier>();
	}

	/// <summary>
	/// The tag is a parameter so the same body can stand for an ordinary "Enemy" or an "Eliminate"
	/// target. The enemy always starts with 100 hit points, the base of the damage checks.
	/// </summary>
	static CharacterEnemy AddEnemy(Vector3 position, string tag)
	{
		GameObject enemy = new GameObject("Enemy") { tag = tag };
		enemy.transform.position = position;
		enemy.AddComponent<Animation>();
		enemy.AddComponent<Health>().hitPoints = 100f;
		enemy.AddComponent<AttackIndicator>();
		// Tapping an enemy depends on this child: a trigger sphere of radius 2 on the
		// RaycastColliders layer, tagged EnemyCollider.
		GameObject touchArea = new GameObject("EnemyCollider") { tag = "EnemyCollider", layer = LayerMask.NameToLayer("RaycastColliders") };
		touchArea.transform.parent = enemy.transform;
		touchArea.transform.localPosition = Vector3.zero;
		SphereCollider touchCollider = touchArea.AddComponent<SphereCollider>();
		touchCollider.radius = 2f;
		touchCollider.isTrigger = true;
		return enemy.AddComponent<CharacterEnemy>();
	}

	// A finger lifted over this point of the ground.
	static void Tap(Vector3 world)
	{
		// Only an Ended touch is sent, like a finger lifted without a Began or Moved phase. The
		// drag test sends those phases itself before calling Tap.
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		EngineLoop.Touch(new Vector2(screen.x, screen.y), TouchPhase.Ended);
	}

	static string Notification()
	{
		return GameObject.Find("Notification").GetComponent<SpriteText>().Text;
	}

	/// <summary>
	/// Horizontal distance: a takes b's height first, so a = (3, 5, 4) and b = (0, 0, 0) give 5.
	/// Vector3 is a struct, so the caller's vector is not changed.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b)
	{
		a.y = b.y;
		return Vector3.Distance(a, b);
	}

	[Fact]
	public void MissionWonEndsInDebriefWithCommandPointsAndXP()
	{
		StartLevel(1, () =>
		{
			// There are no enemies, so the KillAllEnemies objective is met from the start, and the
			// instant end needs no landing zone.
			AddLevelEnd(new Vector3(50f, 0f, 0f), true, LevelEndCheck.LevelEndModes.KillAllEnemies);
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
		});
		// The points are read after the level is built, so the only expected change is the level
		// end award.
		int commandPoints = CommandPoints.GetCommandPoints();

		EngineLoop.RunSeconds(7f);
		Assert.Equal("Mission accomplished!", Notification());
		// The notification is shown after 7 seconds, and the Debrief scene follows within a
		// further 1.5.
		EngineLoop.RunSeconds(1.5f);

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.True(LevelStatics.isMissionPlayedSuccessfully);
		Assert.Equal(commandPoints + GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.LevelEnd), CommandPoints.GetCommandPoints());
		Assert.Equal(GameSettings.levelEndXP, SoldierStorage.activeSoldiers[0].xp);
		AssertNoScriptErrors();
	}

	[Fact]
	public void AllSoldiersDeadFailsTheMission()
	{
		StartLevel(1, () =>
		{
			AddLevelEnd(new Vector3(50f, 0f, 0f), true, LevelEndCheck.LevelEndModes.KillAllEnemies);
			// The rookie's hit points are set to GameSettings.enemyBulletHitForce, and the enemy
			// 10 units away is expected to kill it within 4 seconds.
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie).GetComponent<Health>().hitPoints = GameSettings.enemyBulletHitForce;
			AddEnemy(new Vector3(10f, 0f, 0f), "Enemy");
		});
		int commandPoints = CommandPoints.GetCommandPoints();

		EngineLoop.RunSeconds(4f);
		Assert.True(SoldierStorage.activeSoldiers[0].isDead);
		Assert.Equal("Mission failed", Notification());
		// Debrief is loaded only after GameSettings.destroyTimeAfterDeathWaitMedi more seconds.
		EngineLoop.RunSeconds(GameSettings.destroyTimeAfterDeathWaitMedi);

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.True(MenuProperties.didLastMissionFail);
		Assert.False(LevelStatics.isMissionPlayedSuccessfully);
		// A failed mission awards no command points.
		Assert.Equal(commandPoints, CommandPoints.GetCommandPoints());
		Assert.Contains(FlurryAndroid.Events, e => e.name == "Failed_Level" && e.parameters["FAILED_LEVEL"] == "Level_1");
		AssertNoScriptErrors();
	}

	[Fact]
	public void AbandonedMissionIsRecorded()
	{
		// Set inside the builder, so it stays null until StartLevel has built the scene.
		PauseMenu pauseMenu = null;
		StartLevel(3, () =>
		{
			AddLevelEnd(new Vector3(50f, 0f, 0f), true, LevelEndCheck.LevelEndModes.KillAllEnemies);
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			// The enemy stands 100 units away, keeping the KillAllEnemies objective open so the
			// mission cannot end by itself before the abandon.
			AddEnemy(new Vector3(100f, 0f, 0f), "Enemy");
			pauseMenu = new GameObject("PauseMenu").AddComponent<PauseMenu>();
		});
		EngineLoop.RunSeconds(1f);

		// Debrief is checked right after this call, with no frames run, so abandoning loads it at
		// once.
		pauseMenu.AbandonMission();

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.Contains(FlurryAndroid.Events, e => e.name == "Abandon" && e.parameters["ABANDON_LEVEL"] == "Level_3");
		Assert.False(LevelStatics.isMissionPlayedSuccessfully);
		AssertNoScriptErrors();
	}

	// Each objective is met only when nothing of its kind is left standing.
	[Theory]
	[InlineData(LevelEndCheck.LevelEndModes.KillAllEnemies, null, true)]
	[InlineData(LevelEndCheck.LevelEndModes.KillAllEnemies, "Enemy", false)]
	[InlineData(LevelEndCheck.LevelEndModes.KillAllEnemies, "DeadEnemy", true)]
	[InlineData(LevelEndCheck.LevelEndModes.Eliminate, "Eliminate", false)]
	[InlineData(LevelEndCheck.LevelEndModes.Eliminate, "Enemy", true)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyBuildings, "EnemyDestructibleBuilding", false)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyBuildings, null, true)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyVehicles, "Tank", false)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyVehicles, "Technical", false)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyVehicles, null, true)]
	[InlineData(LevelEndCheck.LevelEndModes.HitRun, "Destroy", false)]
	[InlineData(LevelEndCheck.LevelEndModes.HitRun, null, true)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyMissiles, "Missiles", false)]
	[InlineData(LevelEndCheck.LevelEndModes.DestroyAllEnemyMissiles, "EnemyDestructibleBuilding", true)]
	[InlineData(LevelEndCheck.LevelEndModes.Delay, "Enemy", false)]
	[InlineData(LevelEndCheck.LevelEndModes.Delay, "Wave", false)]
	[InlineData(LevelEndCheck.LevelEndModes.Delay, null, true)]
	[InlineData(LevelEndCheck.LevelEndModes.GoToExtractionPoint, "Enemy", true)]
	public void ObjectiveIsMetWhenNothingOfItsKindIsLeft(LevelEndCheck.LevelEndModes mode, string left, bool met)
	{
		LevelEndCheck check = null;
		StartLevel(1, () =>
		{
			check = AddLevelEnd(new Vector3(50f, 0f, 0f), true, mode);
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			// "DeadEnemy" is an enemy tagged "Enemy" with isDead set, so the KillAllEnemies case
			// shows that dead enemies no longer count.
			if (left == "Enemy" || left == "Eliminate" || left == "DeadEnemy")
			{
				AddEnemy(new Vector3(100f, 0f, 0f), left == "DeadEnemy" ? "Enemy" : left).isDead = left == "DeadEnemy";
			}
			else if (left == "Wave")
			{
				GameObject wave = new GameObject("Wave");
				wave.AddComponent<EnemyWave>();
				// The enemy sits inside the wave and is then made inactive, so no active enemy
				// stands in the scene. What keeps Delay unmet is the wave listed in check.waves,
				// with a 100 second cooldown far beyond the 2.5 second run.
				AddEnemy(new Vector3(100f, 0f, 0f), "Enemy").transform.parent = wave.transform;
				wave.transform.GetChild(0).gameObject.SetActiveRecursively(false);
				check.waves = new[] { wave.transform };
				check.enemySpawnCooldowns = new[] { 100f };
			}
			else if (left != null)
			{
				// A missile target carries the building tag and differs only in commandPointsType.
				// A barrack-type building therefore leaves DestroyAllEnemyMissiles met; the other
				// tags ("Tank", "Technical", "Destroy") are used as given.
				GameObject target = new GameObject(left) { tag = left == "Missiles" ? "EnemyDestructibleBuilding" : left };
				target.AddComponent<BuildingState>().commandPointsType = left == "Missiles" ? CommandPoints.CommandPointsType.EnemyMissiles : CommandPoints.CommandPointsType.EnemyBarrack;
			}
		});

		// Each case is checked after 2.5 seconds; the objective and the level end must agree,
		// since only one mode is set.
		EngineLoop.RunSeconds(2.5f);

		Assert.Equal(met, check.IsLevelEndModeCompleted(mode));
		Assert.Equal(met, check.IsLevelEnded());
		AssertNoScriptErrors();
	}

	// Hostages (Resque) and journalists (Bodyguard) must reach the end point alive; when all are dead the mission fails.
	[Theory]
	[InlineData(LevelEndCheck.LevelEndModes.Resque, "away", false, false)]
	[InlineData(LevelEndCheck.LevelEndModes.Resque, "at end", true, false)]
	[InlineData(LevelEndCheck.LevelEndModes.Resque, "dead", true, true)]
	[InlineData(LevelEndCheck.LevelEndModes.Bodyguard, "at end", true, false)]
	[InlineData(LevelEndCheck.LevelEndModes.Bodyguard, "dead", true, true)]
	public void EscortedCiviliansDecideTheMission(LevelEndCheck.LevelEndModes mode, string civilian, bool ended, bool failed)
	{
		LevelEndCheck check = null;
		StartLevel(1, () =>
		{
			check = AddLevelEnd(new Vector3(50f, 0f, 0f), true, mode);
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			GameObject hostage = new GameObject("Hostage") { tag = "CivilianSoldier" };
			// The civilian starts 100 units from the end point at (50, 0, 0); reaching the end is
			// given by isInEndPoint, not by walking there.
			hostage.transform.position = new Vector3(-100f, 0f, 0f);
			hostage.AddComponent<Health>();
			CharacterCivilianSoldier script = hostage.AddComponent<CharacterCivilianSoldier>();
			script.isInEndPoint = civilian == "at end";
			script.isDead = civilian == "dead";
		});

		EngineLoop.RunSeconds(1.5f);

		Assert.Equal(ended, check.IsLevelEnded());
		// Only the dead case fails the mission: an ended mission with a living civilian at the end
		// does not.
		Assert.Equal(failed, MenuProperties.didLastMissionFail);
		AssertNoScriptErrors();
	}

	[Fact]
	public void ExtractionEndsTheMissionWhenTheSquadReachesTheLandingZone()
	{
		LevelEndCheck check = null;
		StartLevel(1, () =>
		{
			// isInstantlyEnd is false: the met objective opens a landing zone instead of ending
			// the mission.
			check = AddLevelEnd(new Vector3(40f, 0f, 0f), false, LevelEndCheck.LevelEndModes.KillAllEnemies);
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
		});
		EngineLoop.RunSeconds(3f);
		Assert.True(check.IsLandingZoneActivated());
		// After 3 seconds the zone is active but the level has not ended, since the squad has not
		// reached it.
		Assert.False(check.IsLevelEnded());

		// Tapping the end point sends the rookie 40 units to it; within 10 seconds the mission
		// must end and load the Debrief scene.
		Tap(new Vector3(40f, 0f, 0f));
		EngineLoop.RunSeconds(10f);

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.True(LevelStatics.isMissionPlayedSuccessfully);
		AssertNoScriptErrors();
	}

	[Fact]
	public void SoldiersWalkToTheTappedPoint()
	{
		CharacterSoldier first = null;
		CharacterSoldier second = null;
		StartLevel(1, () =>
		{
			first = AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			second = AddSoldier(new Vector3(5f, 0f, 0f), SoldierStorage.SoldierRanks.Rookie);
		});
		// One frame runs first so the new scene's components are started before the tap.
		EngineLoop.RunFrames(1);
		Vector3 point = new Vector3(30f, 0f, 20f);

		Tap(point);
		EngineLoop.RunSeconds(6f);

		// The soldiers do not all stand on the tapped point: the first must end within 1 unit of
		// it, the second only within 5.
		Assert.True(Flat(first.transform.position, point) < 1f);
		Assert.True(Flat(second.transform.position, point) < 5f);
		Assert.NotNull(GameObject.Find("GotoMarker(Clone)"));
		AssertNoScriptErrors();
	}

	[Fact]
	public void SoldiersKeepApart()
	{
		CharacterSoldier followed = null;
		CharacterSoldier other = null;
		StartLevel(1, () =>
		{
			// The separator is on the Features object from the start; the soldiers begin only 1
			// unit apart.
			GameObject.FindWithTag("Features").AddComponent<SoldierSeparator>();
			followed = AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			other = AddSoldier(new Vector3(1f, 0f, 0f), SoldierStorage.SoldierRanks.Rookie);
		});

		EngineLoop.RunSeconds(3f);

		// The first soldier keeps its exact start, so the separation moves only the other one, to
		// at least 4 units away.
		Assert.Equal(Vector3.zero, followed.transform.position);
		Assert.True(Flat(other.transform.position, followed.transform.position) >= 4f);
		AssertNoScriptErrors();
	}

	// A soldier turned away from the world axes dodges (as under a landing paratrooper) only where no wall stands.
	[Fact]
	public void TurnedSoldiersDodgeClearOfAWall()
	{
		CharacterSoldier[] soldiers = new CharacterSoldier[8];
		StartLevel(1, () =>
		{
			for (int i = 0; i < soldiers.Length; i++)
			{
				// Eight soldiers are spaced 30 units apart along z, from z = 0 to z = 210. The 90
				// degree turn points each one's forward along +x.
				soldiers[i] = AddSoldier(new Vector3(0f, 0f, 30f * i), SoldierStorage.SoldierRanks.Rookie);
				soldiers[i].transform.Rotate(0f, 90f, 0f);
			}
			GameObject wall = new GameObject("Wall");
			// The wall spans x 3 to 5, y -1 to 3 and z -100 to 300, so it stands on the +x side of
			// every soldier.
			wall.transform.position = new Vector3(4f, 1f, 100f);
			wall.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 400f);
		});
		EngineLoop.RunFrames(1);
		// The separator is created after the scene is built and driven directly through Dodge.
		SoldierSeparator separator = new GameObject("Separator").AddComponent<SoldierSeparator>();
		Vector3[] starts = soldiers.Select(s => s.transform.position).ToArray();

		foreach (CharacterSoldier soldier in soldiers)
		{
			separator.Dodge(soldier.transform, false);
		}
		EngineLoop.RunSeconds(3f);

		for (int i = 0; i < soldiers.Length; i++)
		{
			// Each soldier must stay below x = 3, short of the wall's near face, yet move more
			// than 4 units from its start.
			Assert.True(soldiers[i].transform.position.x < 3f);
			Assert.True(Flat(soldiers[i].transform.position, starts[i]) > 4f);
		}
		AssertNoScriptErrors();
	}

	/// <summary>
	/// Adds SoldierShoot to Features with the two prefabs it is given here. The hit indicator's
	/// ParticleEmitter is what the air strike test counts as markers.
	/// </summary>
	static SoldierShoot AddSoldierShoot()
	{
		SoldierShoot shoot = GameObject.FindWithTag("Features").AddComponent<SoldierShoot>();
		Transform meter = Prefab("Meter");
		meter.gameObject.AddComponent<GUITexture>();
		shoot.specialWeaponMeterPrefab = meter;
		shoot.airStrikeHitPositionIndicator = Prefab("HitIndicator");
		shoot.airStrikeHitPositionIndicator.gameObject.AddComponent<ParticleEmitter>();
		return shoot;
	}

	// A tapped enemy gets the rank's round of shots, one per cooldown, while it is in range.
	[Theory]
	[InlineData(SoldierStorage.SoldierRanks.Rookie, 10f, 3f, 2)]
	[InlineData(SoldierStorage.SoldierRanks.Sergeant, 10f, 3f, 3)]
	[InlineData(SoldierStorage.SoldierRanks.General, 10f, 3f, 6)]
	[InlineData(SoldierStorage.SoldierRanks.Sergeant, 10f, 0.5f, 1)]
	[InlineData(SoldierStorage.SoldierRanks.Sergeant, 10f, 0.7f, 2)]
	[InlineData(SoldierStorage.SoldierRanks.Sergeant, 60f, 3f, 0)]
	public void TappedEnemyIsShotWithTheRanksRounds(SoldierStorage.SoldierRanks rank, float distance, float seconds, int shots)
	{
		CharacterSoldier soldier = null;
		CharacterEnemy enemy = null;
		StartLevel(1, () =>
		{
			AddSoldierShoot();
			soldier = AddSoldier(Vector3.zero, rank);
			enemy = AddEnemy(new Vector3(distance, 0f, 0f), "Enemy");
			// The enemy cannot fire back, so only the soldier's shots change hit points.
			enemy.canShoot = false;
		});
		EngineLoop.RunFrames(1);

		Tap(enemy.transform.position);
		EngineLoop.RunSeconds(seconds);

		// With 3 shots the enemy must be at 100 - 3 × hitForce, compared to 3 decimals.
		Assert.Equal(100f - shots * soldier.hitForce, enemy.GetComponent<Health>().hitPoints, 3);
		// The attack indicator is expected in every case, even at 60 units where no shot lands.
		Assert.True(enemy.GetComponent<AttackIndicator>().isShown);
		// Tapping an enemy never moves the soldier, even when it is out of range.
		Assert.Equal(Vector3.zero, soldier.transform.position);
		AssertNoScriptErrors();
	}

	/// <summary>
	/// Ammunition with a 50 damage AreaDamage, so one hit takes an enemy from 100 to 50. The
	/// explosion carries a ParticleEmitter, as the explosion prefab needs one.
	/// </summary>
	static Transform AmmoPrefab(string name)
	{
		Transform ammo = Prefab(name);
		ammo.gameObject.AddComponent<Rigidbody>();
		ammo.gameObject.AddComponent<AudioSource>();
		AreaDamage areaDamage = ammo.gameObject.AddComponent<AreaDamage>();
		areaDamage.explosionPrefab = Prefab("Explosion");
		areaDamage.explosionPrefab.gameObject.AddComponent<ParticleEmitter>();
		areaDamage.damage = 50f;
		return ammo;
	}

	// Grenades and bazookas, dragged from their button, hit the enemy they are dropped on and not the thrower.
	[Theory]
	[InlineData(Ammunition.AmmunitionType.Grenade)]
	[InlineData(Ammunition.AmmunitionType.Bazooka)]
	public void SpecialWeaponHitsTheTappedEnemy(Ammunition.AmmunitionType weapon)
	{
		CharacterSoldier soldier = null;
		CharacterEnemy enemy = null;
		Transform button = null;
		StartLevel(1, () =>
		{
			// One of each weapon, so a use is seen as its count dropping from 1 to 0 while the
			// other stays at 1.
			LevelStatics.AddGrenades(1);
			LevelStatics.AddBazookas(1);
			SoldierShoot shoot = AddSoldierShoot();
			shoot.grenadePrefab = AmmoPrefab("Grenade");
			shoot.bazookaPrefab = AmmoPrefab("Rocket");
			GameObject.FindWithTag("Features").AddComponent<CountAreaDamage>();
			Camera.main.gameObject.AddComponent<DecalSystem>();
			soldier = AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			enemy = AddEnemy(new Vector3(20f, 0f, 0f), "Enemy");
			enemy.canShoot = false;
			// The weapon's HUD button, facing the camera in the screen's lower left corner.
			UIActionBtn weaponButton = new GameObject("WeaponButton").AddComponent<UIActionBtn>();
			// A 60 by 60 button, placed and turned so the camera sees its face.
			weaponButton.width = weaponButton.height = 60f;
			button = weaponButton.transform;
			button.position = new Vector3(-300f, 0f, -150f);
			button.rotation = Quaternion.Euler(90f, 0f, 0f);
			button.gameObject.AddComponent<InGameButtonSpecialDrag>().ammoType = weapon;
		});
		EngineLoop.RunFrames(1);
		Vector3 from = Camera.main.WorldToScreenPoint(button.position);
		Vector3 to = Camera.main.WorldToScreenPoint(enemy.transform.position);
		// The drag starts on the button and moves over the enemy, with a frame after each phase.
		// The Tap below is the release that drops the weapon there.
		EngineLoop.Touch(new Vector2(from.x, from.y), TouchPhase.Began);
		EngineLoop.RunFrames(1);
		EngineLoop.Touch(new Vector2(to.x, to.y), TouchPhase.Moved);
		EngineLoop.RunFrames(1);

		Tap(enemy.transform.position);
		EngineLoop.RunSeconds(1.5f);

		Assert.Equal(weapon == Ammunition.AmmunitionType.Grenade ? 0 : 1, LevelStatics.GetGrendeCount());
		Assert.Equal(weapon == Ammunition.AmmunitionType.Bazooka ? 0 : 1, LevelStatics.GetBazookaCount());
		// Exactly one area hit: 100 - 50 = 50. The thrower keeps its full 30 and has not moved.
		Assert.Equal(50f, enemy.GetComponent<Health>().hitPoints);
		Assert.Equal(30f, soldier.GetComponent<Health>().hitPoints);
		Assert.Equal(Vector3.zero, soldier.transform.position);
		AssertNoScriptErrors();
	}

	// The shells, launched from the sky at markers around the tapped enemy, fly to them and explode on the ground there.
	[Fact]
	public void AirStrikeOnAnEnemyShellsTheGroundAroundIt()
	{
		SoldierShoot shoot = null;
		CharacterEnemy enemy = null;
		StartLevel(1, () =>
		{
			LevelStatics.AddAirStrikes(1);
			shoot = AddSoldierShoot();
			shoot.airStrikeAmmoPrefab = AmmoPrefab("Shell");
			// Gravity is off, so a shell flies straight along the direction it was launched in.
			shoot.airStrikeAmmoPrefab.rigidbody.useGravity = false;
			// A small trigger sphere serves as the shell's fuse.
			SphereCollider fuse = shoot.airStrikeAmmoPrefab.gameObject.AddComponent<SphereCollider>();
			fuse.isTrigger = true;
			fuse.radius = 0.1f;
			AreaDamage blast = shoot.airStrikeAmmoPrefab.GetComponent<AreaDamage>();
			// Both distances are 12 units, so the area damage covers 12 units around each shell.
			blast.damageRadius = blast.damageReductionDistance = 12f;
			GameObject.FindWithTag("Features").AddComponent<CountAreaDamage>();
			Camera.main.gameObject.AddComponent<DecalSystem>();
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
			enemy = AddEnemy(new Vector3(30f, 0f, 30f), "Enemy");
			enemy.canShoot = false;
		});
		EngineLoop.RunFrames(1);
		// The meter is started and given one frame before the tap that picks the target.
		shoot.StartMeterDrawing();
		EngineLoop.RunFrames(1);
		Vector3 point = enemy.transform.position;

		Tap(point);
		// One frame after the tap the strike is used up and all its markers and shells already
		// exist.
		EngineLoop.RunFrames(1);

		Assert.Equal(0, LevelStatics.GetAirStrikeCount());
		// Markers are the ParticleEmitters that are emitting. Five are expected, each within
		// randomDistanceFromCenter of the enemy horizontally.
		GameObject[] markers = UnityEngine.Object.FindObjectsOfType(typeof(ParticleEmitter)).Cast<ParticleEmitter>().Where(e => e.emit).Select(e => e.gameObject).ToArray();
		Assert.Equal(5, markers.Length);
		Assert.All(markers, m => Assert.True(Flat(m.transform.position, point) <= shoot.randomDistanceFromCenter));
		AreaDamage[] shells = UnityEngine.Object.FindObjectsOfType(typeof(AreaDamage)).Cast<AreaDamage>().ToArray();
		Assert.Equal(5, shells.Length);
		// Each of the five shells must face some marker: a dot product above 0.9999 allows only
		// about 0.8 degrees off the direction to it.
		Assert.All(shells, s => Assert.Contains(markers, m => Vector3.Dot(s.transform.forward, (m.transform.position - s.transform.position).normalized) > 0.9999f));
		EngineLoop.RunSeconds(6f);
		// After 6 seconds every shell has exploded and gone, and the enemy is dead.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(AreaDamage)));
		Assert.True(enemy.isDead);
		AssertNoScriptErrors();
	}

	[Fact]
	public void SoldierShowsItsRank()
	{
		CharacterSoldier soldier = null;
		StartLevel(1, () =>
		{
			// A Sergeant, whose indicator texture is expected to be named "rank3".
			soldier = AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Sergeant);
			GameObject indicator = new GameObject("Rank");
			indicator.transform.parent = soldier.transform;
			RankIndicator rank = indicator.AddComponent<RankIndicator>();
			rank.rankIndicator = Prefab("RankTexture");
			rank.rankIndicator.gameObject.AddComponent<GUITexture>();
			rank.healthBar = new GameObject("HealthBar").AddComponent<HealthBar>().transform;
		});
		EngineLoop.RunFrames(1);
		// A tap on the ground 10 units ahead comes before the rank is checked.
		Tap(new Vector3(0f, 0f, 10f));
		EngineLoop.RunSeconds(1f);

		GUITexture shown = GameObject.Find("RankTexture(Clone)").GetComponent<GUITexture>();
		Assert.Equal("rank3", shown.texture.name);
		Vector3 screen = Camera.main.WorldToScreenPoint(soldier.transform.position);
		// GUITexture positions are fractions of the screen: a soldier at x = 480 on a 960 pixel
		// wide screen gives 0.5.
		Assert.Equal(screen.x / Screen.width, shown.transform.position.x, 3);
		Assert.Equal(screen.y / Screen.height, shown.transform.position.y, 3);
		AssertNoScriptErrors();
	}

	// Each soldier gets an idle of its own while there are enough; more soldiers than idles share them.
	[Theory]
	[InlineData(3)]
	[InlineData(4)]
	public void SoldiersIdleEachInTheirOwnWay(int soldiers)
	{
		StartLevel(1, () =>
		{
			// useLateUpdate is set to true on the RandomIdleAnimation component.
			new GameObject("Idles").AddComponent<RandomIdleAnimation>().useLateUpdate = true;
			for (int i = 0; i < soldiers; i++)
			{
				// Every soldier gets the same three idle names.
				AddSoldier(new Vector3(10f * i, 0f, 0f), SoldierStorage.SoldierRanks.Rookie).idleAnimations = new string[] { "idle_smoke", "idle_look", "idle_stretch" };
			}
		});

		EngineLoop.RunFrames(2);

		// Single throws unless exactly one of the three idles is playing on each soldier.
		string[] idles = GameObject.FindGameObjectsWithTag("Soldier").Select(s => new[] { "idle_smoke", "idle_look", "idle_stretch" }.Single(a => s.animation.IsPlaying(a))).ToArray();
		Assert.Equal(soldiers, idles.Length);
		// Three distinct idles are expected both for three soldiers and for four, so the fourth
		// repeats one of them.
		Assert.Equal(3, idles.Distinct().Count());
		AssertNoScriptErrors();
	}

	// The paratrooper prefab: a falling soldier with (or without) a parachute; on landing a soldier of the squad takes its place.
	static Transform ParatrooperPrefab(bool parachute)
	{
		Transform prefab = Prefab("Paratrooper");
		GameObject paratrooper = prefab.gameObject;
		// Paratroopers are counted by the SoldierParatrooper tag, as bare objects with that tag in
		// the limits test show.
		paratrooper.tag = "SoldierParatrooper";
		paratrooper.AddComponent<Rigidbody>();
		paratrooper.AddComponent<BoxCollider>();
		Paratrooper script = paratrooper.AddComponent<Paratrooper>();
		script.puffPrefab = Prefab("Puff");
		script.soldierTransform = Rendered("SoldierModel", prefab).transform;
		script.weaponTransform = Rendered("WeaponModel", prefab).transform;
		if (parachute)
		{
			// The "parachute" child, with its Animation, exists only when parachute is true.
			Rendered("parachute", prefab).gameObject.AddComponent<Animation>();
		}
		// The soldier that takes the paratrooper's place carries the Soldier tag, 30 hit points
		// and a CharacterSoldier.
		Transform soldier = Prefab("Soldier");
		soldier.tag = "Soldier";
		soldier.gameObject.AddComponent<CharacterController>();
		soldier.gameObject.AddComponent<Animation>();
		soldier.gameObject.AddComponent<Health>().hitPoints = 30f;
		soldier.gameObject.AddComponent<CharacterSoldier>();
		script.soldierPrefab = soldier;
		return prefab;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ParatrooperDropsInAndJoinsTheSquad(bool parachute)
	{
		Paratroopers paratroopers = null;
		StartLevel(1, () =>
		{
			paratroopers = GameObject.FindWithTag("Features").AddComponent<Paratroopers>();
			paratroopers.paratrooperPrefab = ParatrooperPrefab(parachute);
			GameObject.FindWithTag("Features").AddComponent<SoldierSeparator>();
			AddSoldier(Vector3.zero, SoldierStorage.SoldierRanks.Rookie);
		});
		EngineLoop.RunFrames(1);

		paratroopers.CallParatrooper();
		// The count is 2 right after the call, so a paratrooper still in the air already counts
		// toward the squad.
		Assert.Equal(2, paratroopers.GetSoldierCount());
		EngineLoop.RunSeconds(7f);

		GameObject[] squad = GameObject.FindGameObjectsWithTag("Soldier");
		// After 7 seconds exactly two Soldier-tagged objects exist, both within 10 units of the
		// origin horizontally and near ground height, and the paratrooper object is gone.
		Assert.Equal(2, squad.Length);
		Assert.All(squad, s => Assert.True(Flat(s.transform.position, Vector3.zero) < 10f && Mathf.Abs(s.transform.position.y) < 2f));
		Assert.Null(GameObject.Find("Paratrooper(Clone)"));
		Assert.Equal(2, paratroopers.GetSoldierCount());
		AssertNoScriptErrors();
	}

	// The pause menu offers a paratrooper only while the squad, with those still in the air, is below the level's
	// maximum, which a specialist bought for the mission raises by one.
	[Theory]
	[InlineData(1, 2, 0, false, true)]
	[InlineData(1, 3, 0, false, false)]
	[InlineData(1, 2, 1, false, false)]
	[InlineData(1, 3, 0, true, true)]
	[InlineData(11, 3, 0, false, true)]
	[InlineData(11, 4, 0, false, false)]
	public void ParatroopersStayWithinTheLevelsMaximum(int levelNumber, int soldiers, int inTheAir, bool specialist, bool offered)
	{
		PauseMenu pauseMenu = null;
		StartLevel(levelNumber, () =>
		{
			if (specialist)
			{
				// The medic purchase is the specialist that raises the maximum by one.
				PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.medic);
			}
			GameObject.FindWithTag("Features").AddComponent<Paratroopers>();
			GameObject.FindWithTag("Features").AddComponent<Airsupport>();
			pauseMenu = new GameObject("PauseMenu").AddComponent<PauseMenu>();
			for (int i = 0; i < soldiers; i++)
			{
				AddSoldier(new Vector3(10f * i, 0f, 0f), SoldierStorage.SoldierRanks.Rookie);
			}
			// Bare objects tagged SoldierParatrooper count as paratroopers in the air.
			for (int i = 0; i < inTheAir; i++)
			{
				new GameObject("Paratrooper") { tag = "SoldierParatrooper" };
			}
		});
		EngineLoop.RunFrames(1);

		pauseMenu.CheckActivatedButtons();

		// The cases imply a maximum of 3 on level 1 and 4 on level 11. On level 1, 2 soldiers are
		// offered more, while 3 soldiers, or 2 with 1 in the air, are not. With the specialist, 3
		// soldiers are below 4 and are offered more.
		Assert.Equal(offered, pauseMenu.paratroopersUsable);
		AssertNoScriptErrors();
	}
}
