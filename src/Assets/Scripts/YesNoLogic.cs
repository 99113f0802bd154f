/*
 * Passes the yes and no presses on to the PopupNotificationStore of the parent object, which
 * confirms or closes.
 */
using UnityEngine;

public class YesNoLogic : MonoBehaviour {
	
	public void YesPressed()
	{
		transform.parent.GetComponent<PopupNotificationStore>().Confirm();
	}
	
	public void NoPressed()
	{
		transform.parent.GetComponent<PopupNotificationStore>().Close();
	}
}
