/*
 * Launches the store and free-command-point notification popups and supplies their localized title
 * and body text. Launch stores the requested type in currentPopup, and the popup's scripts read it
 * later through GetTopicText and GetBodyText. That field therefore holds the type of the most
 * recently launched popup. Each text key joins the prefix for that type with TITLE or BODY.
 */
using UnityEngine;

public static class PopupNotificationStoreManager
{	
	public enum PopupType{
		None,
		NoCP,
		NoMedals,
		SpecialistLocked,
		TrainingLocked,
		Reinforcement,
		FreeCP,
		FreeCPNoInternet
	}
	
	private readonly static string androidString = "ANDROID_";
	/// <summary>
	/// This array is indexed by the PopupType value cast to int, so its order must match the enum
	/// order one for one.
	/// </summary>
	private static string[] namePrefix = { string.Empty, "POPUP_NO_CP_", "POPUP_NO_MEDALS_", "POPUP_SPECIALIST_LOCKED_", "POPUP_TRAINING_LOCKED_", "POPUP_REINFORCEMENT_", "POPUP_FREE_COMMAND_POINTS_", "POPUP_FREE_COMMAND_POINTS_NO_INTERNET_" };
	private static string title = "TITLE";
	private static string body = "BODY";
	
	public static PopupType currentPopup = PopupType.None;
	
	public static void Launch(PopupType type)
	{
		currentPopup = type;
		
		GameObject notification;
		if(currentPopup == PopupType.FreeCP || currentPopup == PopupType.FreeCPNoInternet)
		{
			notification = Object.Instantiate(Resources.Load("Notifications/PopupnotificationFreeCP", typeof(GameObject)), new Vector3(0,0,-10),Quaternion.identity) as GameObject;
		}
		else
		{
			notification = Object.Instantiate(Resources.Load("Notifications/PopupnotificationStore", typeof(GameObject)), new Vector3(0,0,-10),Quaternion.identity) as GameObject;
		}
		
		// Buttons are hidden by scaling them to zero, not by deactivating them.
		if(type == PopupType.TrainingLocked || type == PopupType.Reinforcement)
		{
			notification.transform.Find("ButtonYes").transform.localScale = Vector3.zero;
			notification.transform.Find("ButtonNo").transform.localScale = Vector3.zero;
		}
		
		// Every type that uses the store prefab also has both buttons hidden. The Find checks skip
		// a child that is missing.
		if(currentPopup == PopupType.FreeCP || currentPopup == PopupType.FreeCPNoInternet)
		{
		}
		else
		{
			if(notification.transform.Find("ButtonYes") != null)
			{
				notification.transform.Find("ButtonYes").transform.localScale = Vector3.zero;
			}
			
			if(notification.transform.Find("ButtonNo") != null)
			{
				notification.transform.Find("ButtonNo").transform.localScale = Vector3.zero;
			}
		}
	}
	
	public static string GetBodyText()
	{
		string returnBody = TextManager.GetText(namePrefix[(int)currentPopup] + body);
		
		if(currentPopup == PopupType.FreeCP || currentPopup == PopupType.FreeCPNoInternet)
		{
		}
		else
		{
			// Store popups read the Android body variant, so NoCP gives POPUP_NO_CP_ANDROID_BODY
			// and replaces the first lookup. Free-command-point popups keep keys like
			// POPUP_FREE_COMMAND_POINTS_BODY.
			returnBody = TextManager.GetText(namePrefix[(int)currentPopup] + androidString + body);
		}
		
		return returnBody;
	}
	
	public static string GetTopicText()
	{
		return TextManager.GetText(namePrefix[(int)currentPopup] + title);
	}
}
