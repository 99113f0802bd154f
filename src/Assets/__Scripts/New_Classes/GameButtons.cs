/*
 * Places three on-screen buttons (special weapon, map and pause) as GUI textures in screen corners
 * and turns a single touch into button presses and actions. Start clones the button prefabs and
 * finds the SoldierShoot, Map and PauseMenu components on the object tagged "Features". It then
 * sizes each texture and sets its position in normalized 0..1 screen coordinates. Each frame,
 * while buttons are enabled and a SoldierShoot was found, Update refreshes the special-weapon icon
 * and then hit-tests the touch. A press shows a button's "on" texture, a release over a button
 * runs its action, and opening the map or pause menu disables all buttons until ActivateButtons is
 * called.
 */
using UnityEngine;

public class GameButtons : MonoBehaviour
{
	public enum UIButtons
	{
		None,
		Special,
		Map,
		Pause
	}

	private enum UIButtonPosition
	{
		LeftTopCorner,
		RightTopCorner,
		RightBottomCorner,
		LeftBottomCorner
	}

	private SoldierShoot soldierShoot;
	private Map map;
	private PauseMenu pausemenu;

	public Transform uiMap = null;
	public Transform uiPause = null;
	public Transform uiSpecialWeapon = null;

	private GUITexture mapTexture = null;
	private GUITexture pauseTexture = null;
	private GUITexture specialWeaponTexture = null;

	private UIButtonsState mapUIButtonState;
	private UIButtonsState pauseUIButtonState;
	private UIButtonsStateSpecial specialWeaponUIButtonsState;

	/// <summary>
	/// Button currently drawn as pressed. It is set while a touch begins or moves over a button and
	/// reset to None when the touch ends, so sliding off a button can restore that button's off
	/// texture.
	/// </summary>
	private UIButtons lastActiveButton = UIButtons.None;

	/// <summary>
	/// Gates all per-frame work in Update. Only DeactivateButtons clears it and only
	/// ActivateButtons sets it again.
	/// </summary>
	bool canUseButtons = true;

	/// <summary>
	/// Corner assignments are read only in Start, so changing them later has no effect on where the
	/// buttons appear.
	/// </summary>
	UIButtonPosition specialWeaponUIButtonPosition = UIButtonPosition.RightTopCorner;
	UIButtonPosition pausUIButtonPosition = UIButtonPosition.RightBottomCorner;
	UIButtonPosition mapUIButtonPosition = UIButtonPosition.LeftBottomCorner;

	void Start()
	{

		// Instantiate replaces the prefab references with the scene clones, so all later uses of
		// these fields refer to the clones. The (0,1,0) position is overwritten by
		// SetTexturePosition.
		uiMap = (Transform)Instantiate (uiMap, new Vector3 (0, 1, 0), uiMap.rotation);
		uiPause = (Transform)Instantiate (uiPause, new Vector3 (0, 1, 0), uiPause.rotation);
		uiSpecialWeapon = (Transform)Instantiate (uiSpecialWeapon, new Vector3 (0, 1, 0), uiSpecialWeapon.rotation);
		 
		GameObject gameobjectSoldierShoot = GameObject.FindGameObjectWithTag ("Features");
		
		if (gameobjectSoldierShoot != null) {
			soldierShoot = gameobjectSoldierShoot.GetComponent<SoldierShoot>();
			map = gameobjectSoldierShoot.GetComponent<Map>();
			pausemenu = gameobjectSoldierShoot.GetComponent<PauseMenu>();
		}

		mapTexture = uiMap.GetComponent<GUITexture> ();
		pauseTexture = uiPause.GetComponent<GUITexture> ();
		specialWeaponTexture = uiSpecialWeapon.GetComponent<GUITexture> ();

		mapUIButtonState = mapTexture.transform.GetComponent<UIButtonsState> ();
		pauseUIButtonState = pauseTexture.transform.GetComponent<UIButtonsState> ();
		specialWeaponUIButtonsState = specialWeaponTexture.transform.GetComponent<UIButtonsStateSpecial>();

		// Insets must be set before positioning, because SetTexturePosition reads pixelInset to
		// keep each button inside the screen edges.
		SetTexturePixelInset(mapTexture);
		SetTexturePixelInset(pauseTexture);
		SetTexturePixelInset(specialWeaponTexture);

		SetTexturePosition(uiMap, mapTexture, mapUIButtonPosition);
		SetTexturePosition(uiPause, pauseTexture, pausUIButtonPosition);
		SetTexturePosition(uiSpecialWeapon, specialWeaponTexture, specialWeaponUIButtonPosition);
	}

