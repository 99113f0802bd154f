/*
 * Fills the real-money store's scroll list when the scene starts. Start calls ListFiller, which
 * finds the "ItemListRealMoney" list, clears it through the ListPopulatorRealMoney on this object,
 * and adds twelve entries in a fixed order, each with a material loaded from Resources.
 * HideRealMoneyMenu deactivates the parent object and all of its children.
 */
using UnityEngine;

public class MenuRealMoneyStore : MonoBehaviour{

    public GameObject callGO;
    public GameObject itemListGO;

	private const int objectCount = 12;
	private bool isListPopulated = false;
	
	/// <summary>
	/// Returns the configured command-point amount for levels 1–5, and 0 for any other level.
	/// </summary>
	private int GetCPFromSettings(int level){
		int amount = 0;
		switch(level){
		case 1 :
                amount = GameSettings.realMoneyMenuCommandPoints1;
			break;
		case 2 :
                amount = GameSettings.realMoneyMenuCommandPoints2;
			break;
		case 3 :
                amount = GameSettings.realMoneyMenuCommandPoints3;
			break;
		case 4 :
                amount = GameSettings.realMoneyMenuCommandPoints4;
			break;
		case 5 :
                amount = GameSettings.realMoneyMenuCommandPoints5;
			break;
		}
		return amount;
	}
	
	private int GetDTFromSettings(int level){
		int amount = 0;
		switch(level){
		case 1 :
                amount = GameSettings.realMoneyMenuDogTags1;
			break;
		case 2 :
                amount = GameSettings.realMoneyMenuDogTags2;
			break;
		case 3 :
                amount = GameSettings.realMoneyMenuDogTags3;
			break;
		case 4 :
                amount = GameSettings.realMoneyMenuDogTags4;
			break;
		case 5 :
                amount = GameSettings.realMoneyMenuDogTags5;
			break;
		}
		return amount;
	}
	
	private void Awake(){
	}
	
	private string GetLocalizationName(string name){
		if(name.Contains("Command"))return "REAL_MONEY_MENU_TOPIC_COMMAND_POINTS";
		if(name.Contains("Dogtags"))return "REAL_MONEY_MENU_TOPIC_DOG_TAGS";
		if(name.Contains("CPx2"))return "REAL_MONEY_MENU_TOPIC_CP_DOUBLER";
		if(name.Contains("XPx2"))return "REAL_MONEY_MENU_TOPIC_EXP_DOUBLER";
		if(name.Contains("Unlock"))return "REAL_MONEY_MENU_TOPIC_UNLOCK";
		
		return "THIS SHOULD NOT HAPPEN!!!";
	}
	
	private void ListFiller(){
		UIScrollList itemList = GameObject.Find("ItemListRealMoney").GetComponent<UIScrollList>();
		GetComponent<ListPopulatorRealMoney>().ClearList(itemList);
		// This order is the order the items appear in the list. Each name also picks its material,
		// so "CPx2" loads "RealMoneyMaterials/StoreCPx2".
		string[] list = {"CPx2", "XPx2", "Command1",  "Unlock", "Command2", "Dogtags1", "Command3", "Dogtags2", "Command4", "Dogtags3",  "Command5","Dogtags4", };
		
		for(int i = 0;i < list.Length;i++){
			string listItem = list[i];
			// The total count, 12, is passed with every item rather than a running index.
			GetComponent<ListPopulatorRealMoney>().AddNewItem(itemList, listItem, (Material)Resources.Load("RealMoneyMaterials/Store" + listItem), list.Length);
		}
	}
	
	private void Start(){
		ListFiller();
	}
	
	/// <summary>
	/// Enables the renderer on t and then, depth first, on every descendant. Objects without a
	/// renderer are skipped, but their children are still visited.
	/// </summary>
	private void SetRendererEnabledRecursively(Transform t){
		if(t.renderer != null)t.renderer.enabled = true;
		
		int childCount = t.GetChildCount();
		for(int i = 0;i < childCount;i++){
			SetRendererEnabledRecursively(t.GetChild(i));
		}
	}
	
	private void Update(){
		if(!isListPopulated)isListPopulated = true;
	}
	
	public void ShowRealMoneyMenu(){
	}
	
	public void HideRealMoneyMenu(){
        transform.parent.gameObject.SetActiveRecursively(false);
	}
}
