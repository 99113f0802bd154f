// Soldier and card lists, the social screen, the real-money store, store popups, the briefing and its shop.
using System.Linq;
using UnityEngine;
using Xunit;
using static EzScene;

/// <summary>
/// Each test builds its scene from EzScene's helpers, drives it by clicks or presses that run a few
/// frames each, checks what was drawn, stored or saved, and ends by asserting that no script error
/// was reported.
/// </summary>
public class BriefingAndStoreTests : GameTest
{
	[Fact]
	public void ListsShowTopSoldiersAndCardsAndBackReturns()
	{
		StartGame();
		SoldierStorage.AddLivingSoldier(Soldier(1, "Able", 6500, 3));
		// Baker goes to the dead list, yet the top-soldiers screen still lists him, with isDead
		// True and ahead of Able.
		SoldierStorage.SoldierData dead = Soldier(2, "Baker", 2500, 7);
		dead.isDead = true;
		SoldierStorage.AddDeadSoldier(dead);
		Application.LoadLevel("MenuStartMission");
		EngineLoop.RunFrames(1);

		Click("Cards");
		Assert.Contains("MenuCards", Drawn("TextArea"));
		Click("Back");
		// Back from the cards screen returns to MenuStartMission, so its Cemetary button is drawn
		// again and can be clicked.
		Click("Cemetary");
		Assert.Contains("MenuCemetary", Drawn("TextArea"));
		Click("Back");
		Assert.Equal("MenuStartMission", Application.loadedLevelName);

		// Pushed before MenuTopSoldiers is loaded directly, so that its Back leads to
		// MenuStartMission, as the assert after it checks.
		MenuProperties.pushMenu();
		Application.LoadLevel("MenuTopSoldiers");
		EngineLoop.RunFrames(2);
		// Rank follows xp: 2500 gives Private with the rank1 box and 6500 gives Corporal with
		// rank2, and the boxes come in the same order as the labels.
		Assert.Equal(new[] { "Baker: 2500 xp, Rank:Private, Kills: 7, ID: 2, isDead: True", "Able: 6500 xp, Rank:Corporal, Kills: 3, ID: 1, isDead: False" }, Drawn("Label"));
		Assert.Equal(new[] { "rank1", "rank2" }, Drawn("Box"));
		Click("Back");
		Assert.Equal("MenuStartMission", Application.loadedLevelName);
		AssertNoScriptErrors();
	}

	[Fact]
	public void SocialScreenLogsInPostsAndLogsOut()
	{
		Program.RegisterScenes();
		Application.LoadLevel("MenuSocial");
		EngineLoop.RunFrames(1);

		// A tweet before login is still recorded, with posted False, as the first entry of Posts
		// shows.
		Click("Tweet");
		Click("Login T");
		Click("LoginF");
		Assert.Equal("Twitter state: logged in Facebook state: logged in", Drawn("TextArea").Single());
		Click("Tweet");
		Click("Fabo fancy");
		// Logout signs out of Twitter only: the state line afterwards still shows Facebook logged
		// in.
		Click("Logout");
		Click("Take shot");
		Assert.Equal("Twitter state: logged out Facebook state: logged in", Drawn("TextArea").Single());
		// Three posts in order; the Facebook one is shown by its link, because the selector prints
		// the link when there is one and the message otherwise.
		Assert.Equal(new[] { "Twitter False testiviesti", "Twitter True testiviesti", "Facebook True http://www.jalvovik.example/" },
			SocialNetworking.Posts.Select(p => p.network + " " + p.posted + " " + (p.link ?? p.message)));
		Assert.Equal(new[] { "faboshot.png" }, EngineLoop.Screenshots);
		AssertNoScriptErrors();
	}

