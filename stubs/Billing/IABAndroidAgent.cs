// Stand-in for Google Play in-app billing behind the game's IABAndroidAgent: every purchase is answered unpaid unless a test pays it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class IABAndroidAgent
{
	public class PurchaseRequest
	{
		public string productId;
		public int itemId;
		public bool paid;
	}

	private const string NoAdsProductId = "noads";

	public static readonly List<PurchaseRequest> Requests = new List<PurchaseRequest>();
	public static int Restores;
	public static int DeInits;

	// CP doubler, XP doubler and the specialists unlock are bought once and owned for good.
	private static readonly int[] nonConsumableItemIds = { 10, 11, 13 };
	private static readonly List<int> ownedItemIds = new List<int>();
	private static bool noAdsOwned;
	private static bool payNext;

	// Test only: the billing service answers the next purchase as paid.
	public static void PayNextPurchase()
	{
		payNext = true;
	}

	public static bool ArePuchasesAllowed()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static bool IsPurchaseHappening()
	{
		return false;
	}

	public static void PurchaseItem(string productId, int itemId)
	{
		if (!Answer(productId, itemId))
		{
			return;
		}
		if (Array.IndexOf(nonConsumableItemIds, itemId) >= 0 && !ownedItemIds.Contains(itemId))
		{
			ownedItemIds.Add(itemId);
		}
		DeliverToStore(itemId);
	}

	public static void RestoreTransactions()
	{
		Restores++;
		foreach (int itemId in ownedItemIds.ToArray())
		{
			DeliverToStore(itemId);
		}
	}

	public static bool ShouldWeShowAds()
	{
		return !noAdsOwned;
	}

	public static void StartNoADsPurchase()
	{
		if (Answer(NoAdsProductId, -1))
		{
			noAdsOwned = true;
		}
	}

	public static void DeInitIABIfNeeded()
	{
		DeInits++;
	}

	private static bool Answer(string productId, int itemId)
	{
		PurchaseRequest request = new PurchaseRequest();
		request.productId = productId;
		request.itemId = itemId;
		request.paid = payNext;
		payNext = false;
		Requests.Add(request);
		return request.paid;
	}

	// The store in the scene is the MonoBehaviour with a public AddBought(int).
	private static void DeliverToStore(int itemId)
	{
		foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MethodInfo addBought = found.GetType().GetMethod("AddBought", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(int) }, null);
			if (addBought != null)
			{
				addBought.Invoke(found, new object[] { itemId });
				return;
			}
		}
	}
}
