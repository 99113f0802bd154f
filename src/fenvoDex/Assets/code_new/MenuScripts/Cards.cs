using UnityEngine;

public static class Cards
{
	// One collectible card in each campaign level
	public const int CARD_COUNT = SoldiersGlobalData.MAX_LEVEL_COUNT;

	private static bool[] collected = new bool[CARD_COUNT];

	public static bool[] GetAllCards()
	{
		return collected;
	}

	public static void CollectCard(int index)
	{
		collected[index] = true;
	}

	public static void ResetCards()
	{
		collected = new bool[CARD_COUNT];
	}

	public static string GetCardName(int index)
	{
		return TextManager.GetText("CARD_" + (index + 1));
	}
}