	[Fact]
	public void RealMoneyStoreListsItemsAndGrantsOnlyAPaidPurchase()
	{
		StartGame();
		new GameObject("StoreKitManager").AddComponent<IAPAgent>();
		OpenRealMoneyStore();

		Assert.Equal(6, Find<UIScrollList>("ItemListRealMoney").Count);
		// Each entry is a list item's Name text and NameDG text joined and trimmed, so an item
		// whose NameDG text is empty shows its price alone.
		Assert.Equal("$0.99, $0.99, 100k $0.99, $0.99, 250k $1.99, 7 $1.99, 500k $2.99, 15 $3.99, 1M $4.99, 24 $5.99, 5M $22.99, 50 $9.99", string.Join(", ",
			Object.FindObjectsOfType(typeof(RealMoneyMenuItemButton)).Select(b => ((Component)b).transform.parent).Select(item => (item.Find("Name").GetComponent<SpriteText>().Text + " " + item.Find("NameDG").GetComponent<SpriteText>().Text).Trim())));
		StoreItem("Command2").Press();
		Assert.Equal("Command Points", Find<SpriteText>("RealMoneyTopic").Text);
		Assert.Equal("Get 250 000 Command Points to buy specialists, upgrades and support.", Find<SpriteText>("RealMoneyDescription").Text);
		// Billing answers this first request unpaid, so no command points arrive.
		Press("BuyButton");
		Assert.Equal(0, CommandPoints.GetCommandPoints());
		// The next billing request is answered paid; the Requests log then shows both tries for
		// Command2 with item id 2.
		IABAndroidAgent.PayNextPurchase();
		Press("BuyButton");
		Assert.Equal(new[] { "Command2 2 False", "Command2 2 True" }, IABAndroidAgent.Requests.Select(r => r.productId + " " + r.itemId + " " + r.paid));
		Assert.Equal(250000, CommandPoints.GetCommandPoints());
		// The grant is also written to PlayerPrefs under PermanentCommandPoints.
		Assert.Equal(250000, PlayerPrefs.GetInt("PermanentCommandPoints", 0));
		Press("HideButton");
		Assert.Null(GameObject.Find("BuyCommandPoints(Clone)"));
		AssertNoScriptErrors();
	}

	// An item the shop cannot sell brings up the store popup: Launch scales Yes and No to zero, so only its own button closes it.
	[Theory]
	[InlineData("StoreExtraSoldier", "Not enough Command Points")]
	[InlineData("StoreBootCampTraining", "Not enough Dog Tags")]
	[InlineData("StoreGrenadier", "Specialist locked")]
	public void StorePopupShowsWhatIsMissingAndClosesWithItsButton(string item, string topic)
	{
		StartGame();
		// Four items fill two store rows.
		LoadBriefing("StoreExtraSoldier", "StoreBootCampTraining", "StoreGrenadier", "StoreMedic");
		Assert.Equal("Pick the difficulty before each mission.\nMore stars give more Command Points.", Find<SpriteText>("GetItText").Text);
		Assert.Equal("PopupDifficulty", Find<Renderer>("Image").material.mainTexture.name);
		Press(item);
		Press("BuySelectedItem");

		Assert.Equal(topic, Find<SpriteText>("Topic").Text);
		Assert.EndsWith(".", Find<SpriteText>("Body").Text);
		Press("ButtonYes");
		Press("ButtonNo");
		Assert.NotNull(GameObject.Find("PopupnotificationStore(Clone)"));
		Assert.Null(GameObject.Find("BuyCommandPoints(Clone)"));
		Press("ButtonClose");
		Assert.Null(GameObject.Find("PopupnotificationStore(Clone)"));
		// Substring(5) drops the Store prefix, e.g. StoreGrenadier gives Grenadier, to find the
		// item type, which must still be unbought.
		Assert.False(PlayerPurchasedStuff.IsItemBought(PlayerPurchasedStuff.GetItemTypeByName(item.Substring(5))));
		AssertNoScriptErrors();
	}

	[Fact]
	public void BriefingDrawsTheSquadSwitchesTabsAndStartsTheMission()
	{
		StartGame();
		// With boot camp training owned, the last plate shows rank1 too.
		PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.bootCampTraining);
		SoldierStorage.AddLivingSoldier(Soldier(4, "Able", 6500, 0));
		SoldierStorage.AddLivingSoldier(Soldier(5, "Baker", 500, 0));
		LoadBriefing("StoreMedic", "StoreGrenadier");