	/// <summary>
	/// Makes a square button 12% of screen height, centred on its transform. On a 720 px tall
	/// screen this gives 86.4 px and an inset of (-43.2, -43.2, 86.4, 86.4).
	/// </summary>
	private void SetTexturePixelInset(GUITexture myGuiTexture)
	{
		float aspectRatio = 1.0f;
		float height = Screen.height * 0.12f;
		float width = aspectRatio * height;
		
		myGuiTexture.guiTexture.pixelInset = new Rect (-width * 0.5f, -height * 0.5f, width, height);
	}

	/// <summary>
	/// Offsets the centre from the chosen corner by half the button size, converted from pixels to
	/// 0..1 screen units. On a 1280x720 screen with an inset x of -43.2, the right corners get x =
	/// (1280-43.2)/1280 ≈ 0.966 and the bottom corners get y = 43.2/720 = 0.06. Assigning a Vector2
	/// to the position sets z to 0.
	/// </summary>
	private void SetTexturePosition (Transform myGuiTransform, GUITexture myGuiTexture, UIButtonPosition uiButtonPosition)
	{
		if (myGuiTransform != null && myGuiTexture != null)
		{
			switch (uiButtonPosition)
			{
				case (UIButtonPosition.LeftTopCorner):
				{
					myGuiTexture.enabled = true;
					Vector2 temp;
					temp.y =  (Screen.height - myGuiTexture.pixelInset.height * 0.5f) / Screen.height;
					temp.x =  Mathf.Abs(myGuiTexture.pixelInset.x) / Screen.width;
					myGuiTransform.transform.position = temp;
				}
				break;
				
				case (UIButtonPosition.RightTopCorner):
				{
					myGuiTexture.enabled = true;
					Vector2 temp;
					temp.y =  (Screen.height - myGuiTexture.pixelInset.height * 0.5f) / Screen.height;
					temp.x =  (Screen.width - Mathf.Abs(myGuiTexture.pixelInset.x)) / Screen.width;
					myGuiTransform.transform.position = temp;
				}
				break;

				case (UIButtonPosition.RightBottomCorner):
				{
					myGuiTexture.enabled = true;
					Vector2 temp;
					temp.y =  myGuiTexture.pixelInset.height * 0.5f / Screen.height;
					temp.x =  (Screen.width - Mathf.Abs(myGuiTexture.pixelInset.x)) / Screen.width;
					myGuiTransform.transform.position = temp;
				}
				break;

				case (UIButtonPosition.LeftBottomCorner):
				{
					myGuiTexture.enabled = true;
					Vector2 temp;
					temp.y =  myGuiTexture.pixelInset.height * 0.5f / Screen.height;
					temp.x =  Mathf.Abs(myGuiTexture.pixelInset.x) / Screen.width;
					myGuiTransform.transform.position = temp;
				}
				break;
			}
		}
	}

	/// <summary>
	/// The icon is refreshed before click handling, so a Special press in the same frame sees the
	/// current ammunition texture.
	/// </summary>
	void Update()
	{
		if (canUseButtons && soldierShoot != null)
		{
			UpdateUIButtons();
			CheckUIClick();
		}
	}
	
