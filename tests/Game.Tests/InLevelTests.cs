// The in-level buttons, the HQ pause menu and its purchases, the CP and dog tag bar.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a level through the load screen and then drives it with button presses, touches
/// and engine time, checking command points, dog tags, button states and the pause menu.
/// </summary>
public class InLevelTests : GameTest
{
	/// <summary>
	/// Set while the level scene is built, so tests can reach these components after the load
	/// screen has finished.
	/// </summary>
	PauseMenu pauseMenu;
	SoldierShoot soldierShoot;
	UIScrollList storeList;
	SpriteText[] cpDigits;
	SpriteText[] dogTagDigits;

	// A level as its scene holds it (camera, settings, features, level end, a soldier, the HUD, the map, the HQ menu and
	// what the test adds), started as the briefing starts it.
	void BuildLevel(int commandPoints, System.Action more = null)
	{
		// Command points and dog tags are set before the level loads. The 7 dog tags are what the
		// bar later shows as "7".
		StartGame();
		CommandPoints.SetCommandPoints(commandPoints);
		DogTags.AddDogTags(7);
		// The builder runs when scene index 2 loads, so everything it makes, including what `more`
		// adds after the standard scene, belongs to the level.
		EngineLoop.RegisterScene("Level1", 2, () =>
		{
			BuildScene();
			more?.Invoke();
		});
		// Loads level 2 through the load screen. One second of engine time lets the load screen
		// reach the level and run its first frames.
		LoadLevelWithLoadScreen.Level(2);
		EngineLoop.RunSeconds(1f);
	}

	void BuildScene()
	{
		Make<Camera>("Main Camera", "MainCamera").gameObject.AddComponent<CameraFollowTarget>();
		Make<LevelSettings>("Settings", "Settings");
		GameObject features = Make<Transform>("Features", "Features").gameObject;
		Make<SpriteText>("Notification", "Untagged", features.transform);
		features.AddComponent<NotificationManagerEZ>();
		soldierShoot = features.AddComponent<SoldierShoot>();
		soldierShoot.airStrikeHitPositionIndicator = Prefab(Make<ParticleEmitter>("Indicator"));
		soldierShoot.specialWeaponMeterPrefab = Prefab(Make<GUITexture>("Meter"));
		features.AddComponent<Map>();
		pauseMenu = features.AddComponent<PauseMenu>();
		features.AddComponent<Airsupport>();
		features.AddComponent<Paratroopers>().paratrooperPrefab = Prefab(Make<Transform>("Paratrooper"));
		features.AddComponent<SoldierMove>();
		features.AddComponent<SoldierSeparator>();
		// The level ends by destroying all enemy buildings.
		Make<LevelEndCheck>("LevelEnd", "LevelEnd").levelEndMode = new[] { LevelEndCheck.LevelEndModes.DestroyAllEnemyBuildings };
		// One object carries the enemy-building tag that this end mode looks for.
		Make<Transform>("Barrack", "EnemyDestructibleBuilding");
		Make<Health>("Soldier", "Soldier").gameObject.AddComponent<CharacterSoldier>();

		Transform hud = Make<Transform>("HUD");
		InGameButtons buttons = Make<InGameButtons>("ButtonActions", "Untagged", hud);
		MapMove map = Make<MapMove>("MapView", "Untagged", hud);
		map.titleText = Make<SpriteText>("Title");
		map.objectivesText = Make<SpriteText>("Objectives");
		// A button with no target, so pressing it calls nothing.
		Program.Button("HqButton", null, null);
		Program.Button("MapButton", buttons, "MapClicked");
		Program.Button("GrenadeButton", buttons, "GranadeClicked");
		Program.Button("BazookaButton", buttons, "BazookaClicked");
		Program.Button("AirStrikeButton", buttons, "AirStrikeClicked");
		Program.Button("IntelButton", buttons, "IntelPackClicked");
		CommandPointsBarInGameButtons bar = Make<CommandPointsBarInGameButtons>("CommandPointsBar", "Untagged", Make<Transform>("BarRoot"));
		// Eight command-point digits and two dog-tag digits, each with its own renderer, so
		// `Shown` can tell which digits the bar has switched off.
		cpDigits = bar.commandPointsSpriteTexts = Digits(8, bar.transform);
		dogTagDigits = bar.dogTagsSpriteTexts = Digits(2, bar.transform);

		Transform hq = Make<Transform>("HQ");
		InGameMenuMove menuMove = Make<InGameMenuMove>("HqMenu", "Untagged", hq);
		menuMove.background = Prefab(Rendered("Background"));
		Program.Button("BackButton", menuMove, "HideHQ");
		Program.Button("AbandonButton", pauseMenu, "AbandonMission");
		ListPopulatorInGame populator = Make<ListPopulatorInGame>("StoreLogic", "Untagged", hq);
		// One store row from resources serves as both list item templates.
		UIListItemContainer row = ((GameObject)Resources.Load("StoreListItem", typeof(GameObject))).GetComponent<UIListItemContainer>();
		populator.listItem = new[] { row, row };
		storeList = Make<UIScrollList>("ItemList", "Untagged", hq);
		// The store menu's list is the scroll list that `StoreItem` reads rows from.
		populator.gameObject.AddComponent<InGameMenu>().itemList = storeList;
	}

