/*
 * Tracks how many of each purchasable item the player holds, as counts indexed by ItemType, and
 * decides what the store may offer. Trainings form a chain in which each needs the one before it,
 * and the number bought in a row sets the training values and the recruit rank. Every other item,
 * upgrades and point doublers included, falls in the specialist class and costs command points.
 * Specialists unlock by level progress or by the unlock purchase, and the spendable items can be
 * refunded as CP or cleared.
 */
using UnityEngine;
using System;
using System.Collections;

public static class PlayerPurchasedStuff
{
	public enum ItemType
	{
		empty,
		machineGunner,
		deltaForce,
		medic,
		extraSoldier,
		airborne,
		grenadier,
		magazine,
		scope,
		heavyBarrel,
		lightArmor,
		heavyArmor,
		bootCampTraining,
		infantryTraining,
		marineTraining,
		rangerTraining,
		specOpsTraining,
		airborneTraining,
		deltaForceTraining,
		cp2,
		xp2,
		unlockSpecialists
	}

	public enum ItemClass
	{
		specialist,
		trainingPackage
	}

	// Specialists that can go with the squad into one mission at the same time
	private const int MAX_SPECIALIST_COUNT = 1;

	public static ArrayList itemTypes;

	/// <summary>
	/// One count per enum value, indexed by (int)ItemType; SaveSystem sets these counts when it
	/// loads.
	/// </summary>
	private static int[] itemCounts = new int[Enum.GetValues(typeof(ItemType)).Length];

	/// <summary>
	/// The order matters: specialistUnlockLevels below is matched to this array by index.
	/// </summary>
	private static readonly ItemType[] specialists = {
		ItemType.machineGunner, ItemType.medic, ItemType.grenadier, ItemType.deltaForce, ItemType.airborne
	};
	// Level progress from which each specialist above can be bought without the unlock purchase
	private static readonly int[] specialistUnlockLevels = { 3, 6, 11, 16, 21 };

	// Bought for the next mission only: refunded when the briefing is left, used up by the mission
	private static readonly ItemType[] spendables = {
		ItemType.machineGunner, ItemType.deltaForce, ItemType.medic, ItemType.extraSoldier, ItemType.airborne, ItemType.grenadier
	};

	// Each training needs the one before it; each raises the rank new recruits start with by one
	private static readonly ItemType[] trainings = {
		ItemType.bootCampTraining, ItemType.infantryTraining, ItemType.marineTraining, ItemType.airborneTraining,
		ItemType.rangerTraining, ItemType.specOpsTraining, ItemType.deltaForceTraining
	};

	/// <summary>
	/// Indexed by (int)ItemType, so the entries must follow the enum's order; these names are what
	/// the currency lookups and GetItemTypeByName use.
	/// </summary>
	private static readonly string[] itemNames = {
		"Empty",
		"MachineGunner",
		"DeltaForceSpecialist",
		"Medic",
		"ExtraSoldier",
		"AirborneSpecialist",
		"Grenadier",
		"Magazine",
		"Scope",
		"HeavyBarrel",
		"LightArmor",
		"HeavyArmor",
		"BootCampTraining",
		"InfantryTraining",
		"MarineTraining",
		"RangerTraining",
		"SpecOpsTraining",
		"AirborneTraining",
		"DeltaForceTraining",
		"CPx2",
		"XPx2",
		"Unlock"
	};

	public static void Start()
	{
		// The store list: spendables, then upgrades, then the trainings in chain order; empty,
		// cp2, xp2 and unlockSpecialists are left out.
		itemTypes = new ArrayList();
		itemTypes.Add(ItemType.machineGunner);
		itemTypes.Add(ItemType.deltaForce);
		itemTypes.Add(ItemType.medic);
		itemTypes.Add(ItemType.extraSoldier);
		itemTypes.Add(ItemType.airborne);
		itemTypes.Add(ItemType.grenadier);
		itemTypes.Add(ItemType.magazine);
		itemTypes.Add(ItemType.scope);
		itemTypes.Add(ItemType.heavyBarrel);
		itemTypes.Add(ItemType.lightArmor);
		itemTypes.Add(ItemType.heavyArmor);
		for (int i = 0; i < trainings.Length; i++)
		{
			itemTypes.Add(trainings[i]);
		}

		// Applies the training values matching the counts held at this point.
		SetTrainingValues();
	}

	// A bought item is saved at once with the currency paid for it (the upgrades menu saves nothing itself).
	public static void AddItem(ItemType item)
	{
		itemCounts[(int)item]++;
		if (GetItemClass(item) == ItemClass.trainingPackage)
		{
			// A new training changes the training level, so the values and soldier promotions are
			// worked out again before saving.
			SetTrainingValues();
			SoldierStorage.SetPromotionsIfNeeded();
		}
		SaveSystem.Save();
	}

	public static int GetItemCount(ItemType item)
	{
		return itemCounts[(int)item];
	}

	public static void SetItemCount(ItemType item, int count)
	{
		itemCounts[(int)item] = count;
	}

	public static string GetItemName(ItemType item)
	{
		return itemNames[(int)item];
	}

	public static ItemType GetItemTypeByName(string name)
	{
		// An exact, case-sensitive match; an unknown name gives ItemType.empty.
		for (int i = 0; i < itemNames.Length; i++)
		{
			if (itemNames[i] == name)
			{
				return (ItemType)i;
			}
		}
		return ItemType.empty;
	}

	public static ItemClass GetItemClass(ItemType item)
	{
		// Only the seven trainings are training packages; everything else, cp2 and xp2 included,
		// returns specialist.
		if (Array.IndexOf(trainings, item) >= 0)
		{
			return ItemClass.trainingPackage;
		}
		return ItemClass.specialist;
	}

