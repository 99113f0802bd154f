/*
 * Stores the player's progress in PlayerPrefs and reads it back into MenuProperties,
 * PopupProperties, command points, dog tags, item counts and the zombie high score. Arrays are
 * kept as comma-joined invariant-culture strings, with flags as 0 or 1, and longs as strings. Load
 * falls back to defaults for any missing key, which Reset uses: it deletes the progress keys,
 * reloads, puts back what must survive and saves. Soldiers are kept apart under two keys, each
 * with one line per soldier, and have their own load, save and reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public static class SaveSystem
{
	private const string nextLevelKey = "NextLevel";
	private const string levelProgressKey = "LevelProgress";
	private const string campaignProgressKey = "CampaignProgress";
	private const string levelStarsKey = "LevelStars";
	private const string chapterIntroShownKey = "ChapterIntroShown";
	private const string tutorialAccomplishedKey = "TutorialAccomplished";
	private const string lastDifficultSelectionKey = "LastDifficultSelection";
	private const string replayCounterKey = "ReplayCounter";
	private const string campaignTotalTimeKey = "CampaignTotalTime";
	private const string singleMissionTotalTimeKey = "SingleMissionTotalTime";
	private const string lastFreeMoneyTimeKey = "LastFreeMoneyTime";
	private const string popupsShownKey = "PopupsShown";
	private const string commandPointsKey = "CommandPoints";
	private const string permanentCommandPointsKey = "PermanentCommandPoints";
	private const string dogTagsKey = "DogTags";
	private const string permanentDogTagsKey = "PermanentDogTags";
	private const string collectedDogTagsKey = "CollectedDogTags";
	private const string itemsKey = "Items";
	private const string zombieHighScoreKey = "ZombieHighScore";
	private const string livingSoldiersKey = "LivingSoldiers";
	private const string deadSoldiersKey = "DeadSoldiers";

	/// <summary>
	/// The keys that Reset deletes; the soldier keys are not among them, so only ResetSoldiers
	/// clears the soldiers.
	/// </summary>
	private static readonly string[] progressKeys = {
		nextLevelKey, levelProgressKey, campaignProgressKey, levelStarsKey, chapterIntroShownKey, tutorialAccomplishedKey,
		lastDifficultSelectionKey, replayCounterKey, campaignTotalTimeKey, singleMissionTotalTimeKey, lastFreeMoneyTimeKey,
		popupsShownKey, commandPointsKey, permanentCommandPointsKey, dogTagsKey, permanentDogTagsKey, collectedDogTagsKey,
		itemsKey, zombieHighScoreKey
	};

	// Bought with real money: a reset of the progress keeps them, as it keeps the permanent CP and dog tags
	private static readonly PlayerPurchasedStuff.ItemType[] realMoneyItems = {
		PlayerPurchasedStuff.ItemType.cp2, PlayerPurchasedStuff.ItemType.xp2, PlayerPurchasedStuff.ItemType.unlockSpecialists
	};

	public static void Load()
	{
		// Defaults for a missing key: level 1 for the level values, -1 for the difficulty choice,
		// 0 or false elsewhere.
		MenuProperties.nextLevel = PlayerPrefs.GetInt(nextLevelKey, 1);
		MenuProperties.levelProgress = PlayerPrefs.GetInt(levelProgressKey, 1);
		MenuProperties.campaignProgress = PlayerPrefs.GetInt(campaignProgressKey, 1);
		// ReadInts always returns the requested length, so these arrays keep their size even when
		// the saved list is shorter or missing.
		MenuProperties.levelStars = ReadInts(levelStarsKey, SoldiersGlobalData.MAX_LEVEL_COUNT);
		MenuProperties.isChapterIntroShown = ReadBools(chapterIntroShownKey, MenuProperties.CHAPTER_COUNT);
		MenuProperties.isTutorialAccomplished = PlayerPrefs.GetInt(tutorialAccomplishedKey, 0) == 1;
		MenuProperties.lastDifficultSelection = PlayerPrefs.GetInt(lastDifficultSelectionKey, -1);
		MenuProperties.replayCounter = PlayerPrefs.GetInt(replayCounterKey, 0);
		MenuProperties.campaignTotalTime = PlayerPrefs.GetFloat(campaignTotalTimeKey, 0f);
		MenuProperties.singleMissionTotalTime = PlayerPrefs.GetFloat(singleMissionTotalTimeKey, 0f);
		// A long is read from a string, since PlayerPrefs stores only int, float and string
		// values.
		MenuProperties.lastFreeMoneyTime = long.Parse(PlayerPrefs.GetString(lastFreeMoneyTimeKey, "0"), CultureInfo.InvariantCulture);

		// Six flags, in the same order as the array that Save writes.
		bool[] popupsShown = ReadBools(popupsShownKey, 6);
		PopupProperties.isDifficultyShown = popupsShown[0];
		PopupProperties.isAirborneShown = popupsShown[1];
		PopupProperties.isDeltaForceShown = popupsShown[2];
		PopupProperties.isGrenadierShown = popupsShown[3];
		PopupProperties.isMedicShown = popupsShown[4];
		PopupProperties.isMachinegunnerShown = popupsShown[5];

		CommandPoints.SetCommandPoints(PlayerPrefs.GetInt(commandPointsKey, 0));
		CommandPoints.SetPermanentCommandPoints(PlayerPrefs.GetInt(permanentCommandPointsKey, 0));

		DogTags.SetDogTags(PlayerPrefs.GetInt(dogTagsKey, 0));
		DogTags.SetPermanentDogTags(PlayerPrefs.GetInt(permanentDogTagsKey, 0));
		// The grid's shape comes from the current DogTags array and is flattened row by row: with
		// 5 tags per level, level 2 tag 3 sits at 13.
		bool[,] collectedDogTags = DogTags.GetAllIsCollectedDogTag();
		int levels = collectedDogTags.GetLength(0);
		int tagsInLevel = collectedDogTags.GetLength(1);
		bool[] savedDogTags = ReadBools(collectedDogTagsKey, levels * tagsInLevel);
		bool[,] loadedDogTags = new bool[levels, tagsInLevel];
		for (int i = 0; i < levels; i++)
		{
			for (int j = 0; j < tagsInLevel; j++)
			{
				loadedDogTags[i, j] = savedDogTags[i * tagsInLevel + j];
			}
		}
		DogTags.SetAllIsCollectedDogTag(loadedDogTags);

		// All counts are zeroed first, so items missing from the saved string end up at 0.
		foreach (PlayerPurchasedStuff.ItemType item in Enum.GetValues(typeof(PlayerPurchasedStuff.ItemType)))
		{
			PlayerPurchasedStuff.SetItemCount(item, 0);
		}
		string items = PlayerPrefs.GetString(itemsKey, string.Empty);
		if (items.Length > 0)
		{
			// Entries look like "medic=1,cp2=1", with enum member names; a name that is no
			// ItemType makes Enum.Parse throw.
			foreach (string entry in items.Split(','))
			{
				string[] parts = entry.Split('=');
				PlayerPurchasedStuff.SetItemCount((PlayerPurchasedStuff.ItemType)Enum.Parse(typeof(PlayerPurchasedStuff.ItemType), parts[0]), int.Parse(parts[1], CultureInfo.InvariantCulture));
			}
		}

		ZombieScore.SetHighScore(long.Parse(PlayerPrefs.GetString(zombieHighScoreKey, "0"), CultureInfo.InvariantCulture));
	}

	public static void Save()
	{
		// Writes the same keys in the same formats that Load reads.
		PlayerPrefs.SetInt(nextLevelKey, MenuProperties.nextLevel);
		PlayerPrefs.SetInt(levelProgressKey, MenuProperties.levelProgress);
		PlayerPrefs.SetInt(campaignProgressKey, MenuProperties.campaignProgress);
		WriteInts(levelStarsKey, MenuProperties.levelStars);
		WriteBools(chapterIntroShownKey, MenuProperties.isChapterIntroShown);
		PlayerPrefs.SetInt(tutorialAccomplishedKey, MenuProperties.isTutorialAccomplished ? 1 : 0);
		PlayerPrefs.SetInt(lastDifficultSelectionKey, MenuProperties.lastDifficultSelection);
		PlayerPrefs.SetInt(replayCounterKey, MenuProperties.replayCounter);
		PlayerPrefs.SetFloat(campaignTotalTimeKey, MenuProperties.campaignTotalTime);
		PlayerPrefs.SetFloat(singleMissionTotalTimeKey, MenuProperties.singleMissionTotalTime);
		PlayerPrefs.SetString(lastFreeMoneyTimeKey, MenuProperties.lastFreeMoneyTime.ToString(CultureInfo.InvariantCulture));

		WriteBools(popupsShownKey, new bool[] {
			PopupProperties.isDifficultyShown,
			PopupProperties.isAirborneShown,
			PopupProperties.isDeltaForceShown,
			PopupProperties.isGrenadierShown,
			PopupProperties.isMedicShown,
			PopupProperties.isMachinegunnerShown
		});

		PlayerPrefs.SetInt(commandPointsKey, CommandPoints.GetCommandPoints());
		PlayerPrefs.SetInt(permanentCommandPointsKey, CommandPoints.GetPermanentCommandPoints());

		PlayerPrefs.SetInt(dogTagsKey, DogTags.GetDogTags());
		PlayerPrefs.SetInt(permanentDogTagsKey, DogTags.GetPermanentDogTags());
		bool[,] collectedDogTags = DogTags.GetAllIsCollectedDogTag();
		int levels = collectedDogTags.GetLength(0);
		int tagsInLevel = collectedDogTags.GetLength(1);
		bool[] savedDogTags = new bool[levels * tagsInLevel];
		for (int i = 0; i < levels; i++)
		{
			for (int j = 0; j < tagsInLevel; j++)
			{
				savedDogTags[i * tagsInLevel + j] = collectedDogTags[i, j];
			}
		}
		WriteBools(collectedDogTagsKey, savedDogTags);

		List<string> items = new List<string>();
		foreach (PlayerPurchasedStuff.ItemType item in Enum.GetValues(typeof(PlayerPurchasedStuff.ItemType)))
		{
			// Only items held are written; zero counts drop out, and Load's zeroing restores them.
			if (PlayerPurchasedStuff.GetItemCount(item) > 0)
			{
				// Concatenating the enum value writes its member name, which Load parses back.
				items.Add(item + "=" + PlayerPurchasedStuff.GetItemCount(item).ToString(CultureInfo.InvariantCulture));
			}
		}
		PlayerPrefs.SetString(itemsKey, string.Join(",", items.ToArray()));

		PlayerPrefs.SetString(zombieHighScoreKey, ZombieScore.GetHighScore().ToString(CultureInfo.InvariantCulture));

		// Writes the stored values to disk.
		PlayerPrefs.Save();
	}

	public static void LoadSoldiers()
	{
		SoldierStorage.SetLivingSoldierList(ReadSoldiers(livingSoldiersKey));
		SoldierStorage.SetDeadSoldierList(ReadSoldiers(deadSoldiersKey));
		// No active soldiers after loading; a briefing fills them again through UpdateSoldierData.
		SoldierStorage.EmptyActiveSoldiers();
	}

	public static void SaveSoldiers()
	{
		WriteSoldiers(livingSoldiersKey, SoldierStorage.GetLivingSoldierList());
		WriteSoldiers(deadSoldiersKey, SoldierStorage.GetDeadSoldierList());
		PlayerPrefs.Save();
	}

	// Back to a new player's progress; what was bought with real money stays, as does the time of the last free CP
	public static void Reset()
	{
		// Read before the keys are deleted, since the Load below would set these values to zero.
		int permanentCommandPoints = CommandPoints.GetPermanentCommandPoints();
		int permanentDogTags = DogTags.GetPermanentDogTags();
		int[] realMoneyItemCounts = new int[realMoneyItems.Length];
		for (int i = 0; i < realMoneyItems.Length; i++)
		{
			realMoneyItemCounts[i] = PlayerPurchasedStuff.GetItemCount(realMoneyItems[i]);
		}
		long lastFreeMoneyTime = MenuProperties.lastFreeMoneyTime;

		for (int i = 0; i < progressKeys.Length; i++)
		{
			PlayerPrefs.DeleteKey(progressKeys[i]);
		}
		// With the progress keys gone, Load sets every value to its default and every item count
		// to 0.
		Load();

		// The permanent amount is restored before the reset call so that call works from the kept
		// value.
		CommandPoints.SetPermanentCommandPoints(permanentCommandPoints);
		CommandPoints.ResetCommandPointsToPermanentLevel();
		DogTags.SetPermanentDogTags(permanentDogTags);
		DogTags.ResetDogTagsToPermanentLevel();
		for (int i = 0; i < realMoneyItems.Length; i++)
		{
			PlayerPurchasedStuff.SetItemCount(realMoneyItems[i], realMoneyItemCounts[i]);
		}
		// Trainings are back to zero, so the default training values apply.
		GameSettings.SetTrainingValues(GameSettings.trainingDefaultValues);
		// Load set this to 0; the time of the last free CP is put back.
		MenuProperties.lastFreeMoneyTime = lastFreeMoneyTime;

		// Saves at once, so the stored values match the reset state.
		Save();
	}

	public static void ResetSoldiers()
	{
		// Clears the living and dead soldiers, which Reset does not touch.
		SoldierStorage.SetLivingSoldierList(new List<SoldierStorage.SoldierData>());
		SoldierStorage.SetDeadSoldierList(new List<SoldierStorage.SoldierData>());
		SoldierStorage.EmptyActiveSoldiers();
		SaveSoldiers();
	}

	private static int[] ReadInts(string key, int length)
	{
		int[] values = new int[length];
		string saved = PlayerPrefs.GetString(key, string.Empty);
		if (saved.Length > 0)
		{
			string[] parts = saved.Split(',');
			// Extra saved entries are ignored and missing ones stay 0: "2,3" read with length 4
			// gives [2, 3, 0, 0].
			for (int i = 0; i < parts.Length && i < length; i++)
			{
				values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
			}
		}
		return values;
	}

	private static void WriteInts(string key, int[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
		}
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}

	private static bool[] ReadBools(string key, int length)
	{
		int[] values = ReadInts(key, length);
		bool[] flags = new bool[length];
		for (int i = 0; i < length; i++)
		{
			// Only a stored 1 counts as true; any other number reads as false.
			flags[i] = values[i] == 1;
		}
		return flags;
	}

	private static void WriteBools(string key, bool[] flags)
	{
		int[] values = new int[flags.Length];
		for (int i = 0; i < flags.Length; i++)
		{
			values[i] = flags[i] ? 1 : 0;
		}
		WriteInts(key, values);
	}

	// One soldier a line: id|isDead|name|xp|shootingRound|shootingCooldown|hp|killCount|faceId
	private static List<SoldierStorage.SoldierData> ReadSoldiers(string key)
	{
		List<SoldierStorage.SoldierData> soldiers = new List<SoldierStorage.SoldierData>(256);
		string saved = PlayerPrefs.GetString(key, string.Empty);
		if (saved.Length == 0)
		{
			return soldiers;
		}
		// Each line needs all nine fields in the order that WriteSoldiers writes them.
		foreach (string line in saved.Split('\n'))
		{
			string[] fields = line.Split('|');
			SoldierStorage.SoldierData soldier = new SoldierStorage.SoldierData();
			soldier.id = int.Parse(fields[0], CultureInfo.InvariantCulture);
			soldier.isDead = fields[1] == "1";
			soldier.name = fields[2];
			// Floats are written with the "R" round-trip format, so parsing gets back the same
			// value.
			soldier.xp = float.Parse(fields[3], CultureInfo.InvariantCulture);
			soldier.shootingRound = int.Parse(fields[4], CultureInfo.InvariantCulture);
			soldier.shootingCooldown = float.Parse(fields[5], CultureInfo.InvariantCulture);
			soldier.hp = float.Parse(fields[6], CultureInfo.InvariantCulture);
			soldier.killCount = int.Parse(fields[7], CultureInfo.InvariantCulture);
			soldier.faceId = int.Parse(fields[8], CultureInfo.InvariantCulture);
			soldiers.Add(soldier);
		}
		return soldiers;
	}

	/// <summary>
	/// A name is written as it stands, so it must contain no '|' and no line break or the fields
	/// would shift.
	/// </summary>
	private static void WriteSoldiers(string key, List<SoldierStorage.SoldierData> soldiers)
	{
		string[] lines = new string[soldiers.Count];
		for (int i = 0; i < soldiers.Count; i++)
		{
			SoldierStorage.SoldierData soldier = soldiers[i];
			lines[i] = string.Join("|", new string[] {
				soldier.id.ToString(CultureInfo.InvariantCulture),
				soldier.isDead ? "1" : "0",
				soldier.name,
				soldier.xp.ToString("R", CultureInfo.InvariantCulture),
				soldier.shootingRound.ToString(CultureInfo.InvariantCulture),
				soldier.shootingCooldown.ToString("R", CultureInfo.InvariantCulture),
				soldier.hp.ToString("R", CultureInfo.InvariantCulture),
				soldier.killCount.ToString(CultureInfo.InvariantCulture),
				soldier.faceId.ToString(CultureInfo.InvariantCulture)
			});
		}
		// An empty list is stored as an empty string, which ReadSoldiers turns back into an empty
		// list.
		PlayerPrefs.SetString(key, string.Join("\n", lines));
	}
}
