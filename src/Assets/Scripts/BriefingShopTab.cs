/*
 * Turns a button into one store tab: a tap stores its id as the store's selected tab and returns
 * sibling tabs to normal, and each late update keeps the selected tab shown active.
 */
using UnityEngine;

public class BriefingShopTab : MonoBehaviour {
	private bool setActive;
	public int id = -1;

	// Use this for initialization
	void Start () {
		GetComponent<UIActionBtn>().SetInputDelegate(ButtonInputDelegate);
	}
	
	void LateUpdate() {
		if(	id == transform.parent.parent.parent.GetComponent<BriefingStore>().selectedTab ) {
			GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);		
		}								   
	}
	
	void ButtonInputDelegate( ref POINTER_INFO ptr ) {
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			
			// The buy panel's selection is reset only when switching to a different tab, so
			// tapping the current tab again keeps it.
			if( transform.parent.parent.parent.GetComponent<BriefingStore>().selectedTab != id ) {
				transform.parent.parent.parent.FindChild("BuyStuff").GetComponent<BriefingBuyStuff>().ResetSelection( id );
			}
			transform.parent.parent.parent.GetComponent<BriefingStore>().selectedTab = id;
			Transform temp = transform.parent;
			for (int i = 0; i < temp.GetChildCount (); i++) {
				if(	temp.GetChild(i).GetComponent<BriefingShopTab>() != null) {
					if(	id != temp.GetChild(i).GetComponent<BriefingShopTab>().id) {
						temp.GetChild (i).GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
				}
			}
		}
	}
}
