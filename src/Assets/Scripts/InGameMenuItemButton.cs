/*
 * Passes a click to the InGameMenu on StoreLogic, with this button's item id.
 */
using UnityEngine;

public class InGameMenuItemButton : MonoBehaviour
{
	public int id;

	public void OnClick()
	{
		GameObject.Find("StoreLogic").GetComponent<InGameMenu>().BuyItem(id);
	}
}
