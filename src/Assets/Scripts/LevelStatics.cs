/*
 * Holds per-level state as statics: command points earned by type, the squad's ranks at level
 * start, the stocks of grenades, bazookas and air strikes, the stars and the play flags.
 * ResetLevelStatics clears most of this when a level is loaded. levelStars is not touched there
 * and keeps its last value until SetLevelStars.
 */
using UnityEngine;
using System;

public static class LevelStatics
{
	public static GameSettings.GameMode gameMode = GameSettings.GameMode.Mission;

	public static bool isLevelGameOn = false;
	public static bool isLevelStarted = false;
	public static bool isMissionPlayedSuccessfully = false;

	private static int levelStars = 0;
	/// <summary>
	/// One slot per CommandPointsType value, indexed by the enum's int value.
	/// </summary>
	private static int[] commandPointsByType = new int[Enum.GetValues(typeof(CommandPoints.CommandPointsType)).Length];
	private static SoldierStorage.SoldierRanks[] soldierRanksInLevelStart = new SoldierStorage.SoldierRanks[0];

	private static int grenadeCount = 0;
	private static int bazookaCount = 0;
	private static int airStrikeCount = 0;

	public static void ResetLevelStatics()
	{
		// Marks the level as in play but not yet started.
		isLevelGameOn = true;
		isLevelStarted = false;
		isMissionPlayedSuccessfully = false;

		commandPointsByType = new int[commandPointsByType.Length];

		grenadeCount = 0;
		bazookaCount = 0;
		airStrikeCount = 0;

		// Ranks are taken from the active soldiers' XP at this moment; with no active soldiers the
		// array is empty.
		SoldierStorage.SoldierData[] soldiers = SoldierStorage.activeSoldiers;
		if (soldiers == null)
		{
			soldiers = new SoldierStorage.SoldierData[0];
		}
		soldierRanksInLevelStart = new SoldierStorage.SoldierRanks[soldiers.Length];
		for (int i = 0; i < soldiers.Length; i++)
		{
			soldierRanksInLevelStart[i] = SoldierStorage.GetRank(soldiers[i].xp);
		}

		ZombieScore.ResetScore();
	}

	// The amount comes already doubled by GameSettings.GetCommandPointsValue when the CP doubler is bought.
	public static void AddCommandPoints(int amount, Vector3 position, float yIncrement, CommandPoints.CommandPointsType type)
	{
		// Each gain is counted twice: in this level's tally for its type and in the global
		// CommandPoints total.
		commandPointsByType[(int)type] += amount;
		CommandPoints.AddCommandPoints(amount);
	}

	public static int GetCommandPoints()
	{
		int sum = 0;
		for (int i = 0; i < commandPointsByType.Length; i++)
		{
			sum += commandPointsByType[i];
		}
		return sum;
	}

	// All CP gathered in the level except the level end bonus, which the debrief shows apart.
	public static int GetAllSummedCP()
	{
		// With 300 earned in the level, 100 of them of type LevelEnd, this returns 200.
		return GetCommandPoints() - commandPointsByType[(int)CommandPoints.CommandPointsType.LevelEnd];
	}

	public static int GetLevelStars()
	{
		return levelStars;
	}

	public static void SetLevelStars(int stars)
	{
		levelStars = stars;
	}

	public static SoldierStorage.SoldierRanks[] GetSoldierRanksInLevelStart()
	{
		return soldierRanksInLevelStart;
	}

	public static bool IsGrenades()
	{
		return grenadeCount > 0;
	}

	public static bool IsBazookas()
	{
		return bazookaCount > 0;
	}

	public static bool IsAirStrikes()
	{
		return airStrikeCount > 0;
	}

	public static bool IsMultipleSpecialWeapons()
	{
		// Counts kinds that have stock, not items: 3 grenades and 1 air strike make 2 kinds and
		// return true, while 5 grenades alone return false.
		int kinds = 0;
		if (IsGrenades())
			kinds++;
		if (IsBazookas())
			kinds++;
		if (IsAirStrikes())
			kinds++;
		return kinds > 1;
	}

	public static int GetGrendeCount()
	{
		return grenadeCount;
	}

	public static int GetBazookaCount()
	{
		return bazookaCount;
	}

	public static int GetAirStrikeCount()
	{
		return airStrikeCount;
	}

	/// <summary>
	/// The amount is added as given, so a negative amount lowers the stock.
	/// </summary>
	public static void AddGrenades(int amount)
	{
		grenadeCount += amount;
	}

	public static void AddBazookas(int amount)
	{
		bazookaCount += amount;
	}

	public static void AddAirStrikes(int amount)
	{
		airStrikeCount += amount;
	}

	public static bool UseGrenade()
	{
		// At zero stock the call returns false and leaves the count as it is.
		if (grenadeCount <= 0)
			return false;
		grenadeCount--;
		return true;
	}

	public static bool UseBazooka()
	{
		if (bazookaCount <= 0)
			return false;
		bazookaCount--;
		return true;
	}

	public static bool UseAirStrike()
	{
		if (airStrikeCount <= 0)
			return false;
		airStrikeCount--;
		return true;
	}
}
