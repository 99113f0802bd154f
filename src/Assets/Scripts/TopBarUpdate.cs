/*
 * Instantiates the BuyCommandPoints prefab from Resources, making another only once the one it
 * made has been destroyed.
 */
using UnityEngine;

public class TopBarUpdate : MonoBehaviour
{
	private GameObject realMoneyMenu;

	public void LoadRealMoneyMenu()
	{
		if (realMoneyMenu == null)
		{
			realMoneyMenu = (GameObject)Instantiate(Resources.Load("BuyCommandPoints", typeof(GameObject)));
		}
	}
}
