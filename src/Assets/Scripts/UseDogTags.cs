/*
 * Keeps the dog-tag price of each training by name; Start fills the table and must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UseDogTags
{
	private static Dictionary<string, int> prices;

	public static void Start()
	{
		prices = new Dictionary<string, int>();

		prices.Add("BootCampTraining", 1);
		prices.Add("InfantryTraining", 2);
		prices.Add("MarineTraining", 4);
		prices.Add("AirborneTraining", 6);
		prices.Add("RangerTraining", 8);
		prices.Add("SpecOpsTraining", 10);
		prices.Add("DeltaForceTraining", 15);
	}

	public static int GetPrice(string itemName)
	{
		// An unknown item name throws KeyNotFoundException.
		return prices[itemName];
	}

	public static bool EnougDT(string itemName)
	{
		return DogTags.IsEnough(GetPrice(itemName));
	}

	public static void BuyItem(string itemName)
	{
		// Deducts without checking the balance; EnougDT is the check.
		DogTags.ReduceDogTags(GetPrice(itemName));
	}
}