	private void UpdateUIButtons()
	{
		// Grenade and Bazooka use their "2" texture variant when LevelStatics reports multiple
		// special weapons. Any other ammunition type except None leaves the texture unchanged.
		if (soldierShoot.activeAmmunition == Ammunition.AmmunitionType.None) {

			specialWeaponTexture.texture = specialWeaponUIButtonsState.inactiveTexture;

		} else if (soldierShoot.activeAmmunition == Ammunition.AmmunitionType.Grenade) {

			if (LevelStatics.IsMultipleSpecialWeapons())
			{
				specialWeaponTexture.texture = specialWeaponUIButtonsState.grenade2Texture;
			}
			else
			{
				specialWeaponTexture.texture = specialWeaponUIButtonsState.grenade1Texture;
			}

		} else if (soldierShoot.activeAmmunition == Ammunition.AmmunitionType.Bazooka) {

			if (LevelStatics.IsMultipleSpecialWeapons())
			{
				specialWeaponTexture.texture = specialWeaponUIButtonsState.bazooka2Texture;
			}
			else
			{
				specialWeaponTexture.texture = specialWeaponUIButtonsState.bazooka1Texture;
			}
		}

	}

	/// <summary>
	/// mode true shows the pressed texture and false shows the released one. Special ignores mode
	/// and only shows the icon for the current ammunition.
	/// </summary>
	private void ChangeUIButton(UIButtons buttonType, bool mode)
	{
		switch (buttonType)
		{
			case UIButtons.Special:
				if (soldierShoot.activeAmmunition == Ammunition.AmmunitionType.Grenade)
				{
					if (LevelStatics.IsMultipleSpecialWeapons())
					{
						specialWeaponTexture.texture = specialWeaponUIButtonsState.grenade2Texture;
					}
					else
					{
						specialWeaponTexture.texture = specialWeaponUIButtonsState.grenade1Texture;
					}
				} else if (soldierShoot.activeAmmunition == Ammunition.AmmunitionType.Bazooka) {
					
					if (LevelStatics.IsMultipleSpecialWeapons())
					{
						specialWeaponTexture.texture = specialWeaponUIButtonsState.bazooka2Texture;
					}
					else
					{
						specialWeaponTexture.texture = specialWeaponUIButtonsState.bazooka1Texture;
					}
				}
				break;
		
			case UIButtons.Map:
				if (mode)
				{
					mapTexture.texture = mapUIButtonState.onTexture;
				}
				else
				{
					mapTexture.texture = mapUIButtonState.offTexture;
				}
				break;
			
			case UIButtons.Pause:
				if (mode)
				{
					pauseTexture.texture = pauseUIButtonState.onTexture;
				}
				else
				{
					pauseTexture.texture = pauseUIButtonState.offTexture;
				}
				break;
		
			default:
				break;
		}
	}

