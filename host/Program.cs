// The start: a console program that plays Unity's part for the game's scripts. It builds the menu scenes that the
// scripts load by name, runs frames, prints what is on screen and clicks the button whose label the user types.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Program
{
	static readonly HashSet<string> builtScenes = new HashSet<string>();

	static void Main(string[] args)
	{
		EngineLoop.Reset();
		RegisterScenes();
		// MenuMain is the build's first scene: its start sets the game up (texts, save, prices) before a named scene opens.
		Application.LoadLevel("MenuMain");
		if (args.Length > 0)
		{
			EngineLoop.RunFrames(1);
			Application.LoadLevel(args[0]);
		}

		string shown = "";
		while (true)
		{
			string screen = Settle();
			foreach (string url in EngineLoop.OpenedUrls)
			{
				Console.WriteLine("Opened the web page " + url);
			}
			EngineLoop.OpenedUrls.Clear();
			if (screen != shown)
			{
				Console.Write(screen);
				shown = screen;
			}
			if (EngineLoop.QuitRequested)
			{
				Console.WriteLine("The game quit.");
				return;
			}
			Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null || line.Trim() == "quit")
			{
				return;
			}
			Act(line.Trim());
		}
	}

	// What the scenes that the scripts load by name hold (the menus drawn with OnGUI); the tests start from them too.
	public static void RegisterScenes()
	{
		Register("MenuMain", BuildMenuMain);
		Register("MenuUpgrades", () => Texts(Menu<MenuUpgrades>(), "MoneyAmount", "DogTagsAmount"));
		Register("MenuAngryChickenBriefing", () => Texts(Menu<MenuAngryChickenBriefing>(), "Text_title", "Text_body"));
		Register("MenuAngryChickensDebrief", () => Menu<MenuAngryChickensDebrief>());
		Register("LevelSelect", () => Menu<LevelSelectMenu>());
		Register("MenuSingleMissions", () => Menu<MenuSingleMission>());
		Register("MenuReset", () => Menu<MenuReset>());
		Register("MenuCards", () => Menu<MenuCards>());
		Register("MenuTopSoldiers", () => Menu<MenuTopSoldiers>());
		Register("MenuSocial", () => Menu<MenuSocial>());
		Register("MenuStartMission", () => Menu<MenuStartMission>());
		Register("MenuCemetary", () => Menu<MenuTemplate>());
	}

	static void Register(string scene, Action build)
	{
		builtScenes.Add(scene);
		EngineLoop.RegisterScene(scene, build);
	}

	static T Menu<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// An EZ GUI button that calls the given method of the script when pressed.
	public static UIActionBtn Button(string text, MonoBehaviour script, string method)
	{
		UIActionBtn button = new GameObject(text).AddComponent<UIActionBtn>();
		button.Text = text;
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	static void BuildMenuMain()
	{
		GameObject loader = new GameObject("LevelLoader");
		loader.tag = "LevelLoader";
		loader.AddComponent<LevelLoad>();

		MainMenu menu = Menu<MainMenu>();
		menu.useOnGUI = true;
		menu.CampaignButton = Button("Play Campaign", menu, "LoadCampaign").transform;
		menu.MissionsButton = Button("Missions", menu, "LoadMissions").transform;
		Button("Extras", menu, "LoadExtras");
		Button("Tutorial", menu, "LoadTutorial");
		Button("Remove Ads", menu, "RemoveAds");
		Button("Achievements", menu, "CrystalButton");
		Button("Twitter", menu, "TwitterLink");
		Button("Facebook", menu, "FacebookLink");
		Button("EULA", menu, "EULALink");

		GameObject exitDialog = new GameObject("ExitDialog");
		Button("Quit game", menu, "AndroidQuit").transform.parent = exitDialog.transform;
		menu.ExitDialog = EngineLoop.MakePrefab(exitDialog);
	}

	// The GUIText objects that the menu finds by name, as its children.
	static void Texts(Component menu, params string[] names)
	{
		foreach (string name in names)
		{
			GameObject text = new GameObject(name);
			text.AddComponent<GUIText>();
			text.transform.parent = menu.transform;
		}
	}

	// Runs frames until the screen stays the same (scene slides and loads take a few frames).
	static string Settle()
	{
		string screen = null;
		for (int i = 0; i < 20; i++)
		{
			EngineLoop.RunFrames(15);
			string now = Describe();
			if (now == screen)
			{
				break;
			}
			screen = now;
		}
		return screen;
	}

	static string Describe()
	{
		StringBuilder text = new StringBuilder();
		// A level loaded by build number that the host does not register has no name: it is shown by its number.
		string scene = Application.loadedLevelName == "" ? "level " + Application.loadedLevel : Application.loadedLevelName;
		text.AppendLine();
		text.AppendLine("== " + scene + (builtScenes.Contains(scene) ? " ==" : " == (a scene this host does not build: empty)"));
		string buttons = "";
		foreach (GuiElement element in EngineLoop.Drawn)
		{
			if (element.Kind == "Button")
			{
				buttons += " [" + element.Text + "]";
			}
			else if (!string.IsNullOrEmpty(element.Text))
			{
				text.AppendLine("  " + element.Text);
			}
		}
		if (buttons != "")
		{
			text.AppendLine(" " + buttons);
		}
		foreach (GUIText guiText in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
		{
			if (!string.IsNullOrEmpty(guiText.text))
			{
				text.AppendLine("  " + guiText.text);
			}
		}
		foreach (SpriteText spriteText in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)))
		{
			if (!string.IsNullOrEmpty(spriteText.Text))
			{
				text.AppendLine("  " + spriteText.Text);
			}
		}
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
		{
			if (Shown(button) && !string.IsNullOrEmpty(button.Text))
			{
				text.AppendLine("  <" + button.Text + ">" + (button.controlState == UIButton.CONTROL_STATE.DISABLED ? " (disabled)" : ""));
			}
		}
		EtceteraAndroid.Alert alert = EtceteraAndroid.CurrentAlert;
		if (alert != null)
		{
			text.AppendLine("  Alert: " + alert.title + ": " + alert.message + " {" + string.Join("} {", alert.buttons) + "}");
		}
		return text.ToString();
	}

	// A hidden button or one scaled to zero (no area on screen) is neither seen nor touched.
	static bool Shown(UIButton button)
	{
		return !button.hidden && button.transform.lossyScale != Vector3.zero;
	}

	static void Act(string line)
	{
		if (line == "back")
		{
			EngineLoop.PressKey(KeyCode.Escape);
			return;
		}
		if (EtceteraAndroidManager.AnswerAlert(line))
		{
			return;
		}
		if (EngineLoop.ClickButton(line))
		{
			return;
		}
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
		{
			if (Shown(button) && button.Text == line)
			{
				button.Press();
				return;
			}
		}
		Console.WriteLine("No button \"" + line + "\" on this screen.");
	}
}