		Assert.Equal("1. Beach Landing", Find<SpriteText>("LabelTitle").Text);
		// Able's 6500 xp draws rank2 and Baker's 500 draws rank1, in the order they were added.
		Assert.StartsWith("Able rank2|Baker rank1|", Plates());
		Assert.EndsWith(" rank1", Plates());
		// Switching tabs moves the panel shown to the origin and moves the other one away.
		Press("ChangeToShop");
		Assert.Equal(Vector3.zero, GameObject.Find("Store").transform.position);
		Press("ShopTab2");
		Assert.Equal("Training", Find<SpriteText>("ItemTopic").Text);
		Assert.Equal(UIButton.CONTROL_STATE.ACTIVE, Find<UIActionBtn>("ShopTab2").controlState);
		Press("ChangeToBriefing");
		Assert.Equal(Vector3.zero, GameObject.Find("Briefing").transform.position);
		Assert.NotEqual(Vector3.zero, GameObject.Find("Store").transform.position);
		Press("Difficulty2");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Find<UIActionBtn>("Difficulty0").controlState);
		Assert.Equal(UIButton.CONTROL_STATE.ACTIVE, Find<UIActionBtn>("Difficulty2").controlState);
		Press("StartMission");
		// The mission loads as level index 2, and Difficulty2, the third tab, counts as three
		// stars.
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(3, LevelStatics.GetLevelStars());
		AssertNoScriptErrors();
	}

	[Fact]
	public void BriefingShopShowsThePriceBuysTheItemAndRedrawsThePromotedPlates()
	{
		StartGame();
		CommandPoints.SetCommandPoints(7000);
		DogTags.SetDogTags(3);
		LoadBriefing("StoreExtraSoldier", "StoreBootCampTraining");

		Press("StoreExtraSoldier");
		Assert.Equal("Extra Soldier", Find<SpriteText>("ItemTopic").Text);
		// Extra Soldier costs 4 000 CP: 7000 - 4000 leaves 3000, and after the purchase four
		// plates are drawn.
		Assert.Equal("4 000", Find<SpriteText>("CP").Text);
		Assert.True(Find<Renderer>("CP").enabled);
		Assert.False(Find<Renderer>("DT").enabled);
		Press("BuySelectedItem");
		Assert.Equal(3000, CommandPoints.GetCommandPoints());
		Assert.Equal(1, PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.extraSoldier));
		Assert.Equal(4, Plates().Split('|').Length);

		Press("StoreBootCampTraining");
		// Boot camp costs one dog tag, shown on the DT field: 3 - 1 leaves 2.
		Assert.Equal("1", Find<SpriteText>("DT").Text);
		Assert.True(Find<Renderer>("DT").enabled);
		Press("BuySelectedItem");
		Assert.Equal(2, DogTags.GetDogTags());
		Assert.True(PlayerPurchasedStuff.IsItemBought(PlayerPurchasedStuff.ItemType.bootCampTraining));
		// Right after the purchase all four plates are transparent; 1.2 seconds later each one
		// shows rank1.
		Assert.Equal(4, Plates().Split('|').Count(plate => plate.EndsWith(" transparent")));
		EngineLoop.RunSeconds(1.2f);
		Assert.Equal(4, Plates().Split('|').Count(plate => plate.EndsWith(" rank1")));
		AssertNoScriptErrors();
	}

	// Billing answers unpaid and nothing is granted; only a paid answer grants exactly the item picked, and a restore gives back what is owned for good.
	[Theory]
	[InlineData("Dogtags4", "0 50 ", "0 0 ")]
	[InlineData("CPx2", "0 0 cp2", "0 0 cp2")]
	[InlineData("XPx2", "0 0 xp2", "0 0 xp2")]
	[InlineData("Unlock", "0 0 unlockSpecialists", "0 0 unlockSpecialists")]
	public void OnlyAPaidPurchaseGrantsTheItem(string item, string granted, string restored)
	{
		StartGame();
		OpenRealMoneyStore();
		StoreItem(item).Press();
		Press("BuyButton");
		// Owned() gives command points, dog tags, then the bought item types; the unpaid try
		// leaves 0 0 and no item.
		Assert.Equal("0 0 ", Owned());
		IABAndroidAgent.PayNextPurchase();
		Press("BuyButton");
		Assert.Equal(granted, Owned());
		// Loading the save again keeps the grant, so the grant was saved.
		SaveSystem.Load();
		Assert.Equal(granted, Owned());
		// Once PlayerPrefs are wiped, only the restore brings items back; by the data, Dogtags4's
		// 50 dog tags are not brought back while the other items are.
		PlayerPrefs.DeleteAll();
		SaveSystem.Load();
		Press("RestoreButton");
		Assert.Equal(restored, Owned());
		AssertNoScriptErrors();
	}

	[Fact]
	public void WithoutNetworkTheStoreAlertsAndAsksBillingNothing()
	{
		StartGame();
		// With no network, an alert shows when the store opens and another one when buying, and
		// billing gets no request.
		EngineLoop.InternetReachability = NetworkReachability.NotReachable;
		OpenRealMoneyStore();
		Assert.Equal("No connection: Connect to the internet and try again.", Alert());
		StoreItem("Command1").Press();
		Press("BuyButton");
		Assert.Equal("Purchase error: Purchases are not allowed on this device.", Alert());
		Assert.Empty(IABAndroidAgent.Requests);
		AssertNoScriptErrors();
	}

	// Specialists open with level progress or the unlock purchase, trainings in their order; CP or dog tags must cover the price.
	[Theory]
	[InlineData("StoreMedic", 6, false, 5000, true)]
	[InlineData("StoreMedic", 5, false, 5000, false)]
	[InlineData("StoreMedic", 5, true, 5000, true)]
	[InlineData("StoreMedic", 6, false, 4999, false)]
	[InlineData("StoreBootCampTraining", 1, false, 1, true)]
	[InlineData("StoreInfantryTraining", 1, false, 2, false)]
	public void BriefingShopSellsOnlyUnlockedAffordableItems(string item, int progress, bool unlockBought, int money, bool sold)
	{
		StartGame();
		// Medic is sold at levelProgress 6 or with unlockSpecialists bought; progress 5 alone
		// keeps it locked.
		MenuProperties.levelProgress = progress;
		PlayerPurchasedStuff.SetItemCount(PlayerPurchasedStuff.ItemType.unlockSpecialists, unlockBought ? 1 : 0);
		CommandPoints.SetCommandPoints(money);
		// Both currencies get the same amount, so one data row works for either; IsCPItem picks
		// the one the check reads. In every sold row the amount equals the price, e.g. Medic at
		// 5000 CP, so a sale leaves 0.
		DogTags.SetDogTags(money);
		// StoreMachineGunner fills the second half of the row, since rows take items in pairs.
		LoadBriefing(item, "StoreMachineGunner");
		Press(item);
		Press("BuySelectedItem");

		PlayerPurchasedStuff.ItemType type = PlayerPurchasedStuff.GetItemTypeByName(item.Substring(5));
		Assert.Equal(sold, PlayerPurchasedStuff.IsItemBought(type));
		Assert.Equal(sold ? 0 : money, PlayerPurchasedStuff.IsCPItem(type) ? CommandPoints.GetCommandPoints() : DogTags.GetDogTags());
		// An item that is not sold brings up the store popup instead.
		Assert.Equal(!sold, GameObject.Find("PopupnotificationStore(Clone)") != null);
		AssertNoScriptErrors();
	}

	internal static void LoadBriefing(params string[] storeItems)
	{
		// The builder runs when Briefing is loaded, with the items given here; three frames are
		// run after the load.
		EngineLoop.RegisterScene("Briefing", () => BuildBriefing(storeItems));
		Application.LoadLevel("Briefing");
		EngineLoop.RunFrames(3);
	}

	// The Briefing scene as BriefingManager, BriefingMenu, the tabs and BriefingBuyStuff find it; store items two to a row.
	static void BuildBriefing(string[] storeItems)
	{
		BriefingManager manager = new GameObject("BriefingScene").AddComponent<BriefingManager>();
		Transform root = manager.transform;
		BriefingMenu menu = Node("BriefingInit", root).AddComponent<BriefingMenu>();
		menu.gameObject.AddComponent<LevelSoldiersBriefing>();
		// Every soldier kind uses the same prefab.
		menu.levelStartSoldier = menu.deltaForce = menu.machineGunner = menu.medic = menu.airborne = menu.grenadier = SoldierPrefab();
		menu.rank = RankPrefab();
		menu.promoteRankParticle = EngineLoop.MakePrefab(new GameObject("Promotion")).transform;
		Node("Background", root);
		Node("Soldiers", root);
		Transform briefing = Node("Briefing", root).transform;
		Transform list = Node("ListItemsPos", briefing).transform;
		Text("CollectableDG", list);
		Shown(Node("ImageMap", list));
		Text("LabelBriefing", Node("DescriptionPos", briefing).transform);
		Transform difficulties = Node("Tabs", Node("Difficulty", briefing).transform).transform;
		Transform topBar = Node("TopBar", root).transform;
		topBar.gameObject.AddComponent<TopBarUpdate>();
		Text("LabelTitle", Node("TitlePos", topBar).transform);
		Button("StartMission", root, menu);
		Button("ChangeToShop", root, menu);
		Button("ChangeToBriefing", root, manager);

		Transform store = Node("Store", root).transform;
		store.gameObject.AddComponent<BriefingStore>();
		BriefingBuyStuff shop = Node("BuyStuff", store).AddComponent<BriefingBuyStuff>();
		// The shop keeps the objects it updates: buy button, topic, description and the CP and DT
		// price holders, each holding a SpriteText named CP or DT.
		shop.BuyButtonGO = Button("BuySelectedItem", store, shop).gameObject;
		shop.ItemTopicGO = Text("ItemTopic", store).gameObject;
		shop.ItemDescriptionGO = Text("ItemDescription", store).gameObject;
		shop.ItemPriceGO = Node("CPPrice", store);
		shop.DTPriceGO = Node("DTPrice", store);
		Shown(Text("CP", shop.ItemPriceGO.transform).gameObject);
		Shown(Text("DT", shop.DTPriceGO.transform).gameObject);
		shop.TrainingTabLight = Shown(Node("TrainingTabLight", store));
		shop.SoldiersTabLight = Shown(Node("SoldiersTabLight", store));
		Transform shopTabs = Node("Row", Node("ShopTabs", store).transform).transform;
		// Three difficulty tabs and three shop tabs, each tab's id set to its index; Button gets
		// no script for these.
		for (int i = 0; i < 3; i++)
		{
			Button("Difficulty" + i, difficulties, null).gameObject.AddComponent<BriefingDifficultyTab>().id = i;
			Button("ShopTab" + i, shopTabs, null).gameObject.AddComponent<BriefingShopTab>().id = i;
		}
		// Rows take items in pairs and storeItems[i + 1] is read for each row, so the count must
		// be even. Each half gets the item's material and is renamed after the item, so Press can
		// find it by name.
		for (int i = 0; i < storeItems.Length; i += 2)
		{
			Transform row = ((GameObject)Object.Instantiate(Resources.Load("StoreListItem"))).transform;
			row.parent = store;
			row.Find("A").renderer.material = (Material)Resources.Load(storeItems[i]);
			row.Find("B").renderer.material = (Material)Resources.Load(storeItems[i + 1]);
			row.Find("A").name = storeItems[i];
			row.Find("B").name = storeItems[i + 1];
		}
	}

	// The store as the briefing's top bar brings it up.
	static void OpenRealMoneyStore()
	{
		// A top bar made only for this call; its LoadRealMoneyMenu button is pressed, then two
		// frames are run.
		Button("LoadRealMoneyMenu", null, new GameObject("TopBar").AddComponent<TopBarUpdate>()).Press();
		EngineLoop.RunFrames(2);
	}

	// A store list item by the material it shows, e.g. "Command2" for StoreCommand2.
	static UIButton StoreItem(string name)
	{
		// The name is matched as a prefix with a space after it, so Command1 cannot match a longer
		// name such as Command10; First throws if no button matches.
		return Object.FindObjectsOfType(typeof(UIActionBtn)).Cast<UIActionBtn>().First(b => b.renderer != null && b.renderer.material.name.StartsWith("Store" + name + " "));
	}

	static string Owned()
	{
		// For example, 0 0 cp2: no command points, no dog tags, and only the cp2 item bought.
		return CommandPoints.GetCommandPoints() + " " + DogTags.GetDogTags() + " " + string.Join(",", System.Enum.GetValues(typeof(PlayerPurchasedStuff.ItemType)).Cast<PlayerPurchasedStuff.ItemType>().Where(PlayerPurchasedStuff.IsItemBought));
	}

	static string Alert()
	{
		return EtceteraAndroid.CurrentAlert.title + ": " + EtceteraAndroid.CurrentAlert.message;
	}
}

