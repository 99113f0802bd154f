/*
 * Static menu and progress state shared across scenes, most of which SaveSystem reads and writes.
 * A stack of scene names gives back navigation: pushMenu records a scene and popMenu loads the
 * most recent one, either at once or, with an offset, through the sliding LevelLoad on the object
 * tagged "LevelLoader".
 */
using UnityEngine;
using System.Collections.Generic;

public static class MenuProperties
{
	public const int CHAPTER_COUNT = 3;

	public static int nextLevel = 1;
	public static int levelProgress = 1;
	public static int campaignProgress = 1;
	public static int selectedChapter = 0;
	public static int briefingState = 0;
	public static int lastDifficultSelection = -1;
	public static int replayCounter = 0;

	/// <summary>
	/// One entry per level; SaveSystem.Load replaces the array with one of the same length.
	/// </summary>
	public static int[] levelStars = new int[SoldiersGlobalData.MAX_LEVEL_COUNT];
	public static bool[] isChapterIntroShown = new bool[CHAPTER_COUNT];

	public static bool isSingleMission = false;
	public static bool lastBriefingSingleMission = false;
	public static bool nextMissionIsZombie = false;
	public static bool isTutorialAccomplished = false;
	public static bool didLastMissionFail = false;
	public static bool mainMenuLoaded = false;
	public static bool levelSelector = false;
	public static bool showBuyCP = false;
	public static bool freeMoneyOnlineShown = false;

	public static long lastFreeMoneyTime = 0;
	public static float lastAdShowTime = 0f;
	public static float campaignTotalTime = 0f;
	public static float singleMissionTotalTime = 0f;

	public static Stack<string> menuStack = new Stack<string>();

	private const string defaultMenu = "MenuMain";

	public static void pushMenu()
	{
		// Pushes the current scene's name, so a later popMenu comes back here.
		menuStack.Push(Application.loadedLevelName);
	}

	public static void pushMenu(string menuName)
	{
		menuStack.Push(menuName);
	}

	public static void popMenu()
	{
		Application.LoadLevel(PopMenuName());
	}

	public static void popMenu(float offset)
	{
		// The LevelLoader object must be in the scene; the scene loads only after its slide ends.
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load(PopMenuName(), offset);
	}

	private static string PopMenuName()
	{
		// An empty stack falls back to MenuMain, so popping never runs on an empty stack.
		if (menuStack.Count == 0)
		{
			return defaultMenu;
		}
		return menuStack.Pop();
	}

	public static void clearStack()
	{
		menuStack.Clear();
	}

	public static int GetLevelStars(int levelIndex)
	{
		// levelIndex must lie in 0..MAX_LEVEL_COUNT-1.
		return levelStars[levelIndex];
	}

	public static void SetLevelStars(int levelIndex, int stars)
	{
		levelStars[levelIndex] = stars;
	}

	public static void ResetIsChapterIntroShown()
	{
		for (int i = 0; i < isChapterIntroShown.Length; i++)
		{
			isChapterIntroShown[i] = false;
		}
	}
}
