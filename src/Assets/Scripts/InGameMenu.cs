using UnityEngine;

public class InGameMenu : TopBarUpdate
{
	public UIScrollList itemList;

	private string[] items = { "Paratrooper", "Medipack", "Intelpack", "Grenade", "Bazooka", "AirStrike" };

	// Each time the HQ is shown: the list anew, with what is already bought marked
	public void FillList()
	{
		ListPopulatorInGame populator = GetComponent<ListPopulatorInGame>();
		populator.ClearList(itemList);
		for (int i = 0; i < items.Length; i++)
		{
			populator.AddNewItem(itemList, items[i], (Material)Resources.Load("InGameMaterials/Store" + items[i], typeof(Material)), items.Length);
		}
	}

	public void BuyItem(int id)
	{
		PauseMenu pauseMenu = GameObject.FindGameObjectWithTag("Features").GetComponent<PauseMenu>();
		// What the pause menu found usable when it opened: reinforcements below the squad's maximum, drops when no plane is on its way
		if (items[id] == "Paratrooper" ? !pauseMenu.paratroopersUsable : items[id] != "Intelpack" && !pauseMenu.airsupportUsable)
		{
			return;
		}
		switch (items[id])
		{
			case "Paratrooper":
				pauseMenu.BuyParatrooper();
				break;
			case "Medipack":
				pauseMenu.BuyMedipack();
				break;
			case "Intelpack":
				pauseMenu.BuyIntelpack();
				break;
			case "Grenade":
				pauseMenu.BuyGrenades();
				break;
			case "Bazooka":
				pauseMenu.BuyBazooka();
				break;
			case "AirStrike":
				pauseMenu.BuyAirStrike();
				break;
		}
	}

	public void GetPointsFromInGame()
	{
		LoadRealMoneyMenu();
	}
}
