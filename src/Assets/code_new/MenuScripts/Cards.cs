using UnityEngine;

public static class Cards
{
	// One collectible card in each campaign level
	private static bool[] collected = new bool[SoldiersGlobalData.MAX_LEVEL_COUNT];

	public static bool[] GetAllCards()
	{
		return collected;
	}

	/// <summary>
	/// Card indices start at 0 and text keys at 1, so index 0 reads CARD_1.
	/// </summary>
	public static string GetCardName(int index)
	{
		return TextManager.GetText("CARD_" + (index + 1));
	}
}