// Scene building shared by the briefing, store and debrief tests: EZ GUI objects as the scripts find them by name.
static class EzScene
{
	/// <summary>
	/// Fields that are not set keep their defaults, so the soldier is alive.
	/// </summary>
	internal static SoldierStorage.SoldierData Soldier(int id, string name, float xp, int kills)
	{
		SoldierStorage.SoldierData soldier = new SoldierStorage.SoldierData();
		soldier.id = id;
		soldier.name = name;
		soldier.xp = xp;
		soldier.killCount = kills;
		return soldier;
	}

	// Clicks an OnGUI button of the last pass and runs the frames that answer it (and load a scene it asks for).
	internal static void Click(string text)
	{
		// The button text is the assert's message, so a failure names the button that was missing.
		Assert.True(EngineLoop.ClickButton(text), text);
		EngineLoop.RunFrames(3);
	}

	internal static string[] Drawn(string kind)
	{
		// The texts of that kind from the last drawing pass, in the order they were drawn.
		return EngineLoop.Drawn.Where(e => e.Kind == kind).Select(e => e.Text).ToArray();
	}

	// Presses an EZ GUI button of the scene and runs the frames that follow.
	internal static void Press(string button)
	{
		Find<UIButton>(button).Press();
		EngineLoop.RunFrames(3);
	}