	private void CheckUIClick()
	{
		bool execute = false;
		UIButtons clickName = UIButtons.None;

		// Touches are ignored entirely while the pause menu is showing.
		if (pausemenu.IsMenuShowing())
		{
			return;
		}



		// Only a single touch is handled. With no touches or several touches nothing happens and
		// lastActiveButton keeps its value.
		if (Input.touchCount == 1)
		{
			Touch[] touches = Input.touches;
			if (touches[0].phase == TouchPhase.Began || touches[0].phase == TouchPhase.Stationary || touches[0].phase == TouchPhase.Moved)
			{
				clickName = CheckUIClickButton(touches[0].position.x, touches[0].position.y);

				if (clickName != UIButtons.None)
				{
					lastActiveButton = clickName;
					ChangeUIButton(clickName, true);
				}
				else
				{
					// lastActiveButton is not cleared here. If it is Special, StartMeterDrawing
					// therefore runs again on every frame the finger stays off the buttons, until
					// the touch ends.
					ChangeUIButton(lastActiveButton, false);	
					if (lastActiveButton == UIButtons.Special)
					{
									
						// Starts Soldier's Cannon Meter Movement
						soldierShoot.StartMeterDrawing ();

					}
				}
			}
			else if (touches[0].phase == TouchPhase.Ended)
			{
				// An action fires only on release, and only for the button under the finger at
				// that moment. Releasing anywhere else gives None, so no action runs.
				execute = true;
				clickName = CheckUIClickButton(touches[0].position.x, touches[0].position.y);
				
				if (clickName != UIButtons.None)
				{
					ChangeUIButton(clickName, false);			
				}
				else
				{
					ChangeUIButton(lastActiveButton, false);			
				}

				// Cleared so the next touch starts with no button remembered.
				lastActiveButton = UIButtons.None;
			}
		}
		
		if (execute)
		{
			switch (clickName)
			{
				case UIButtons.Special:
					soldierShoot.ChangeActiveAmmunition();
					break;

				case UIButtons.Map:
					// The map action needs a Map component on the "Features" object. Buttons are
					// disabled before control passes to InGameButtons on the "ButtonActions"
					// object.
					if (map != null) {

						DeactivateButtons();
						GameObject.Find("ButtonActions").GetComponent<InGameButtons>().MapClicked();
					}
					break;

				case UIButtons.Pause:
					// Show Pause Menu
					DeactivateButtons();
					PauseGame.Pause();
					pausemenu.ShowPauseMenu();

					break;

				default:
					break;
			}
		}
	}

	/// <summary>
	/// Tests the tap against a box around the transform whose half-sizes are |pixelInset.x| and
	/// |pixelInset.y|, all in 0..1 screen units. The comparisons are strict, so a tap exactly on an
	/// edge misses. On a 1280x720 screen, the map button centred at (0.03375, 0.06) accepts a tap
	/// at pixel (20, 30), which becomes (0.0156, 0.0417).
	/// </summary>
	private bool CheckUIClickPosition(Transform checkTransform, GUITexture checkTexture, float positionX, float positionY)
	{
		if (checkTransform != null && checkTexture != null)
		{
			float fMinX = checkTransform.position.x - Mathf.Abs(checkTexture.pixelInset.x) / Screen.width;
			float fMaxY = checkTransform.position.y + Mathf.Abs(checkTexture.pixelInset.y) / Screen.height;
			float fMaxX = checkTransform.position.x + Mathf.Abs(checkTexture.pixelInset.x) / Screen.width;
			float fMinY = checkTransform.position.y - Mathf.Abs(checkTexture.pixelInset.y) / Screen.height;
			float tapPosX = positionX / Screen.width;
			float tapPosY = positionY / Screen.height;
			if ((fMinX < tapPosX) && (fMaxX > tapPosX) && (fMaxY > tapPosY) && (fMinY < tapPosY))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// If button boxes overlap, Special wins over Map and Map wins over Pause.
	/// </summary>
	private UIButtons CheckUIClickButton(float positionX, float positionY)
	{
		if (CheckUIClickPosition(uiSpecialWeapon, specialWeaponTexture, positionX, positionY))
		{
			return UIButtons.Special;
		}
		else if (CheckUIClickPosition(uiMap, mapTexture, positionX, positionY))
		{
			return UIButtons.Map;
		}
		else if (CheckUIClickPosition(uiPause, pauseTexture, positionX, positionY))
		{
			return UIButtons.Pause;
		}

		return UIButtons.None;
	}

	/// <summary>
	/// This is the only place that sets canUseButtons back to true after DeactivateButtons.
	/// </summary>
	public void ActivateButtons()
	{

		canUseButtons = true;
		specialWeaponTexture.enabled = true;
		mapTexture.enabled = true;
		pauseTexture.enabled = true;
	}

	public void DeactivateButtons()
	{

		canUseButtons = false;
		specialWeaponTexture.enabled = false;
		mapTexture.enabled = false;
		pauseTexture.enabled = false;
	}

}