	static SpriteText[] Digits(int count, Transform bar)
	{
		return Enumerable.Range(0, count).Select(i => Make<MeshRenderer>("Digit", "Untagged", bar).gameObject.AddComponent<SpriteText>()).ToArray();
	}

	static string Shown(SpriteText[] digits)
	{
		// Only digits with an enabled renderer count. With 5000 points the eight CP digits read
		// "5000".
		return string.Concat(digits.Where(d => d.renderer.enabled).Select(d => d.Text));
	}

	static UIActionBtn Find(string name)
	{
		return GameObject.Find(name).GetComponent<UIActionBtn>();
	}

	// Item id of InGameMenu's list: two to a row, A then B.
	UIActionBtn StoreItem(int id)
	{
		// Example: id 3 is row 1, slot "B"; id 4 is row 2, slot "A".
		return storeList.GetItem(id / 2).transform.Find(id % 2 == 0 ? "A" : "B").GetComponent<UIActionBtn>();
	}

	// The map button, then the map's intel button, which opens the HQ (pause) menu.
	static void OpenHq()
	{
		Find("MapButton").Press();
		Find("IntelButton").Press();
		// Half a second lets the menu finish showing before items are pressed.
		EngineLoop.RunSeconds(0.5f);
	}

	static void CloseHq(float seconds)
	{
		Find("BackButton").Press();
		EngineLoop.RunSeconds(seconds);
	}

	[Fact]
	public void MapIntelAndHqBuyGrenadesThatEnableTheGrenadeButton()
	{
		// 5000 CP less items 3 and 2 at 1000 each (their prices in the theory below) gives the
		// 3000 checked after the purchase.
		BuildLevel(5000);
		UIActionBtn grenade = Find("GrenadeButton");
		// With no grenades yet, the grenade button starts disabled.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, grenade.controlState);
		Assert.Equal("5000", Shown(cpDigits));
		Assert.Equal("7", Shown(dogTagDigits));

		Find("MapButton").Press();
		// Two frames let the map open and pause the game, with time scale 0.
		EngineLoop.RunFrames(2);
		Assert.True(PauseGame.IsPaused());
		Assert.Equal(0f, Time.timeScale);
		Find("IntelButton").Press();
		EngineLoop.RunSeconds(0.5f);
		Assert.True(pauseMenu.IsMenuShowing());

		StoreItem(3).Press();
		StoreItem(2).Press();
		Assert.Equal(3000, CommandPoints.GetCommandPoints());
		// Right after the press, item 2's marker is still at scale 0.001. It reaches full scale
		// only when the list is built anew.
		Assert.Equal(Vector3.one * 0.001f, Purchased(2));
		CloseHq(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pauseMenu.IsMenuShowing());
		// Three seconds of play let the bought grenade reach the soldier, so the button turns
		// normal and shows "1".
		EngineLoop.RunSeconds(3f);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, grenade.controlState);
		Assert.Equal("1", grenade.Text);
		grenade.Press();
		Assert.Equal(Ammunition.AmmunitionType.Grenade, soldierShoot.activeAmmunition);
		// Four seconds more pass, and the CP bar still shows 3000: firing the grenade spends no
		// command points.
		EngineLoop.RunSeconds(4f);
		Assert.Equal("3000", Shown(cpDigits));

