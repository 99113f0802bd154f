/*
 * Holds the player's spendable command points and a separate permanent amount as static counters,
 * together with the enum of everything that awards points. Checking IsEnough before
 * ReduceCommandPoints is left to the caller, and nothing clamps the balance.
 * ResetCommandPointsToPermanentLevel replaces the balance with the permanent amount.
 */
using UnityEngine;

public static class CommandPoints
{
	public enum CommandPointsType
	{
		Civilian,
		Soldier,
		CivilianBuilding,
		Animal,
		Hostage,
		EnemyRookie,
		Enemy,
		SpecialEnemy,
		EnemyGeneral,
		EnemySuicide,
		EnemySniper,
		EnemyJuggernaut,
		EnemyLightVehicle,
		EnemyHeavyVehicle,
		EnemyBarrack,
		EnemyTower,
		EnemyBunker,
		EnemyRadioTower,
		EnemyMissiles,
		Intelligence,
		SmallDogTags,
		LevelEnd,
		Card,
		WMD,
		Snowman,
		DropIntelligence,
		BootCamp,
		DifficultyBonusEasy,
		DifficultyBonusMedium,
		DifficultyBonusHard
	}

	private static int commandPoints;
	// CP bought with real money, kept apart so that a reset of the progress keeps them.
	private static int permanentCommandPoints;

	public static void AddCommandPoints(int amount)
	{
		commandPoints += amount;
	}

	public static void ReduceCommandPoints(int amount)
	{
		commandPoints -= amount;
	}

	/// <summary>
	/// Equal counts as enough: 50 points cover a price of 50.
	/// </summary>
	public static bool IsEnough(int amount)
	{
		return commandPoints >= amount;
	}

	public static int GetCommandPoints()
	{
		return commandPoints;
	}

	public static void SetCommandPoints(int amount)
	{
		commandPoints = amount;
	}

	public static void AddPermanentCommandPoints(int amount)
	{
		// Raises only the permanent amount; the spendable balance must be raised separately with
		// AddCommandPoints.
		permanentCommandPoints += amount;
	}

	public static int GetPermanentCommandPoints()
	{
		return permanentCommandPoints;
	}

	public static void SetPermanentCommandPoints(int amount)
	{
		permanentCommandPoints = amount;
	}

	public static void ResetCommandPointsToPermanentLevel()
	{
		// A balance of 300 with 100 permanent becomes 100.
		commandPoints = permanentCommandPoints;
	}
}
