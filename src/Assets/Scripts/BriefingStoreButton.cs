/*
 * On click, selects the item named by the parent renderer's material.
 */
using UnityEngine;

public class BriefingStoreButton : MonoBehaviour
{
	public void OnClick()
	{
		GameObject.Find("BuyStuff").GetComponent<BriefingBuyStuff>().SetSelectedItem(transform.parent.renderer.material.name);
	}
}
