/*
 * Runs the main menu scene. On its first load in a session it starts the game's shared systems. It
 * grants a daily command point bonus, checked against network time, and enables or disables the
 * campaign and missions buttons depending on whether the tutorial is done. Its public methods are
 * button handlers that push the menu stack and load other scenes. An OnGUI fallback offers the
 * same routes as text buttons when useOnGUI is set. Banner ads are shown in Start and hidden in
 * OnDestroy under the same check.
 */
using UnityEngine;
using System.Collections;
using System;
using MFToolkit.Net.Ntp;

public class MainMenu : MonoBehaviour {
	
	private const string twitterURL = "https://twitter.com/#!/examplestudio";
	private const string facebookURL = "http://www.facebook.com/examplegame";
	
	public Transform CampaignButton;
	public Transform MissionsButton;
	
	/// <summary>
	/// Scene names, or action keys, for the OnGUI fallback. They are added in Start and drawn in
	/// pairs, two buttons to a row.
	/// </summary>
	System.Collections.ArrayList menuItems = new System.Collections.ArrayList();
	private int heightFactor;
	
	public bool useOnGUI;
	public bool useOnGUIQuit;

	public GameObject ExitDialog;
	
	void Awake() {
		Application.targetFrameRate = 60;
	}
	
	// Use this for initialization
	void Start () {

		MenuProperties.levelSelector = false;
		// mainMenuLoaded is static menu state, so language, saves, pools and the analytics session
		// start only once however often this scene reloads.
		if(!MenuProperties.mainMenuLoaded)
		{
			TextManager.LoadLanguage(LanguageDetect.getLanguageFileFromAutoDetect());
			SaveSystem.Load();
			SaveSystem.LoadSoldiers();
			UseCommandPoints.Start();
			UseDogTags.Start();
			LevelStatics.gameMode = GameSettings.GameMode.Mission;
			PlayerPurchasedStuff.Start();
			SoldiersGlobalData.Start();
			NamePool.init();
			RankPool.init();
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
			MenuProperties.mainMenuLoaded = true;
		}
		CrystalBindings.ActivateCrystalUI();

		//Free money stuff at the start.
		System.DateTime lastSave = new System.DateTime(MenuProperties.lastFreeMoneyTime);
		System.DateTime now = System.DateTime.Now;
		long lastSaveSeconds = lastSave.Ticks / TimeSpan.TicksPerSecond;
		long nowSeconds = now.Ticks / TimeSpan.TicksPerSecond;
		long oneDayInSeconds = 86400;
		// The bonus is due only when more than 86400 seconds have passed since the stored tick
		// value.
		if(lastSaveSeconds + oneDayInSeconds < nowSeconds)
		{
			bool isOnline = true;
			//Get network time.
			now = NtpClient.GetNetworkTime();
			// A DateTime with zero ticks from the network time call counts as offline. No points
			// are granted and the stored time stays unchanged, so the check runs again on the next
			// load.
			if(now == new System.DateTime(0))
			{
				isOnline = false;
				now = System.DateTime.Now;
			}
			
			if(isOnline)
			{
				//Add money.
				CommandPoints.AddCommandPoints(25000);
				
				//Save updated time.
				MenuProperties.lastFreeMoneyTime = now.Ticks;
				
				//Save to file.
				SaveSystem.Save();

				PopupNotificationStoreManager.Launch(PopupNotificationStoreManager.PopupType.FreeCP);
			}
			else
			{
				//Show popup telling player they need to be online to get this.
				if(!MenuProperties.freeMoneyOnlineShown)
				{
					MenuProperties.freeMoneyOnlineShown = true;
					PopupNotificationStoreManager.Launch(PopupNotificationStoreManager.PopupType.FreeCPNoInternet);
				}
			}
		}

		menuItems.Add("Zombie");
		menuItems.Add("Campaign");
		menuItems.Add("SingleMissions");
		menuItems.Add("LevelSelect");
		menuItems.Add("ChapterSelect");
		menuItems.Add("Reset");

		// The campaign and missions buttons stay disabled until the tutorial is finished.
		// LoadCampaign also sends players to the tutorial until then.
		if(MenuProperties.isTutorialAccomplished == false)
		{
			CampaignButton.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			MissionsButton.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}

		MenuProperties.nextMissionIsZombie = false;
		if(IABAndroidAgent.ShouldWeShowAds())
		{
			EtceteraAndroid.ShowBannerAds();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each Escape press creates one more exit dialog at z -10.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Instantiate(ExitDialog, new Vector3(0, 0, -10), Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Ends the analytics session and shuts down in-app billing before the app quits.
	/// </summary>
	public void AndroidQuit()
	{
		FlurryAndroid.onEndSession();
		IABAndroidAgent.DeInitIABIfNeeded();
		Application.Quit();
	}

	void OnGUI()
	{
		if(useOnGUI)
		{
			heightFactor = 0;
			for(int i = 0; i < menuItems.Count; i++)
			{
				// The row counter rises on even indexes, so items 0 and 1 share row 1 and items 2
				// and 3 share row 2. Even items sit centred at one sixth of the width and odd
				// items at one half.
				if(i % 2 == 0)
					heightFactor = heightFactor + 1;
				
				if(GUI.Button( 
					new Rect( 
						Screen.width / (i % 2 == 0 ? 6 : 2) - 0.125f * Screen.width,
						Screen.height * (0.115f) * heightFactor,
						0.25f * Screen.width, 
						0.1f * Screen.height),
					(string) menuItems[i]
					)
				)
				{
					MenuProperties.pushMenu();
					if((string) menuItems[i] == "ChapterSelect")
					{
						MenuProperties.levelSelector = true;
						Application.LoadLevel((string) menuItems[i]);	
					}
					else if((string) menuItems[i] == "Campaign")
					{
						Application.LoadLevel("Briefing");
					}
					else if ((string) menuItems[i] == "LevelSelect")
					{
						Application.LoadLevel("LevelSelect");
					}
					else if ((string) menuItems[i] == "Zombie")
					{
						LoadZombie();
					}
					else
					{
						Application.LoadLevel("Menu" + (string) menuItems[i]);	
					}
				}	
			}
		}
	}
	
	public void LoadCampaign()
	{
		MenuProperties.pushMenu();
		if(!MenuProperties.isTutorialAccomplished)
		{
			LoadTutorial();
			return;
		}
		
		// The chapter 1 intro plays only before level 1 and only once, because its flag is set
		// before loading.
		if(MenuProperties.nextLevel == 1 && !MenuProperties.isChapterIntroShown[0])
		{
			MenuProperties.isChapterIntroShown[0] = true;
			Application.LoadLevel("chapter1_intro");
		} 
		else
		{
			GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("Briefing", 0.0f);
		}
	}

	public void RemoveAds()
	{
		if (IABAndroidAgent.ArePuchasesAllowed())
		{
			IABAndroidAgent.StartNoADsPurchase();
		}
		else
		{
			EtceteraAndroid.showAlert(TextManager.GetText("NO_NETWORK_TITLE"), TextManager.GetText("NO_NETWORK_DESCRIPTION"), TextManager.GetText("NO_NETWORK_BUTTON"));
		}
	}

	public void LoadZombie()
	{
		LoadLevelWithLoadScreen.Level(49);
		MenuProperties.nextMissionIsZombie = true;
	}

	public void LoadMissions()
	{
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("ChapterSelect", 0.0f);
	}

	public void LoadExtras()
	{		
		MenuProperties.pushMenu();
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("MenuExtras", 0.0f);
	}

	public void LoadTutorial()
	{
		LevelStatics.ResetLevelStatics();
		MenuProperties.pushMenu();
		LoadLevelWithLoadScreen.Level(32);
	}
	
	public void TwitterLink()
	{
		// The overlay is deactivated before any external page or the achievements view opens, and
		// again when this object is destroyed.
		CrystalBindings.DeactiveCrystalUI();
		Application.OpenURL(twitterURL);
	}
	
	public void FacebookLink()
	{
		
		CrystalBindings.DeactiveCrystalUI();
		Application.OpenURL(facebookURL);
	}

	public void EULALink()
	{
		MenuProperties.pushMenu();
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("EULA", 0.0f);
	}

	public void CrystalButton()
	{
		CrystalBindings.DeactiveCrystalUI();
		AchievementAgent.ShowAchievements();
	}

	public void OnDestroy()
	{
		CrystalBindings.DeactiveCrystalUI();
		if(IABAndroidAgent.ShouldWeShowAds())
		{
			EtceteraAndroid.HideBannerAds();
		}
	}
}
