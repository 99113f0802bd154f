/*
 * A difficulty tab button. On tap it writes its id into the briefing menu's
 * selectedDifficultyLevel and sets every sibling tab with a different id back to NORMAL. In each
 * LateUpdate it sets itself ACTIVE while its id matches the selection.
 */
using UnityEngine;

public class BriefingDifficultyTab : MonoBehaviour {
	public int id;
	private bool setActive;
	private BriefingMenu controlScript;
	
	// Use this for initialization
	void Start () {
		// Climbs exactly four parents and then looks for a child named BriefingInit, so the tab
		// must sit at that depth under the briefing root.
		controlScript = transform.parent.parent.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>();
		GetComponent<UIActionBtn>().SetInputDelegate(ButtonInputDelegate);
	}
	
	void LateUpdate() {
		if(	id == controlScript.selectedDifficultyLevel ) {
			setActive = true;
			GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);		
		}								   
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void ButtonInputDelegate( ref POINTER_INFO ptr ) {
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			controlScript.selectedDifficultyLevel = id;
			
			Transform temp = transform.parent;
			for (int i = 0; i < temp.GetChildCount (); i++) {
				if(	temp.GetChild(i).GetComponent<BriefingDifficultyTab>() != null) {
					if(	id != temp.GetChild(i).GetComponent<BriefingDifficultyTab>().id) {
						temp.GetChild (i).GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
				}
			}
		}
	}	
}
