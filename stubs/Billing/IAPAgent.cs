// Stand-in for the store's product catalogue behind the game's IAPAgent: the listed price of each product.
using System.Collections.Generic;
using UnityEngine;

public class IAPAgent : MonoBehaviour
{
	private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		{ "specialist", "$0.99" },
		{ "cp100", "$0.99" },
		{ "cp250", "$1.99" },
		{ "cp500", "$2.99" },
		{ "cp1000", "$4.99" },
		{ "cp5000", "$22.99" },
		{ "medal7", "$1.99" },
		{ "medal15", "$3.99" },
		{ "medal24", "$5.99" },
		{ "medal50", "$9.99" },
		{ "cpx2", "$0.99" },
		{ "xpx2", "$0.99" }
	};

	public string GetProductPriceInRealCurrency(string productId)
	{
		string price;
		return prices.TryGetValue(productId, out price) ? price : string.Empty;
	}
}
