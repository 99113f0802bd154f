using UnityEngine;

public static class SoldiersGlobalData
{
	public const int MAX_LEVEL_COUNT = 30;

	// Soldiers the squad has in each level (index = level number - 1)
	public static int[] soldierCountInLevel;

	public static void Start()
	{
		soldierCountInLevel = new int[] {
			3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
			4, 4, 4, 4, 4, 4, 4, 4, 4, 4,
			5, 5, 5, 5, 5, 5, 5, 5, 5, 5
		};
	}
}
