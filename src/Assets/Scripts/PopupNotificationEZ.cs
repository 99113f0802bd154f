/*
 * Shows an on-screen popup by spawning the "Notifications/Popupnotification" prefab from
 * Resources, writing a formatted message into its "GetItText" child and choosing a picture for its
 * "Image" child. The one-argument overload passes imageType.None, which removes the picture. The
 * chosen imageType sets three things: the spawn depth, which arguments the message format receives
 * and which texture index is applied.
 */
using UnityEngine;

public static class PopupNotificationEZ
{
	public enum imageType
	{
		None,
		MachineGunner,
		Medic,
		DeltaForce,
		Granadier,
		Airborne,
		CommandPoints,
		Difficulty
	}
	
	public static void ShowPopup(string notificationText)
	{
		ShowPopup (notificationText, imageType.None);
	}
	
	public static void ShowPopup(string notificationText, imageType imagetype)
	{
		GameObject notification;
		// CommandPoints popups spawn at z = -10 and every other type at z = -5.
		if(imagetype == imageType.CommandPoints)
		{
			notification = Object.Instantiate(Resources.Load("Notifications/Popupnotification", typeof(GameObject)), new Vector3(0,0,-10),Quaternion.identity) as GameObject;
		}
		else{
			notification = Object.Instantiate(Resources.Load("Notifications/Popupnotification", typeof(GameObject)), new Vector3(0,0,-5),Quaternion.identity) as GameObject;
		}
		
		if(imagetype == imageType.CommandPoints)
		{
			// notificationText is a format string in which {0} becomes a newline and, for
			// CommandPoints only, {1} becomes GameSettings.refererCommandPoints. For example,
			// "Earned{0}{1} points" with 25 gives "Earned", a line break, then "25 points". The
			// same text goes to both SpriteText and TextUpdater.
			notification.transform.FindChild("GetItText").GetComponent<SpriteText>().Text = string.Format(notificationText, System.Environment.NewLine, GameSettings.refererCommandPoints);
			notification.transform.FindChild("GetItText").GetComponent<TextUpdater>().SetText(string.Format(notificationText, System.Environment.NewLine, GameSettings.refererCommandPoints));
		}
		else
		{
			// Only {0} is supplied here, so a {1} placeholder makes string.Format throw.
			notification.transform.FindChild("GetItText").GetComponent<SpriteText>().Text = string.Format(notificationText, System.Environment.NewLine);
			notification.transform.FindChild("GetItText").GetComponent<TextUpdater>().SetText(string.Format(notificationText, System.Environment.NewLine));
		}
		
		GameObject imageGameObject = notification.transform.FindChild("Image").gameObject;
		
		// Each type except None and MachineGunner maps to a texture index from 0 to 5.
		switch(imagetype){
		case imageType.None:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().DeleteImage();
			break;
		case imageType.MachineGunner:
			
			break;
		case imageType.Medic:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(0);
			break;
		case imageType.DeltaForce:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(1);
			break;
		case imageType.Granadier:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(2);
			break;
		case imageType.Airborne:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(3);
			break;
		case imageType.CommandPoints:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(4);
			break;
		case imageType.Difficulty:
			imageGameObject.GetComponent<PopupNotificationTextureChanger>().setTexture(5);
			break;
		}
	}
}
