/*
 * Keeps the command-point price of each item by name and buys items by checking and then deducting
 * the balance through CommandPoints. Start must run before any other call, since prices stays null
 * until then.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UseCommandPoints
{
	private static Dictionary<string, int> prices;

	public static void Start()
	{
		// Dictionary.Add throws on a repeated name, so each name appears once here; calling Start
		// again rebuilds the table.
		prices = new Dictionary<string, int>();

		// In the level, from the pause menu
		prices.Add("Paratrooper", 3000);
		prices.Add("Medipack", 1500);
		prices.Add("Intelpack", 1000);
		prices.Add("Grenade", 1000);
		prices.Add("Bazooka", 2000);
		prices.Add("AirStrike", 4000);

		// Specialists for the next mission
		prices.Add("MachineGunner", 6000);
		prices.Add("Medic", 5000);
		prices.Add("Grenadier", 7000);
		prices.Add("DeltaForce", 10000);
		prices.Add("DeltaForceSpecialist", 10000);
		prices.Add("AirborneSpecialist", 9000);
		prices.Add("ExtraSoldier", 4000);

		// Upgrades
		prices.Add("Magazine", 25000);
		prices.Add("Scope", 30000);
		prices.Add("HeavyBarrel", 35000);
		prices.Add("LightArmor", 25000);
		prices.Add("HeavyArmor", 50000);
	}

	public static int getPrice(string itemName)
	{
		// An unknown item name throws KeyNotFoundException.
		return prices[itemName];
	}

	public static bool enougCP(string itemName)
	{
		return CommandPoints.IsEnough(getPrice(itemName));
	}

	/// <summary>
	/// isInGame is not read. When the balance is short, nothing is deducted and false comes back.
	/// </summary>
	public static bool buyItem(string itemName, bool isInGame)
	{
		if (!enougCP(itemName))
		{
			return false;
		}
		CommandPoints.ReduceCommandPoints(getPrice(itemName));
		return true;
	}
}