	internal static T Find<T>(string name) where T : Component
	{
		// Looked up by object name; GetComponent returns the first component of type T found on
		// that object.
		return GameObject.Find(name).GetComponent<T>();
	}

	internal static GameObject Node(string name, Transform parent)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = parent;
		return node;
	}

	// A mesh renderer with a material named after the object.
	internal static GameObject Shown(GameObject node)
	{
		// The material is loaded from Resources under the object's name.
		node.AddComponent<MeshRenderer>().material = (Material)Resources.Load(node.name);
		return node;
	}

	internal static SpriteText Text(string name, Transform parent)
	{
		return Node(name, parent).AddComponent<SpriteText>();
	}

	// An EZ GUI button named after the method it invokes on the script.
	internal static UIActionBtn Button(string method, Transform parent, MonoBehaviour script)
	{
		UIActionBtn button = Program.Button(method, script, method);
		button.transform.parent = parent;
		return button;
	}

	internal static Transform SoldierPrefab()
	{
		GameObject soldier = new GameObject("Soldier");
		soldier.AddComponent<Animation>();
		// A child named Cylinder002 carries the renderer.
		Shown(Node("Cylinder002", soldier.transform));
		return EngineLoop.MakePrefab(soldier).transform;
	}

	internal static Transform RankPrefab()
	{
		GameObject rank = Shown(new GameObject("Rank"));
		// The Name text under the plate is what Plates reads.
		Text("Name", rank.transform);
		return EngineLoop.MakePrefab(rank).transform;
	}

	// The rank plates drawn over the soldiers: each one's name and rank texture.
	internal static string Plates()
	{
		// Only SpriteTexts whose parent is a Rank(Clone) are counted; each one gives its text and
		// its parent's texture name, e.g. Able rank2, joined by bars.
		return string.Join("|", Object.FindObjectsOfType(typeof(SpriteText)).Cast<SpriteText>().Where(t => t.transform.parent != null && t.transform.parent.name == "Rank(Clone)")
			.Select(t => t.Text + " " + t.transform.parent.renderer.material.mainTexture.name));
	}
}
