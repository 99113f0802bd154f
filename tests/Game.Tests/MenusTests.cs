// The menus (start-up, free CP, main menu, menu stack, level selects, reset, upgrades shop) and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests open menu scenes through the program's own scene registration, click their buttons,
/// and check scene loads, the menu stack and what the save holds.
/// </summary>
public class MenusTests : GameTest
{
	[Theory]
	[InlineData(false, UIButton.CONTROL_STATE.DISABLED)]
	[InlineData(true, UIButton.CONTROL_STATE.NORMAL)]
	public void StartLoadsTheGameAndLocksCampaignAndMissionsUntilTheTutorial(bool tutorialDone, UIButton.CONTROL_STATE buttons)
	{
		// These values are saved and then overwritten with a new player's values. Only loading the
		// save at start can bring them back.
		MenuProperties.nextLevel = 4;
		MenuProperties.isTutorialAccomplished = tutorialDone;
		CommandPoints.SetCommandPoints(1200);
		DogTags.SetDogTags(3);
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.bootCampTraining, 1);
		SoldierStorage.AddLivingSoldier(new SoldierStorage.SoldierData { id = 7, name = "Smith" });
		SaveSystem.Save();
		SaveSystem.SaveSoldiers();
		MenuProperties.nextLevel = 1;
		MenuProperties.isTutorialAccomplished = false;
		CommandPoints.SetCommandPoints(0);
		DogTags.SetDogTags(0);
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.bootCampTraining, 0);
		SoldierStorage.SetLivingSoldierList(new List<SoldierStorage.SoldierData>());
		// The engine reset clears the scene state, so the menu starts as on a fresh launch.
		EngineLoop.Reset();

		MainMenu menu = StartMenuMain();

		Assert.Equal("Reset the game?", TextManager.GetText("RESET_QUESTION"));
		Assert.Equal(4, MenuProperties.nextLevel);
		Assert.Equal("Smith", Assert.Single(SoldierStorage.GetLivingSoldierList()).name);
		Assert.Equal(1200, CommandPoints.GetCommandPoints());
		Assert.Equal(6000, UseCommandPoints.getPrice("MachineGunner"));
		Assert.Equal(3, DogTags.GetDogTags());
		Assert.Equal(1, UseDogTags.GetPrice("BootCampTraining"));
		Assert.Contains(PlayerPurchasedStuff.ItemType.heavyArmor, PlayerPurchasedStuff.itemTypes.Cast<PlayerPurchasedStuff.ItemType>());
		Assert.Equal(SoldierStorage.SoldierRanks.Private, PlayerPurchasedStuff.GetRecruitLevel());
		// Besides the save, start-up must load texts, prices, item types and soldier tables; these
		// asserts sample each one.
		Assert.Equal(3, SoldiersGlobalData.soldierCountInLevel[0]);
		Assert.Contains(NamePool.getName(), TextManager.GetText("SOLDIER_NAMES").Split(' '));
		Assert.Equal("Rookie", RankPool.getRank(0));
		// Without the tutorial done, the campaign and missions buttons stay disabled.
		Assert.Equal(buttons, menu.CampaignButton.GetComponent<UIActionBtn>().controlState);
		Assert.Equal(buttons, menu.MissionsButton.GetComponent<UIActionBtn>().controlState);
		AssertNoScriptErrors();
	}

	[Fact]
	public void FreeCommandPointsComeADayAfterTheLastGrantWithNetworkTime()
	{
		// 25 hours since the last grant is more than a day, so the menu asks the local SNTP
		// responder for the time.
		MenuProperties.lastFreeMoneyTime = DateTime.Now.AddHours(-25).Ticks;
		SaveSystem.Save();
		// UTC network time. The grant time is stored as local ticks.
		DateTime networkTime = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
		// Disposing the responder after start-up closes its socket and ends the server thread.
		using (new SntpResponder(networkTime))
		{
			StartMenuMain();
		}

		Assert.Equal(25000, CommandPoints.GetCommandPoints());
		Assert.Equal(networkTime.ToLocalTime().Ticks, MenuProperties.lastFreeMoneyTime);
		Assert.Equal("Free Command Points", PopupTopic());
		// Loading again shows the grant and its time were saved, not just held in memory.
		SaveSystem.Load();
		Assert.Equal(25000, CommandPoints.GetCommandPoints());
		Assert.Equal(networkTime.ToLocalTime().Ticks, MenuProperties.lastFreeMoneyTime);
		AssertNoScriptErrors();
	}

	[Fact]
	public void NoFreeCommandPointsWithinADayOfTheLastGrant()
	{
		// 23 hours is under a day, so no time request may be made at all.
		MenuProperties.lastFreeMoneyTime = DateTime.Now.AddHours(-23).Ticks;
		SaveSystem.Save();
		using (SntpResponder server = new SntpResponder(DateTime.UtcNow))
		{
			StartMenuMain();
			Assert.Equal(0, server.Requests);
		}

		Assert.Equal(0, CommandPoints.GetCommandPoints());
		Assert.Null(GameObject.Find("PopupnotificationFreeCP(Clone)"));
	}

	[Fact]
	public void WithoutNetworkTimeNothingIsAddedAndTheNoInternetPopupShowsOnce()
	{
		// The base constructor clears NTP_SERVER, so no time can be had.
		StartMenuMain();
		Assert.Equal("No connection", PopupTopic());

		// Loading the main menu a second time must not show the no-connection popup again.
		Application.LoadLevel("MenuMain");
		EngineLoop.RunFrames(1);

		Assert.Null(GameObject.Find("PopupnotificationFreeCP(Clone)"));
		Assert.Equal(0, CommandPoints.GetCommandPoints());
		// Without network time, the last grant time stays 0.
		Assert.Equal(0, MenuProperties.lastFreeMoneyTime);
	}

	[Theory]
	[InlineData("Zombie", "#49", true)]
	[InlineData("Campaign", "Briefing", true)]
	[InlineData("SingleMissions", "MenuSingleMissions", true)]
	[InlineData("LevelSelect", "LevelSelect", true)]
	[InlineData("ChapterSelect", "ChapterSelect", true)]
	[InlineData("Reset", "MenuReset", true)]
	[InlineData("Missions", "ChapterSelect", false)]
	[InlineData("Extras", "MenuExtras", true)]
	[InlineData("Tutorial", "#32", true)]
	[InlineData("EULA", "EULA", true)]
	public void MainMenuButtonsLoadTheirScenes(string button, string scene, bool pushed)
	{
		MenuProperties.isTutorialAccomplished = true;
		SaveSystem.Save();
		// The tutorial is marked done and saved so every main menu button is enabled.
		StartMenuMain();

		Click(button);

		// Scenes registered by index only have an empty name. They are compared as "#" plus their
		// index, such as "#49".
		Assert.Equal(scene, Application.loadedLevelName == "" ? "#" + Application.loadedLevel : Application.loadedLevelName);
		// A pushing button leaves exactly "MenuMain" on the menu stack. Missions pushes nothing.
		Assert.Equal(pushed ? new[] { "MenuMain" } : new string[0], MenuProperties.menuStack.ToArray());
		AssertNoScriptErrors();
	}

	[Fact]
	public void CampaignGoesToTheTutorialFirstThenTheChapterIntroOnceThenBriefing()
	{
		// The boot camp is scene 32. Its LevelEnd object is what reacts to the mission being won.
		EngineLoop.RegisterScene("boot_camp", 32, () => Make<BootCamp>("LevelEnd", "LevelEnd"));
		// With the tutorial not done, the campaign goes to the boot camp first.
		StartMenuMain().LoadCampaign();
		EngineLoop.RunFrames(1);
		Assert.Equal(32, Application.loadedLevel);

		// The boot camp won (as LevelEndCheck ends a mission) opens the campaign.
		LevelStatics.isMissionPlayedSuccessfully = true;
		EngineLoop.RunFrames(1);
		Assert.True(MenuProperties.isTutorialAccomplished);
		// The first Play Campaign goes to the chapter intro and the second to the briefing, so the
		// intro shows only once.
		foreach (string scene in new[] { "chapter1_intro", "Briefing" })
		{
			Application.LoadLevel("MenuMain");
			EngineLoop.RunFrames(1);
			Click("Play Campaign");
			Assert.Equal(scene, Application.loadedLevelName);
		}
		AssertNoScriptErrors();
	}

	[Fact]
	public void LinksOpenAndEscapeAsksBeforeQuitting()
	{
		StartMenuMain();
		Click("Twitter");
		Click("Facebook");
		Assert.Equal(new[] { "https://twitter.com/#!/examplestudio", "http://www.facebook.com/examplegame" }, EngineLoop.OpenedUrls);

		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.RunFrames(1);
		// Escape alone does not quit. The quit button shown after it must be clicked.
		Assert.False(EngineLoop.QuitRequested);
		Click("Quit game");

		Assert.True(EngineLoop.QuitRequested);
		AssertNoScriptErrors();
	}

	[Theory]
	[InlineData("LevelSelect")]
	[InlineData("MenuSingleMissions")]
	[InlineData("MenuReset")]
	[InlineData("MenuUpgrades")]
	[InlineData("Credits")]
	public void BackReturnsToTheScreenThatPushed(string menu)
	{
		StartGame();
		RegisterMenus();
		Application.LoadLevel("Briefing");
		// Pushing with no name pushes the current scene, Briefing.
		MenuProperties.pushMenu();
		Application.LoadLevel(menu);
		EngineLoop.RunFrames(1);

		Click("Back");

		Assert.Equal("Briefing", Application.loadedLevelName);
		// Back pops Briefing, leaving the stack empty.
		Assert.Empty(MenuProperties.menuStack);
		AssertNoScriptErrors();
	}

	[Fact]
	public void MenusPopInReverseOrderAndAnEmptyStackGoesToTheMainMenu()
	{
		Application.LoadLevel("A");
		MenuProperties.pushMenu();
		MenuProperties.pushMenu("B");
		foreach (string scene in new[] { "B", "A", "MenuMain" })
		{
			// Each pop loads the last pushed scene. After "B" and "A" the stack is empty, and the
			// pop goes to MenuMain.
			MenuProperties.popMenu();
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}

	[Theory]
	[InlineData("MenuExtras", -70f, "LevelSelect")]
	[InlineData("Credits", 30f, "LevelSelect")]
	[InlineData("Briefing", -115f, "LevelSelect")]
	[InlineData("ChapterSelect", -115f, "MenuMain")]
	public void BackKeySlidesTheLevelLoaderByItsOffsetAndThenLeaves(string scene, float offset, string destination)
	{
		StartGame();
		EngineLoop.RegisterScene(scene, () =>
		{
			new GameObject("LevelLoader").AddComponent<LevelLoad>().tag = "LevelLoader";
			new GameObject("Back").AddComponent<BackButton>();
		});
		Application.LoadLevel("LevelSelect");
		// LevelSelect is pushed, yet for ChapterSelect the theory expects MenuMain as the
		// destination.
		MenuProperties.pushMenu();
		Application.LoadLevel(scene);
		Transform loader = GameObject.FindWithTag("LevelLoader").transform;

		EngineLoop.PressKey(KeyCode.Escape);
		// Seven frames after Escape, the loader is 30 to 70 percent of the way to its offset and
		// the scene has not changed. Ten more frames complete the move and leave.
		EngineLoop.RunFrames(7);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.InRange(loader.position.x / offset, 0.3f, 0.7f);

		EngineLoop.RunFrames(10);
		Assert.Equal(destination, Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	[Fact]
	public void LevelSelectOffersAllLevelsInDebugModeElseOnlyReachedOnes()
	{
		// Progress 3 means levels 1 to 3 are reached.
		MenuProperties.levelProgress = 3;
		Open("LevelSelect");
		// Debug mode lists every level, up to 30.
		Assert.Contains("30", Buttons());

		Click("Debug mode is ON");
		// The button label shows the current mode, so clicking it turns debug mode off. Reached
		// levels below progress then appear as "Replay".
		Assert.Equal(new[] { "Replay 1", "Replay 2", "3", "Back", "Debug mode is OFF" }, Buttons());

		Click("Replay 2");
		Assert.Equal(2, MenuProperties.nextLevel);
		Assert.True(MenuProperties.isSingleMission);
		Assert.Equal("Briefing", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	[Fact]
	public void SingleMissionsOfferReachedLevels()
	{
		MenuProperties.levelProgress = 3;
		Open("MenuSingleMissions");
		Assert.Equal(new[] { "1", "2", "3", "Back" }, Buttons());

		Click("3");
		Assert.Equal(3, MenuProperties.nextLevel);
		Assert.True(MenuProperties.isSingleMission);
		Assert.Equal("Briefing", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void ChapterShowsStarsUpToProgressAndALevelOpensBriefing(int place, bool single)
	{
		StartGame();
		// Chapter 2, index 1, covers level indexes 10 to 19. Place i shows levelStars[10 + i].
		MenuProperties.levelProgress = 13;
		MenuProperties.levelStars[10] = 3;
		MenuProperties.levelStars[11] = 1;
		MenuProperties.levelStars[13] = 2;
		EngineLoop.RegisterScene("ChapterSelect", BuildChapterSelect);
		Application.LoadLevel("ChapterSelect");
		EngineLoop.RunFrames(1);
		Assert.Equal("Chapter 1: Jungle", GameObject.Find("Title").GetComponent<SpriteText>().Text);
		// Clicking "2" selects chapter index 1.
		Click("2");

		Transform places = GameObject.Find("Places").transform;
		Assert.Equal(1, MenuProperties.selectedChapter);
		Assert.Equal("Chapter 2: Snow", GameObject.Find("Title").GetComponent<SpriteText>().Text);
		// Of the three chapter numbers, the middle one, the selected chapter's, is expected at
		// full red.
		Assert.Equal(new[] { 0.42352942f, 1f, 0.42352942f }, UnityEngine.Object.FindObjectsOfType(typeof(ChapterSelectNumber)).Select(n => ((Component)n).GetComponent<SpriteText>().color.r));
		// Places 0 to 2 show 3, 1 and 0 stars. Place 3 shows none even though levelStars[13] is 2,
		// because with progress 13 only places 0 to 2 are reached.
		Assert.Equal("Star3 Star1 Star0 Star0 Star0", string.Join(" ", Enumerable.Range(0, 5).Select(i => places.Find("Place" + i).GetChild(0).name.Replace("(Clone)", ""))));
		// Only places 0 to 2 are enabled.
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i > 2), Enumerable.Range(0, 10).Select(i => places.Find("Place" + i).GetComponentInChildren<UIActionBtn>().controlState == UIButton.CONTROL_STATE.DISABLED));

		// The flag is set opposite to what the press should leave, so the assert proves the press
		// sets it.
		MenuProperties.isSingleMission = !single;
		places.Find("Place" + place).GetComponentInChildren<UIActionBtn>().Press();
		EngineLoop.RunFrames(1);

		// Place 1 gives level 12 and place 2 gives level 13: 11 plus the place.
		Assert.Equal(11 + place, MenuProperties.nextLevel);
		Assert.Equal(11 + place, MenuProperties.campaignProgress);
		Assert.Equal(single, MenuProperties.isSingleMission);
		Assert.Equal("ChapterSelect", MenuProperties.menuStack.Peek());
		Assert.Equal("Briefing", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	// A reset keeps what was bought with real money.
	[Theory]
	[InlineData("Yes", 1, 0, 0, 0, 0)]
	[InlineData("Unlock 10", 11, 10, 100000, 5, 2)]
	[InlineData("Unlock 20", 21, 20, 100000, 5, 4)]
	public void ResetWipesTheSaveAndUnlocksSetProgress(string button, int progress, int starred, int cp, int dogTags, int trainings)
	{
		StartGame();
		// A player 25 levels in, all with three stars, who has also bought cp2 and a magazine.
		MenuProperties.nextLevel = MenuProperties.levelProgress = MenuProperties.campaignProgress = 25;
		for (int i = 0; i < 25; i++)
		{
			MenuProperties.levelStars[i] = 3;
		}
		CommandPoints.SetPermanentCommandPoints(2000);
		CommandPoints.SetCommandPoints(7000);
		DogTags.SetDogTags(9);
		PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.cp2);
		PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.magazine);
		SoldierStorage.AddLivingSoldier(new SoldierStorage.SoldierData { id = 1, name = "Smith" });
		SaveSystem.Save();
		SaveSystem.SaveSoldiers();
		Open("MenuReset");

		Click(button);
		Assert.Equal("MenuMain", Application.loadedLevelName);
		AssertNoScriptErrors();

		// The first pass checks memory. The second, after a reset and load, checks that the save
		// was rewritten.
		for (int pass = 0; pass < 2; pass++)
		{
			Assert.Equal(new[] { progress, progress, progress }, new[] { MenuProperties.nextLevel, MenuProperties.levelProgress, MenuProperties.campaignProgress });
			// Example: "Unlock 10" leaves levels 0 to 9 at two stars and 10 to 29 at none.
			Assert.Equal(Enumerable.Range(0, 30).Select(i => i < starred ? 2 : 0), MenuProperties.levelStars);
			// Permanent command points (2000) survive every reset. The unlock buttons add 100000.
			Assert.Equal(2000 + cp, CommandPoints.GetCommandPoints());
			Assert.Equal(dogTags, DogTags.GetDogTags());
			Assert.Equal((SoldierStorage.SoldierRanks)trainings, PlayerPurchasedStuff.GetRecruitLevel());
			// cp2 survives the reset, but the magazine does not.
			Assert.True(PlayerPurchasedStuff.IsCPx2Bought());
			Assert.False(PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.magazine));
			Assert.Empty(SoldierStorage.GetLivingSoldierList());
			// A new start reads the save back.
			EngineLoop.Reset();
			SaveSystem.Load();
			SaveSystem.LoadSoldiers();
		}
	}

	[Fact]
	public void UpgradesShopSellsWhileCommandPointsSufficeAndShowsFullWhenNoMoreCanBeHad()
	{
		StartGame();
		// Progress 6 unlocks the specialists that `LockedSpecialistsShowFullAndCannotBeBought`
		// finds locked at a new player's progress.
		MenuProperties.levelProgress = 6;
		CommandPoints.SetCommandPoints(30000);
		Open("MenuUpgrades");
		Assert.Equal("Command Points: 30000", GameObject.Find("MoneyAmount").guiText.text);

		Click("Machine Gunner (6000CP)");
		Click("Extra soldier (4000CP)");

		// 30000 less 6000 and 4000 leaves 20000.
		Assert.Equal(20000, CommandPoints.GetCommandPoints());
		Assert.Equal(1, PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.machineGunner));
		Assert.Equal(1, PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.extraSoldier));
		Assert.Equal("Command Points: 20000", GameObject.Find("MoneyAmount").guiText.text);
		Assert.Equal(4, Buttons().Count(b => b == "full"));
		Assert.Contains("Magazine (25000CP)", Buttons());

		// The purchase is kept: a new start reads it back.
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.machineGunner, 0);
		CommandPoints.SetCommandPoints(0);
		EngineLoop.Reset();
		SaveSystem.Load();
		Assert.Equal(1, PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.machineGunner));
		Assert.Equal(20000, CommandPoints.GetCommandPoints());
		AssertNoScriptErrors();
	}

	[Theory]
	[InlineData("Magazine (25000CP)", 25000, 0, PlayerPurchasedStuff.ItemType.magazine, 1, 0, 0)]
	[InlineData("Magazine (25000CP)", 24999, 0, PlayerPurchasedStuff.ItemType.magazine, 0, 24999, 0)]
	[InlineData("BootCampTraining (1DT)", 0, 0, PlayerPurchasedStuff.ItemType.bootCampTraining, 0, 0, 0)]
	[InlineData("BootCampTraining (1DT)", 0, 3, PlayerPurchasedStuff.ItemType.bootCampTraining, 1, 0, 2)]
	public void UpgradesAreBoughtOnlyWhenAffordable(string button, int cp, int dogTags, PlayerPurchasedStuff.ItemType item, int count, int cpAfter, int dogTagsAfter)
	{
		StartGame();
		CommandPoints.SetCommandPoints(cp);
		DogTags.SetDogTags(dogTags);
		Open("MenuUpgrades");

		Click(button);

		Assert.Equal(count, PlayerPurchasedStuff.GetItemCount(item));
		Assert.Equal(cpAfter, CommandPoints.GetCommandPoints());
		Assert.Equal(dogTagsAfter, DogTags.GetDogTags());
	}

	[Fact]
	public void LockedSpecialistsShowFullAndCannotBeBought()
	{
		StartGame();
		CommandPoints.SetCommandPoints(30000);
		Open("MenuUpgrades");
		// At a new player's progress, the machine gunner is not offered. Its slot shows "full",
		// and clicking it spends nothing.
		Assert.DoesNotContain("Machine Gunner (6000CP)", Buttons());

		Click("full");

		Assert.Equal(30000, CommandPoints.GetCommandPoints());
		Assert.False(PlayerPurchasedStuff.IsSpecialistBought(PlayerPurchasedStuff.ItemType.machineGunner));
	}

	// The save
	[Fact]
	public void WhatIsSavedIsReadBackAfterANewStart()
	{
		SoldierStorage.SoldierData living = new SoldierStorage.SoldierData { id = 3, name = "Quinn", xp = 2500.5f, shootingRound = 4, shootingCooldown = 0.75f, hp = 120.25f, killCount = 9, faceId = 2 };
		SoldierStorage.SoldierData dead = new SoldierStorage.SoldierData { id = 4, isDead = true, name = "Reed" };
		// Every saved field gets a value different from a new player's. The reset to new-player
		// values below proves each is read back from the save.
		SetState(5, 6, 7, true, 638000000000000123L, 1234, 1000, 7, 2, 123456789012L);
		SoldierStorage.AddLivingSoldier(living);
		SoldierStorage.AddDeadSoldier(dead);
		SaveSystem.Save();
		SaveSystem.SaveSoldiers();
		SetState(1, 1, 1, false, 0, 0, 0, 0, 0, 0);
		EngineLoop.Reset();

		SaveSystem.Load();
		SaveSystem.LoadSoldiers();

		Assert.Equal(new[] { 5, 6, 7 }, new[] { MenuProperties.nextLevel, MenuProperties.levelProgress, MenuProperties.campaignProgress });
		// Only levelStars[4] is set, so the first five stars read 0, 0, 0, 0, 3.
		Assert.Equal(new[] { 0, 0, 0, 0, 3 }, MenuProperties.levelStars.Take(5));
		Assert.Equal(new[] { false, true, false }, MenuProperties.isChapterIntroShown);
		Assert.True(MenuProperties.isTutorialAccomplished);
		Assert.Equal(2, MenuProperties.lastDifficultSelection);
		Assert.Equal(3, MenuProperties.replayCounter);
		Assert.Equal(12.5f, MenuProperties.campaignTotalTime);
		Assert.Equal(638000000000000123L, MenuProperties.lastFreeMoneyTime);
		Assert.True(PopupProperties.isMedicShown);
		Assert.False(PopupProperties.isGrenadierShown);
		Assert.Equal(new[] { 1234, 1000, 7, 2 }, new[] { CommandPoints.GetCommandPoints(), CommandPoints.GetPermanentCommandPoints(), DogTags.GetDogTags(), DogTags.GetPermanentDogTags() });
		Assert.True(DogTags.IsCollectedDogTag(30, 2));
		Assert.False(DogTags.IsCollectedDogTag(30, 1));
		// Scope is never set, so it reads back 0.
		Assert.Equal(new[] { 0, 1, 2 }, new[] { PlayerPurchasedStuff.ItemType.scope, PlayerPurchasedStuff.ItemType.magazine, PlayerPurchasedStuff.ItemType.extraSoldier }.Select(PlayerPurchasedStuff.GetItemCount));
		Assert.Equal(123456789012L, ZombieScore.GetHighScore());
		Assert.Equal(living, Assert.Single(SoldierStorage.GetLivingSoldierList()));
		Assert.Equal(dead, Assert.Single(SoldierStorage.GetDeadSoldierList()));
	}

	// Sets what the save holds to the first values (a new player's are 1, 1, 1, false, 0 ...).
	static void SetState(int nextLevel, int levelProgress, int campaignProgress, bool set, long freeMoneyTime, int cp, int permanentCP, int dogTags, int permanentDogTags, long highScore)
	{
		MenuProperties.nextLevel = nextLevel;
		MenuProperties.levelProgress = levelProgress;
		MenuProperties.campaignProgress = campaignProgress;
		// With `set`, the fields take the values that the load test expects back. Without it, they
		// take a new player's values.
		MenuProperties.levelStars[4] = set ? 3 : 0;
		MenuProperties.isChapterIntroShown[1] = set;
		MenuProperties.isTutorialAccomplished = set;
		MenuProperties.lastDifficultSelection = set ? 2 : -1;
		MenuProperties.replayCounter = set ? 3 : 0;
		MenuProperties.campaignTotalTime = set ? 12.5f : 0f;
		MenuProperties.lastFreeMoneyTime = freeMoneyTime;
		PopupProperties.isMedicShown = set;
		CommandPoints.SetCommandPoints(cp);
		CommandPoints.SetPermanentCommandPoints(permanentCP);
		DogTags.SetDogTags(dogTags);
		DogTags.SetPermanentDogTags(permanentDogTags);
		// Clearing first means only tag 2 of level 30 is collected, which the load test checks
		// against tag 1.
		DogTags.ResetIsCollectedDogTag();
		if (set)
		{
			DogTags.AddDogTagToIsCollected(30, 2);
		}
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.magazine, set ? 1 : 0);
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.extraSoldier, set ? 2 : 0);
		ZombieScore.SetHighScore(highScore);
		SoldierStorage.SetLivingSoldierList(new List<SoldierStorage.SoldierData>());
		SoldierStorage.SetDeadSoldierList(new List<SoldierStorage.SoldierData>());
	}

	static MainMenu StartMenuMain()
	{
		Open("MenuMain");
		// The first MainMenu component in the opened scene.
		return (MainMenu)UnityEngine.Object.FindObjectsOfType(typeof(MainMenu))[0];
	}

	// The scene as the host builds it, after its first frame.
	static void Open(string scene)
	{
		RegisterMenus();
		Application.LoadLevel(scene);
		EngineLoop.RunFrames(1);
	}

	static void RegisterMenus()
	{
		Program.RegisterScenes();
		// Credits gets only a Back button wired to `BackButton.OnClick`.
		EngineLoop.RegisterScene("Credits", () => Program.Button("Back", new GameObject("BackButton").AddComponent<BackButton>(), "OnClick"));
	}

	// Title, ten places and the level select logic, with the four star prefabs (a button with a number) it places,
	// and the three chapter buttons with their numbers.
	static void BuildChapterSelect()
	{
		GameObject root = new GameObject("ChapterSelect");
		new GameObject("Title").AddComponent<SpriteText>().transform.parent = root.transform;
		Transform places = new GameObject("Places").transform;
		places.parent = root.transform;
		for (int i = 0; i < 10; i++)
		{
			new GameObject("Place" + i).transform.parent = places;
		}
		LevelSelectLogic logic = new GameObject("Logic").AddComponent<LevelSelectLogic>();
		logic.transform.parent = places;
		Transform[] stars = new Transform[4];
		for (int s = 0; s < 4; s++)
		{
			UIActionBtn star = new GameObject("Star" + s).AddComponent<UIActionBtn>();
			star.scriptWithMethodToInvoke = star.gameObject.AddComponent<LevelSelectButton>();
			star.methodToInvoke = "OnClick";
			MeshRenderer number = new GameObject("Number").AddComponent<MeshRenderer>();
			number.material = (Material)Resources.Load("LevelNumbers/Number");
			number.transform.parent = star.transform;
			// Made into a prefab, so `LevelSelectLogic` instantiates copies under the places,
			// named with "(Clone)".
			stars[s] = EngineLoop.MakePrefab(star.gameObject).transform;
		}
		logic.Star0 = stars[0];
		logic.Star1 = stars[1];
		logic.Star2 = stars[2];
		logic.Star3 = stars[3];
		for (int c = 0; c < 3; c++)
		{
			ChapterSelectButton chapter = Make<ChapterSelectButton>("Chapter" + c, "Untagged", root.transform);
			chapter.chapter = c;
			// The chapter buttons are labelled "1" to "3", which `Click` finds by text.
			UIActionBtn button = Program.Button("" + (c + 1), chapter, "OnClick");
			button.transform.parent = chapter.transform;
			button.gameObject.AddComponent<ChapterSelectNumber>().gameObject.AddComponent<SpriteText>();
		}
	}

	// Clicks the OnGUI button with this label, else presses the EZ GUI button with it, and lets the screen settle.
	static void Click(string text)
	{
		if (!EngineLoop.ClickButton(text))
		{
			// Throws if no EZ GUI button has this text.
			UnityEngine.Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>().First(b => b.Text == text).Press();
		}
		EngineLoop.RunFrames(20);
	}

	static string[] Buttons()
	{
		// Labels of the OnGUI buttons drawn in the last frame, in draw order.
		return EngineLoop.Drawn.Where(e => e.Kind == "Button").Select(e => e.Text).ToArray();
	}

	static string PopupTopic()
	{
		// Throws if the free-CP popup was not made.
		return GameObject.Find("PopupnotificationFreeCP(Clone)").transform.Find("Topic").GetComponent<SpriteText>().Text;
	}

	// A tiny SNTP server on 127.0.0.1 that answers each request with the given time; NTP_SERVER points at it.
	sealed class SntpResponder : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system choose a free loopback port. The constructor then reads it back
		/// for NTP_SERVER.
		/// </summary>
		readonly UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		/// <summary>
		/// Incremented on the server thread with `Interlocked`. The test reads it after start-up.
		/// </summary>
		public int Requests;

		public SntpResponder(DateTime utc)
		{
			Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + ((IPEndPoint)socket.Client.LocalEndPoint).Port);
			// NTP counts seconds from 1900 in UTC. Sub-second ticks are dropped.
			long seconds = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / TimeSpan.TicksPerSecond;
			// A background thread, so a socket still waiting cannot keep the test process alive.
			new Thread(() =>
			{
				try
				{
					IPEndPoint client = null;
					byte[] request;
					// Closing the socket ends a waiting Receive with an empty datagram.
					while ((request = socket.Receive(ref client)).Length >= 48)
					{
						Interlocked.Increment(ref Requests);
						byte[] answer = new byte[48];
						answer[0] = 0x24;
						answer[1] = 1;
						// Copies the request's transmit timestamp into the answer's originate
						// timestamp field, as SNTP clients match them.
						Array.Copy(request, 40, answer, 24, 8);
						for (int i = 0; i < 4; i++)
						{
							// Writes the seconds big-endian into the transmit timestamp, most
							// significant byte first (shifts 24, 16, 8, 0). The byte casts keep
							// the low 32 bits. The fraction bytes stay zero.
							answer[40 + i] = (byte)(seconds >> (24 - 8 * i));
						}
						socket.Send(answer, answer.Length, client);
					}
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			// Closing ends the server loop. The receive exceptions are caught on the thread.
			socket.Close();
		}
	}
}
