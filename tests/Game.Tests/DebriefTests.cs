// The debrief after a mission, the zombie and angry-chicken modes.
using System.Linq;
using UnityEngine;
using Xunit;
using static EzScene;

/// <summary>
/// Missions are run through level-end and debrief scenes built here, and the tests check scores,
/// promotions, saved data and which scene comes next.
/// </summary>
public class DebriefTests : GameTest
{
	[Fact]
	public void DebriefCountsTheMissionPromotesTheSurvivorsSavesAndGoesOn()
	{
		StartGame();
		// The squad the level will spawn: Able with two kills, Baker with 4500 xp, Carter with
		// none.
		SoldierStorage.activeSoldiers = new[] { Soldier(1, "Able", 0, 2), Soldier(2, "Baker", 4500, 0), Soldier(3, "Carter", 0, 0) };
		LevelStatics.SetLevelStars(2);
		// Level1 is registered at build index 2, so Level(2) opens it.
		EngineLoop.RegisterScene("Level1", 2, BuildLevel);
		EngineLoop.RegisterScene("Debrief", BuildDebrief);
		LoadLevelWithLoadScreen.Level(2);
		EngineLoop.RunFrames(1);
		// 100 damage against the 30 hit points InLevelSoldier gives kills Carter.
		Squad("Carter").HitCharacter(100f, null, false, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Explosion);
		EngineLoop.RunSeconds(5.9f);

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.Equal("Mission accomplished", Find<SpriteText>("Topic").Text);
		// With two stars set, Star1 is shown and Star2 is not.
		Assert.True(Find<Renderer>("Star1").enabled);
		Assert.False(Find<Renderer>("Star2").enabled);
		Assert.Equal("8 000", GameObject.Find("LevelStat3").GetComponentInChildren<SpriteText>().Text);
		Assert.Equal(11000, CommandPoints.GetCommandPoints());
		Assert.Equal(new[] { 2, 2, 2 }, new[] { MenuProperties.nextLevel, MenuProperties.levelProgress, MenuProperties.levelStars[0] });
		// Before promotion, plates show each survivor's rank from the old xp; Carter's plate stays
		// transparent.
		Assert.Equal("Able transparent|Baker rank1|Carter transparent", Plates());
		EngineLoop.RunSeconds(4f);
		// Four seconds later each survivor's plate shows the rank reached with the mission's xp.
		Assert.Equal("Able rank1|Baker rank2|Carter transparent", Plates());
		Assert.Equal("3 000", GameObject.Find("LevelStat2").GetComponentInChildren<SpriteText>().Text);
		SaveSystem.Load();
		SaveSystem.LoadSoldiers();
		Assert.Equal(2, MenuProperties.nextLevel);
		// Saved xp: Baker 4500 + 2000 = 6500 and Able 0 + 2000 = 2000, so each survivor gained
		// 2000; Carter is kept only among the dead.
		Assert.Equal(new[] { "Baker 6500", "Able 2000" }, SoldierStorage.GetLivingSoldierList().ConvertAll(s => s.name + " " + s.xp));
		Assert.Equal("Carter", SoldierStorage.GetDeadSoldierList().Single().name);
		Press("ContinueButton");
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("Briefing", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	// The debrief promotes by XP: only campaign survivors gain the mission's XP, and a plate changes when the rank does.
	[Theory]
	[InlineData(0f, false, "transparent", "rank1")]
	[InlineData(3999f, false, "rank1", "rank1")]
	[InlineData(4000f, false, "rank1", "rank2")]
	[InlineData(98000f, false, "rank7", "rank8")]
	[InlineData(0f, true, "transparent", "transparent")]
	public void DebriefPromotesBySoldierXP(float xp, bool singleMission, string rankBefore, string rankAfter)
	{
		StartGame();
		MenuProperties.isSingleMission = singleMission;
		// The empty name makes the plate read as a space followed by the rank.
		SoldierStorage.activeSoldiers = new[] { Soldier(1, "", xp, 0) };
		LevelStatics.ResetLevelStatics();
		LevelStatics.isMissionPlayedSuccessfully = true;
		// The xp is added before the debrief loads. The first plate shows the rank before it and
		// the plate two seconds later the rank after it, so 3999 and 4000 fall on either side of a
		// rank boundary once the xp is added.
		SoldierStorage.AddXPToActiveSoldiers(GameSettings.levelEndXP);
		EngineLoop.RegisterScene("Debrief", BuildDebrief);
		Application.LoadLevel("Debrief");
		EngineLoop.RunFrames(2);

		Assert.Equal(" " + rankBefore, Plates());
		EngineLoop.RunSeconds(2f);
		Assert.Equal(" " + rankAfter, Plates());
		// After a single mission no soldier is kept as living.
		Assert.Equal(singleMission ? 0 : 1, SoldierStorage.GetLivingSoldierCount());
		AssertNoScriptErrors();
	}

	[Fact]
	public void ZombieModeShowsAndKeepsTheScoreThenReplaysOrExits()
	{
		StartGame();
		ZombieScore.SetHighScore(30000);
		LoadZombieLevel();
		ZombieScore.AddScore(45000);
		ZombiePauseMenu pauseMenu = Make<ZombiePauseMenu>("ZombiePauseMenu", "ZombiePauseMenu");
		pauseMenu.scoreTextGO = Text("PauseScore", pauseMenu.transform).gameObject;
		pauseMenu.highScoreTextGo = Text("PauseHighScore", pauseMenu.transform).gameObject;
		pauseMenu.waveTextGO = Text("PauseWave", pauseMenu.transform).gameObject;
		Button("Close", pauseMenu.transform, pauseMenu);
		EngineLoop.RunFrames(1);
		Assert.True(PauseGame.IsPaused());
		// Pause texts are raw numbers, 45000 and 30000; the debrief texts group thousands, as in
		// 45 000.
		Assert.Equal("45000 30000 Wave: 0", Find<SpriteText>("PauseScore").Text + " " + Find<SpriteText>("PauseHighScore").Text + " " + Find<SpriteText>("PauseWave").Text);
		Press("Close");
		Assert.False(PauseGame.IsPaused());
		Assert.Null(GameObject.Find("ZombiePauseMenu"));

		KillSquad();
		Assert.Equal("45 000 45 000 New high score!", ZombieDebriefTexts());
		Assert.Equal("45000", PlayerPrefs.GetString("ZombieHighScore", ""));
		// Once the squad is dead the HqButton is hidden.
		Assert.True(Find<UIActionBtn>("HqButton").hidden);
		// Replay clears the score text and the score, keeps the 45000 high score and sets the game
		// running again.
		Press("ButtonReplay");
		Assert.Equal("", Find<SpriteText>("Score").Text);
		Assert.True(LevelStatics.isLevelGameOn);
		Assert.Equal(0, ZombieScore.GetScore());
		Assert.Equal(45000, ZombieScore.GetHighScore());
		Press("ButtonMainMenu");
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("MenuMain", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	// Only a higher score replaces the high score; otherwise the message goes by the score.
	[Theory]
	[InlineData(45000, "45 000 45 000 Not bad, soldier.")]
	[InlineData(30000, "30 000 45 000 The zombies got you early. Try again!")]
	[InlineData(45001, "45 001 45 001 New high score!")]
	public void ZombieHighScoreIsReplacedOnlyByAHigherScore(long score, string shown)
	{
		StartGame();
		ZombieScore.SetHighScore(45000);
		LoadZombieLevel();
		// 45000 only ties the high score, so it is not replaced and the message goes by the score;
		// 45001 replaces it.
		ZombieScore.AddScore(score);
		KillSquad();
		Assert.Equal(shown, ZombieDebriefTexts());
		Assert.Equal(System.Math.Max(score, 45000), ZombieScore.GetHighScore());
		AssertNoScriptErrors();
	}

	// A killed zombie scores by its kind, a walker (a character, hit as soon as it is spawned) and a chicken (an animal) alike.
	[Fact]
	public void KilledZombiesScoreByTheirKind()
	{
		StartGame();
		LoadZombieLevel();
		// The walker has 10 hit points and is hit for 10 at once, so it dies before any frame
		// runs.
		Make<Health>("Walker", "Enemy").hitPoints = 10f;
		CharacterEnemy walker = GameObject.Find("Walker").AddComponent<CharacterEnemy>();
		walker.gameObject.AddComponent<ZombiePoints>().zombiePointsType = ZombiePoints.ZombiePointsType.Normal;
		walker.HitCharacter(10f, null, false, walker.transform.position, 0f, 0f, false, CountAreaDamage.DamageType.Zombie);
		AnimalBase chicken = Make<AnimalBase>("Chicken", "Untagged");
		chicken.gameObject.AddComponent<Health>().hitPoints = 5f;
		chicken.gameObject.AddComponent<ZombiePoints>().zombiePointsType = ZombiePoints.ZombiePointsType.Chicken;
		// A frame is run before the chicken is hit.
		EngineLoop.RunFrames(1);

		chicken.HitAnimal(5f, null, false, CountAreaDamage.DamageType.Zombie);
		// The score is the sum of the two kinds' point values.
		Assert.Equal(GameSettings.GetZombiePointsValue(ZombiePoints.ZombiePointsType.Normal) + GameSettings.GetZombiePointsValue(ZombiePoints.ZombiePointsType.Chicken), ZombieScore.GetScore());
		AssertNoScriptErrors();
	}

	[Fact]
	public void ZombieChickenRunsToTheSoldierAndExplodes()
	{
		Make<CountAreaDamage>("Features", "Features");
		// The target stands 20 units along x with 30 hit points.
		CharacterSoldier soldier = InLevelSoldier("Soldier", new Vector3(20f, 0f, 0f));
		GameObject chicken = new GameObject("Chicken");
		chicken.AddComponent<Animation>();
		chicken.AddComponent<Seeker>();
		chicken.AddComponent<Health>();
		GameObject explosion = new GameObject("Explosion");
		explosion.AddComponent<AudioSource>();
		explosion.AddComponent<ParticleSystem>();
		ZombieChicken zombieChicken = chicken.AddComponent<ZombieChicken>();
		zombieChicken.explosionPrefab = EngineLoop.MakePrefab(explosion).transform;
		// The chicken explodes once it is within 3 units of the soldier.
		zombieChicken.attackDistance = 3f;
		EngineLoop.RunSeconds(1f);
		// After one second it has moved toward x = 20 but has not reached it.
		Assert.InRange(chicken.transform.position.x, 1f, 17f);
		EngineLoop.RunSeconds(3f);

		Assert.True(chicken == null);
		// 30 hit points down to 20: the explosion did 10 damage.
		Assert.Equal(20f, soldier.GetComponent<Health>().hitPoints);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		EngineLoop.RunSeconds(11f);
		// Eleven seconds later the explosion object is gone.
		Assert.Null(GameObject.Find("Explosion(Clone)"));
		AssertNoScriptErrors();
	}

	[Fact]
	public void AngryChickenBriefingStartsTheLevelAndItsDebriefReturnsToTheMenu()
	{
		StartGame();
		Application.LoadLevel("MenuAngryChickenBriefing");
		EngineLoop.RunFrames(1);
		Assert.Equal("Angry Chickens", GameObject.Find("Text_title").guiText.text);
		Assert.Equal(TextManager.GetText("LEVEL_ANGRY_CHICKENS_BRIEFING"), GameObject.Find("Text_body").guiText.text);
		Click("Start Angry Chickens");
		Assert.Equal("AngryChickens", Application.loadedLevelName);

		Application.LoadLevel("MenuAngryChickensDebrief");
		EngineLoop.RunFrames(1);
		// The debrief labels show 12.34 seconds, 1 chicken and 1 special chicken.
		Assert.Equal(new[] { "You survived for 12.34 seconds", "You killed 1 chickens", "You killed 1 special chickens" }, Drawn("Label"));
		Click("Menu");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	// A soldier of the level by the name the briefing's squad gave it.
	internal static CharacterSoldier Squad(string name)
	{
		// Single throws unless exactly one soldier has that name.
		return Object.FindObjectsOfType(typeof(SoldierStatics)).Cast<SoldierStatics>().Single(s => s.GetName() == name).GetComponent<CharacterSoldier>();
	}

	// Level 1 with its squad of three; no enemies, so the mission is accomplished at the first check.
	internal static void BuildLevel()
	{
		GameObject camera = Make<Camera>("Camera", "MainCamera").gameObject;
		camera.AddComponent<CameraFollowTarget>();
		camera.AddComponent<CameraZoom>();
		Make<LevelLoad>("LevelLoader", "LevelLoader");
		Make<LevelSettings>("Settings", "Settings");
		Transform features = Make<Transform>("Features", "Features");
		Text("Notification", features);
		features.gameObject.AddComponent<NotificationManagerEZ>();
		for (int i = 0; i < 3; i++)
		{
			// Three soldiers at the origin, each with a SoldierStatics that holds its name.
			InLevelSoldier("Soldier", Vector3.zero).gameObject.AddComponent<SoldierStatics>();
		}
		LevelEndCheck end = Make<LevelEndCheck>("LevelEnd", "LevelEnd");
		end.levelEndMode = new[] { LevelEndCheck.LevelEndModes.KillAllEnemies };
		end.levelEndWinAudio = EngineLoop.MakePrefab(new GameObject("WinAudio"));
	}

	// The Debrief scene as MenuDebrief finds it.
	internal static void BuildDebrief()
	{
		Make<LevelLoad>("LevelLoader", "LevelLoader");
		Transform root = new GameObject("DebriefScene").transform;
		MenuDebrief debrief = Node("Debrief", root).AddComponent<MenuDebrief>();
		debrief.levelStartSoldier = debrief.tombStone = debrief.deltaForce = debrief.machineGunner = debrief.medic = debrief.airborne = debrief.grenadier = SoldierPrefab();
		debrief.rank = RankPrefab();
		debrief.promoteRankParticle = EngineLoop.MakePrefab(new GameObject("Promotion")).transform;
		Text("MissionName", root);
		Text("Topic", root);
		Node("Facebook", Node("Share", root).transform);
		Transform stats = Node("LevelStats", root).transform;
		Transform stars = Node("Stars", root).transform;
		for (int i = 0; i < 4; i++)
		{
			// Four stat rows, each with a Score text; the tests read LevelStat2 and LevelStat3.
			Text("Score", Node("LevelStat" + i, stats).transform);
		}
		for (int i = 0; i < 3; i++)
		{
			// The stars start hidden, and each has a particle object beside it.
			Shown(Node("Star" + i, stars)).GetComponent<Renderer>().enabled = false;
			Node("particle_star_earned" + i, stars).AddComponent<ParticleSystem>();
		}
		Button("ContinueButton", root, debrief);
	}

	// Zombie mode as MainMenu.LoadZombie starts it.
	static void LoadZombieLevel()
	{
		// The zombie level is registered at build index 49 and loaded by that index.
		EngineLoop.RegisterScene("ZombieLevel", 49, BuildZombieLevel);
		LoadLevelWithLoadScreen.Level(49);
		EngineLoop.RunFrames(1);
	}

	static void KillSquad()
	{
		// 100 damage against 30 hit points kills the only soldier.
		Find<CharacterSoldier>("Soldier").HitCharacter(100f, null, false, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Zombie);
		EngineLoop.RunFrames(2);
	}

	static string ZombieDebriefTexts()
	{
		return Find<SpriteText>("Score").Text + " " + Find<SpriteText>("HighScore").Text + " " + Find<SpriteText>("ScoreText").Text;
	}

	// A zombie level as ZombieEndCheck, ZombieDebrief, ZombiePauseMenu and InGameButtons find it.
	static void BuildZombieLevel()
	{
		Make<SoldierMove>("Features", "Features");
		Make<LevelLoad>("LevelLoader", "LevelLoader");
		InLevelSoldier("Soldier", Vector3.zero);
		Transform root = Make<Transform>("InGame", "InGameButtons");
		Node("Buttons", root).AddComponent<InGameButtons>();
		foreach (string button in new[] { "HqButton", "MapButton", "GrenadeButton", "BazookaButton", "AirStrikeButton" })
		{
			Node(button, root).AddComponent<UIActionBtn>();
		}
		CommandPointsBarInGameButtons bar = Node("Digits", Node("CommandPointsBar", root).transform).AddComponent<CommandPointsBarInGameButtons>();
		// Eight digit texts, shared by the command-point and dog-tag fields.
		bar.commandPointsSpriteTexts = Enumerable.Range(0, 8).Select(i => Shown(Text("Digit" + i, bar.transform).gameObject).GetComponent<SpriteText>()).ToArray();
		bar.dogTagsSpriteTexts = bar.commandPointsSpriteTexts;
		Transform field = Node("ScoreField", root).transform;
		GameObject panel = Node("DebriefPanel", root);
		panel.active = false;
		ZombieDebrief debrief = Node("ZombieDebrief", panel.transform).AddComponent<ZombieDebrief>();
		debrief.objectRoot = field;
		Shown(Node("Label", Button("Replay", field, debrief).transform));
		Shown(Node("Label", Button("ExitToMain", field, debrief).transform));
		// Button names each object after its method, so the two are renamed to the names the tests
		// press.
		field.Find("Replay").name = "ButtonReplay";
		field.Find("ExitToMain").name = "ButtonMainMenu";
		debrief.score = Text("Score", field).transform;
		debrief.highScore = Text("HighScore", field).transform;
		debrief.scoreText = Text("ScoreText", field).transform;
		debrief.waveText = Text("WaveText", field).transform;
		debrief.newHighScoreText = Shown(Node("NewHighScoreText", field)).transform;
		debrief.newHighScoreImage = Shown(Node("NewHighScoreImage", field)).transform;
		panel.active = true;
		ZombieEndCheck end = Make<ZombieEndCheck>("LevelEnd", "LevelEnd");
		end.zombieDebrief = debrief;
		end.levelEndLoseAudio = EngineLoop.MakePrefab(new GameObject("LoseAudio"));
		// A single wave from an empty prefab.
		end.waves = new[] { EngineLoop.MakePrefab(new GameObject("Wave")).AddComponent<EnemyWave>().transform };
	}

	static CharacterSoldier InLevelSoldier(string name, Vector3 position)
	{
		GameObject soldier = Make<Transform>(name, "Soldier").gameObject;
		soldier.transform.position = position;
		soldier.AddComponent<Animation>();
		// With 30 hit points a 100-damage hit kills, and the chicken's blast leaves 20.
		soldier.AddComponent<Health>().hitPoints = 30f;
		return soldier.AddComponent<CharacterSoldier>();
	}
}
