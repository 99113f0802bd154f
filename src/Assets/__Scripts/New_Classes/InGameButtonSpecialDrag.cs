/*
 * Switches the soldier to this button's ammunition type and starts the cannon meter when a single
 * touch drags on the button. Start registers the drag handler on the button's UI control and finds
 * SoldierShoot on the object tagged "Features". OnDestroy removes the handler again.
 */
using UnityEngine;

public class InGameButtonSpecialDrag : MonoBehaviour {
	
	private SoldierShoot soldierShoot;

	public Ammunition.AmmunitionType ammoType;

	void MyDelegate(ref POINTER_INFO ptr)
	{
		// Only touch drags with exactly one finger on screen count, so mouse drags and
		// multi-finger gestures are ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && ptr.type != POINTER_INFO.POINTER_TYPE.MOUSE && Input.touchCount == 1) 
		{
			// The ammunition type is set before the meter starts, so the meter runs for this
			// button's weapon.
			soldierShoot.activeAmmunition = ammoType;
			
			// Starts Soldier's Cannon Meter Movement
			soldierShoot.StartMeterDrawing ();
		}
	}

	// Init
	void Start () 
	{
		// Called when this component is enabled and just before Update() runs first time
		IUIObject cControl = (IUIObject)this.GetComponent( typeof(IUIObject) );
		
		// Add our function to the delegate
		cControl.AddInputDelegate(this.MyDelegate); 

		GameObject gameobjectSoldierShoot = GameObject.FindGameObjectWithTag ("Features");
		
		if (gameobjectSoldierShoot != null) {
			soldierShoot = gameobjectSoldierShoot.GetComponent<SoldierShoot>();
		}
		// For the air strike button, the corners are converted from local space to world space,
		// then to screen pixels through the button's render camera. Both points go to GameSettings
		// as the special-weapon cancel bounds.
		if (ammoType == Ammunition.AmmunitionType.AirStrike) 
		{
			Vector3 tempTopLeft = this.GetComponent<UIActionBtn>().TopLeft;	
			Vector3 pos1 = this.GetComponent<UIActionBtn>().renderCamera.WorldToScreenPoint(transform.TransformPoint( tempTopLeft ));
			Vector2 airstrikebuttonpos1 = new Vector2(pos1.x, pos1.y);
			Vector3 tempBottomRight = this.GetComponent<UIActionBtn>().BottomRight;	
			Vector3 pos2 = this.GetComponent<UIActionBtn>().renderCamera.WorldToScreenPoint(transform.TransformPoint( tempBottomRight ));
			Vector2 airstrikebuttonpos2 = new Vector2(pos2.x, pos2.y);
		
			GameSettings.SetSpecialWeaponCancelBottomLeft(airstrikebuttonpos1, airstrikebuttonpos2);
		}


	}
	
	void OnDestroy()
	{	
		IUIObject cControl = (IUIObject)this.GetComponent( typeof(IUIObject) );
		cControl.RemoveInputDelegate(this.MyDelegate); 	
	}

}