	// Specialists and upgrades cost command points, trainings cost dog tags
	public static bool IsCPItem(ItemType item)
	{
		return GetItemClass(item) == ItemClass.specialist;
	}

	public static bool EnoughCurrency(ItemType item)
	{
		if (IsCPItem(item))
		{
			return UseCommandPoints.enougCP(GetItemName(item));
		}
		return UseDogTags.EnougDT(GetItemName(item));
	}

	/// <summary>
	/// Only charges the currency; item counts change through AddItem.
	/// </summary>
	public static void BuyWithCurrency(ItemType item)
	{
		if (IsCPItem(item))
		{
			UseCommandPoints.buyItem(GetItemName(item), false);
		}
		else
		{
			UseDogTags.BuyItem(GetItemName(item));
		}
	}

	public static bool IsItemBought(ItemType item)
	{
		return itemCounts[(int)item] > 0;
	}

	public static bool IsSpecialistBought(ItemType item)
	{
		return IsItemBought(item);
	}

	public static bool IsUpgradeBought(ItemType item)
	{
		return IsItemBought(item);
	}

	public static bool IsPointsFactorBought(ItemType item)
	{
		return IsItemBought(item);
	}

	public static bool IsCPx2Bought()
	{
		return IsItemBought(ItemType.cp2);
	}

	public static bool IsXPx2Bought()
	{
		return IsItemBought(ItemType.xp2);
	}

	public static bool IsUnlockSpecialistsBought()
	{
		return IsItemBought(ItemType.unlockSpecialists);
	}

	public static bool IsSpecialistsFull()
	{
		// Adds up the counts of all five specialists; with a maximum of 1, holding any single
		// specialist fills the slot.
		int count = 0;
		for (int i = 0; i < specialists.Length; i++)
		{
			count += GetItemCount(specialists[i]);
		}
		return count >= MAX_SPECIALIST_COUNT;
	}

	private static bool IsUnlocked(ItemType item)
	{
		// A specialist unlocks with the unlock purchase or at its level progress, e.g. medic,
		// second in the list, at 6.
		int specialistIndex = Array.IndexOf(specialists, item);
		if (specialistIndex >= 0)
		{
			return IsUnlockSpecialistsBought() || MenuProperties.levelProgress >= specialistUnlockLevels[specialistIndex];
		}
		int trainingIndex = Array.IndexOf(trainings, item);
		// The first training needs nothing, since index 0 falls through to true; each later one
		// needs the training before it bought.
		if (trainingIndex > 0)
		{
			return IsItemBought(trainings[trainingIndex - 1]);
		}
		return true;
	}

	public static bool isUnlocked(string itemName)
	{
		return IsUnlocked(GetItemTypeByName(itemName));
	}

	public static bool isSpecialistAvailable(ItemType item)
	{
		// Anything locked or already held is unavailable, so each item is held at most once
		// through this path.
		if (!IsUnlocked(item) || IsItemBought(item))
		{
			return false;
		}
		// Non-specialists such as extraSoldier pass here; a specialist also needs the specialist
		// slot free.
		return Array.IndexOf(specialists, item) < 0 || !IsSpecialistsFull();
	}

	public static bool isUpgradeAvailable(ItemType item)
	{
		return IsUnlocked(item) && !IsItemBought(item);
	}

	public static bool isAvailable(ItemType item)
	{
		// Spendables go through the specialist rule, every other item through the once-only
		// upgrade rule.
		if (Array.IndexOf(spendables, item) >= 0)
		{
			return isSpecialistAvailable(item);
		}
		return isUpgradeAvailable(item);
	}

	private static int GetTrainingLevel()
	{
		int level = 0;
		// Counts trainings bought in a row from the start of the chain and stops at the first gap:
		// boot camp and infantry give 2, and infantry alone gives 0.
		while (level < trainings.Length && IsItemBought(trainings[level]))
		{
			level++;
		}
		return level;
	}

	public static SoldierStorage.SoldierRanks GetRecruitLevel()
	{
		// Training level n becomes the rank whose value is n.
		return (SoldierStorage.SoldierRanks)GetTrainingLevel();
	}

	private static void SetTrainingValues()
	{
		GameSettings.TrainingUpgradeValues[] values = {
			GameSettings.trainingDefaultValues,
			GameSettings.trainingBootCampValues,
			GameSettings.trainingInfantryValues,
			GameSettings.trainingMarineValues,
			GameSettings.trainingAirborneValues,
			GameSettings.trainingRangerValues,
			GameSettings.trainingSpecOpsValues,
			GameSettings.trainingDeltaForceValues
		};
		// values has one more entry than trainings, so level 0 picks the defaults and level 7 the
		// last training's values.
		GameSettings.SetTrainingValues(values[GetTrainingLevel()]);
	}

	public static void RefundSpendablesPurchases()
	{
		for (int i = 0; i < spendables.Length; i++)
		{
			int count = GetItemCount(spendables[i]);
			if (count > 0)
			{
				// Refunds the price times the count, e.g. two extra soldiers at price p give back
				// 2p.
				CommandPoints.AddCommandPoints(UseCommandPoints.getPrice(GetItemName(spendables[i])) * count);
				SetItemCount(spendables[i], 0);
			}
		}
	}

	public static void clearSpendables()
	{
		// Zeroes the spendables without giving any CP back.
		for (int i = 0; i < spendables.Length; i++)
		{
			SetItemCount(spendables[i], 0);
		}
	}
}
