/*
 * Fills a store notification popup's Topic and Body labels with the text chosen by
 * PopupNotificationStoreManager, then acts on the player's answer. Launch has to set the manager's
 * currentPopup before this object starts, because Start and Confirm both read it. Confirm opens
 * the real-money store with a default item picked by popup type, then destroys the popup the same
 * way Close does.
 */
using UnityEngine;

public class PopupNotificationStore : MonoBehaviour 
{
	public void Start()
	{
		transform.FindChild("Topic").GetComponent<SpriteText>().Text = PopupNotificationStoreManager.GetTopicText();
		transform.FindChild("Body").GetComponent<SpriteText>().Text = PopupNotificationStoreManager.GetBodyText();
	}

	// Acciones
	public void Close()
	{
		UnityEngine.Object.Destroy (gameObject);
	}
	
	public void Confirm()
	{
		// Each branch first opens the real-money menu and only then looks up
		// BuyCommandPoints(Clone), so that lookup depends on the menu opened just before it. Popup
		// types without a branch here only close the popup.
		if(PopupNotificationStoreManager.currentPopup == PopupNotificationStoreManager.PopupType.NoCP)
		{
			GameObject Logic;
			// Outside the Briefing scene the command-point store is reached through StoreLogic's
			// InGameMenu. In Briefing it is reached through TopBar.
			if(Application.loadedLevelName != "Briefing")
			{
				Logic = GameObject.Find("StoreLogic");
				
				Logic.GetComponent<InGameMenu>().GetPointsFromInGame();
			}
			else
			{
				Logic = GameObject.Find("TopBar");
				
				Logic.GetComponent<TopBarUpdate>().LoadRealMoneyMenu();
			}
			
			GameObject storeMenu = GameObject.Find("BuyCommandPoints(Clone)");
			
			storeMenu.GetComponent<MenuRealMoneyStoreHide>().SetDefaultSelection("Command1");
		}
		else if(PopupNotificationStoreManager.currentPopup == PopupNotificationStoreManager.PopupType.NoMedals)
		{
			GameObject topBar = GameObject.Find("TopBar");
				
			topBar.GetComponent<TopBarUpdate>().LoadRealMoneyMenu();
					
			GameObject MyStoreMenu = GameObject.Find("BuyCommandPoints(Clone)");
			
			MyStoreMenu.GetComponent<MenuRealMoneyStoreHide>().SetDefaultSelection("Dogtags1");
		
		}
		else if(PopupNotificationStoreManager.currentPopup == PopupNotificationStoreManager.PopupType.SpecialistLocked)
		{
			
			GameObject topBar = GameObject.Find("TopBar");
				
			topBar.GetComponent<TopBarUpdate>().LoadRealMoneyMenu();
					
			GameObject MyStoreMenu = GameObject.Find("BuyCommandPoints(Clone)");
			
			MyStoreMenu.GetComponent<MenuRealMoneyStoreHide>().SetDefaultSelection("Unlock");
		}
		
		UnityEngine.Object.Destroy (gameObject);
	}
}