		// The HQ shown again lists its items anew, the intel now marked as bought.
		OpenHq();
		Assert.Equal(3, storeList.Count);
		Assert.Equal(Vector3.one, Purchased(2));
		Assert.Equal(Vector3.one * 0.001f, Purchased(3));
		AssertNoScriptErrors();
	}

	Vector3 Purchased(int id)
	{
		return StoreItem(id).transform.Find("Purchased").localScale;
	}

	// Each item of the HQ store, bought with just its price or one CP short.
	[Theory]
	[InlineData(0, 3000, true)]
	[InlineData(0, 2999, false)]
	[InlineData(1, 1500, true)]
	[InlineData(1, 1499, false)]
	[InlineData(2, 1000, true)]
	[InlineData(2, 999, false)]
	[InlineData(3, 1000, true)]
	[InlineData(3, 999, false)]
	[InlineData(4, 2000, true)]
	[InlineData(4, 1999, false)]
	[InlineData(5, 4000, true)]
	[InlineData(5, 3999, false)]
	public void HqStoreBuysOnlyWhenCommandPointsSuffice(int id, int commandPoints, bool enough)
	{
		// The starting points are either exactly the item's price, so a sale leaves 0, or one
		// short, so nothing changes.
		BuildLevel(commandPoints);
		Health soldier = GameObject.FindGameObjectWithTag("Soldier").GetComponent<Health>();
		// Hit points are lowered to 50, so a change to them shows up in `Supplies`.
		soldier.hitPoints = 50f;
		OpenHq();
		string before = Supplies(soldier);
		StoreItem(id).Press();
		// Four seconds of play let effects that follow closing the menu take place before supplies
		// are compared.
		CloseHq(4f);
		Assert.Equal(enough ? 0 : commandPoints, CommandPoints.GetCommandPoints());
		Assert.Equal(enough, Supplies(soldier) != before);
		AssertNoScriptErrors();
	}

	static string Supplies(Health soldier)
	{
		// One string of everything a store item can change. A missing paratrooper clone adds
		// nothing to the string.
		return LevelStatics.GetGrendeCount() + " " + LevelStatics.GetBazookaCount() + " " + LevelStatics.GetAirStrikeCount() + " "
			+ GameObject.FindGameObjectWithTag("Features").GetComponent<Map>().showAllEnemies + " " + soldier.hitPoints + " "
			+ GameObject.Find("Paratrooper(Clone)");
	}

	[Fact]
	public void HqStoreSellsNoParatrooperToAFullSquadNorADropWhileAPlaneIsOnItsWay()
	{
		BuildLevel(20000);
		// Two more soldiers join the one from the scene, making three.
		Make<Health>("Soldier", "Soldier").gameObject.AddComponent<CharacterSoldier>();
		Make<Health>("Soldier", "Soldier").gameObject.AddComponent<CharacterSoldier>();
		OpenHq();
		StoreItem(0).Press();
		StoreItem(4).Press();
		CloseHq(0.5f);
		OpenHq();
		StoreItem(3).Press();
		// 20000 falls to 18000: exactly 2000 spent over three presses. With prices of 3000 (item
		// 0), 2000 (item 4) and 1000 (item 3), only item 4 was sold.
		Assert.Equal(18000, CommandPoints.GetCommandPoints());
		Assert.Null(GameObject.Find("Paratrooper(Clone)"));
		// After four seconds, item 3 sells for 1000, leaving 17000.
		CloseHq(4f);
		OpenHq();
		StoreItem(3).Press();
		Assert.Equal(17000, CommandPoints.GetCommandPoints());
		AssertNoScriptErrors();
	}

	[Fact]
	public void SpecialWeaponButtonsAreEnabledOnlyWithAmmunition()
	{
		BuildLevel(0);
		// 150 grenades are shown as "99" on the button.
		LevelStatics.AddGrenades(150);
		LevelStatics.AddBazookas(1);
		EngineLoop.RunFrames(1);
		Assert.Equal("NORMAL 99", State("GrenadeButton"));
		Assert.Equal("NORMAL 1", State("BazookaButton"));
		// A weapon with no ammunition is disabled and shows an empty text.
		Assert.Equal("DISABLED ", State("AirStrikeButton"));
		LevelStatics.UseBazooka();
		EngineLoop.RunFrames(1);
		Assert.Equal("DISABLED ", State("BazookaButton"));
	}

	// A buy button pulses while it can be pressed; stopped and started again, it keeps one pulse, not two.
	[Fact]
	public void BuyButtonPulsesInOneRhythmAfterARestart()
	{
		BuildLevel(0);
		UIActionBtn buy = Program.Button("BuyButton", null, null);
		buy.gameObject.AddComponent<AnimateButton>().isBuyButton = true;
		EngineLoop.RunSeconds(0.3f);
		// Disabling for 0.3 seconds and enabling again restarts the pulse. The scale is then read
		// 0.9 seconds into the new run.
		buy.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		EngineLoop.RunSeconds(0.3f);
		buy.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		EngineLoop.RunSeconds(0.9f);
		Assert.InRange(buy.transform.localScale.x, 0.8f, 0.88f);
	}

	static string State(string button)
	{
		return Find(button).controlState + " " + Find(button).Text;
	}

	// The older HUD: GUITexture buttons in the screen corners that GameButtons checks against the touch.
	[Fact]
	public void WeaponMapAndPauseTouchesSwitchOrPauseAndAbandonLoadsDebrief()
	{
		BuildLevel(0);
		GameButtons gameButtons = Make<GameButtons>("GameButtons");
		// Each GUITexture object is made into a prefab for `GameButtons` to use.
		gameButtons.uiMap = Prefab(Make<UIButtonsState>("UiMap").gameObject.AddComponent<GUITexture>());
		gameButtons.uiPause = Prefab(Make<UIButtonsState>("UiPause").gameObject.AddComponent<GUITexture>());
		gameButtons.uiSpecialWeapon = Prefab(Make<UIButtonsStateSpecial>("UiSpecial").gameObject.AddComponent<GUITexture>());
		UIActionBtn mapBack = Program.Button("MapBackButton", GameObject.Find("ButtonActions").GetComponent<InGameButtons>(), "HideMap");
		EngineLoop.RunFrames(1);
		LevelStatics.AddGrenades(1);
		LevelStatics.AddBazookas(1);
		// Two taps on the special-weapon corner, with one grenade and one bazooka, leave the
		// bazooka active with its count of 1.
		TouchCorner(new Vector2(780f, 460f));
		TouchCorner(new Vector2(780f, 460f));
		Assert.Equal(Ammunition.AmmunitionType.Bazooka + " B(1)", soldierShoot.activeAmmunition + " " + soldierShoot.activeAmmunitionString);

		// The lower-left corner opens the map, which pauses the game and gives the map view a
		// non-zero scale.
		TouchCorner(new Vector2(20f, 20f));
		EngineLoop.RunFrames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotEqual(Vector3.zero, GameObject.Find("MapView").transform.localScale);
		mapBack.Press();
		EngineLoop.RunFrames(1);
		Assert.Equal(1f, Time.timeScale);

		TouchPauseCorner();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pauseMenu.IsMenuShowing());
		CloseHq(0.5f);
		Assert.Equal(1f, Time.timeScale);

		TouchPauseCorner();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pauseMenu.IsMenuShowing());
		// Abandoning from the pause menu restores time scale 1 and loads the debrief scene.
		Find("AbandonButton").Press();
		EngineLoop.RunFrames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Debrief", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	static void TouchPauseCorner()
	{
		TouchCorner(new Vector2(780f, 20f));
	}

	static void TouchCorner(Vector2 point)
	{
		// A touch that begins and ends, with a frame after each phase, so the buttons see a full
		// tap.
		EngineLoop.Touch(point, TouchPhase.Began);
		EngineLoop.RunFrames(1);
		EngineLoop.Touch(point, TouchPhase.Ended);
		EngineLoop.RunFrames(1);
	}

	[Fact]
	public void LevelCpTextBarAndFadesFollowTheLevel()
	{
		BuildLevel(1000);
		GUIText cpText = Make<GUIText>("CpText");
		cpText.gameObject.AddComponent<CommandPointsText>();
		BarSize bar = Make<BarSize>("Bar");
		bar.size = 0.5f;
		FadeIn fadeIn = Make<FadeIn>("FadeIn");
		fadeIn.plane = Rendered("Plane").transform;
		InGameCurtainFade curtain = Rendered("Curtain").gameObject.AddComponent<InGameCurtainFade>();
		EngineLoop.RunFrames(1);
		curtain.StartFade();
		// 250 enemy command points are added, then half a second passes. The text reads 250, and
		// the fade plane is about halfway, with alpha between 0.4 and 0.6.
		LevelStatics.AddCommandPoints(250, Vector3.zero, 5f, CommandPoints.CommandPointsType.Enemy);
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("250", cpText.text);
		Assert.Equal(3.05f, bar.transform.localScale.x, 3);
		Assert.InRange(fadeIn.plane.renderer.material.color.a, 0.4f, 0.6f);
		EngineLoop.RunSeconds(1.5f);
		// `==` with null is true for a destroyed Unity object, so this checks that the fade-in
		// removed itself.
		Assert.True(fadeIn == null);
		Assert.InRange(curtain.renderer.material.color.a, 0.85f, 0.87f);
	}
}
