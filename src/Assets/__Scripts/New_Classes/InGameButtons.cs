/*
 * Drives the in-game HUD buttons. Start looks up the shooting, map and pause components on the
 * object tagged "Features", a MapMove under the parent, and the buttons by name, then disables the
 * three special-weapon buttons. Each unpaused frame, Update compares cached ammo counts with
 * LevelStatics and only touches a button when its count changed. HideAllButtons and
 * ShowHiddenedButtons toggle every button, its highlight and the command points bar together, and
 * MapClicked hides them before opening the map. The weapon click handlers only set the soldier's
 * active ammunition.
 */
using UnityEngine;

public class InGameButtons : MonoBehaviour
{
	private SoldierShoot soldierShoot;
	private Map map;
	private MapMove mapMove;
	private PauseMenu pausemenu;

	private GameObject pausebutton;
	private GameObject zombiePausebutton;
	private GameObject mapbutton;

	private GameObject grenadebutton;
	private GameObject bazookabutton;
	private GameObject airstrikebutton;
	private CommandPointsBarInGameButtons commandPointsBarInGameButtons;

	/// <summary>
	/// Shared scratch reference reused by every method, so it only ever holds the last button
	/// handled.
	/// </summary>
	private UIActionBtn tempuia;

	/// <summary>
	/// Cached counts start at 0, which matches the disabled state set in Start; a level starting
	/// with 3 grenades differs on the first frame and enables the button showing "3".
	/// </summary>
	int granadeammoAmount;
	int bazookaammoAmount;
	int airstrikeammoAmount;

	public Transform learningBackground;

	// Init
	void Start () 
	{
		GameObject gameobjectSoldierShoot = GameObject.FindGameObjectWithTag ("Features");

		if (gameobjectSoldierShoot != null) {
			soldierShoot = gameobjectSoldierShoot.GetComponent<SoldierShoot>();
			map = gameobjectSoldierShoot.GetComponent<Map>();
			pausemenu = gameobjectSoldierShoot.GetComponent<PauseMenu>();
		}
		
		if (transform.parent != null) {
			mapMove = transform.parent.GetComponentInChildren<MapMove>();
		}
		
		pausebutton = GameObject.Find ("HqButton");
		zombiePausebutton = GameObject.Find ("ZombiePauseButton");
		mapbutton = GameObject.Find ("MapButton");
		grenadebutton = GameObject.Find ("GrenadeButton");
		bazookabutton = GameObject.Find ("BazookaButton");
		airstrikebutton = GameObject.Find ("AirStrikeButton");

		GameObject commandPointsBar = GameObject.Find ("CommandPointsBar");
		commandPointsBarInGameButtons = commandPointsBar.transform.GetComponentInChildren<CommandPointsBarInGameButtons>();

		// Disable buttons only when there is no Ammunition
		DisableGranadeIcon();
		DisableBazookaIcon();
		DisableAirStrikeIcon();
	}

	/// <summary>
	/// Caps the displayed count at two digits: 150 shows as 99, 42 stays 42, and values below 100
	/// pass through unchanged.
	/// </summary>
	private int LimitAmmo(int ammoCount)
	{
		if (ammoCount > 99) {
			return 99;
		}
		
		return ammoCount;
	}
	
	private void DisableGranadeIcon()
	{
		tempuia = grenadebutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		// Clearing the label means a disabled button shows no count, not "0".
		tempuia.Text = string.Empty;
	}
	
	private void EnableGranadeIcon()
	{
		tempuia = grenadebutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		// Reads the cached field, so the caller must store the new count before enabling, as
		// Update does.
		tempuia.Text = LimitAmmo(granadeammoAmount).ToString();
	}

	private void DisableBazookaIcon()
	{
		tempuia = bazookabutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		tempuia.Text = string.Empty;
	}
	
	private void EnableBazookaIcon()
	{
		tempuia = bazookabutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		tempuia.Text = LimitAmmo(bazookaammoAmount).ToString();
	}
	
	private void DisableAirStrikeIcon()
	{
		tempuia = airstrikebutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		tempuia.Text = string.Empty;
	}
	
	private void EnableAirStrikeIcon()
	{
		tempuia = airstrikebutton.GetComponent<UIActionBtn>();
		tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		tempuia.Text = LimitAmmo(airstrikeammoAmount).ToString();
	}

	void Update()
	{
		// While paused nothing refreshes; any count change is picked up on the first unpaused
		// frame because the comparison is against the cached value.
		if (PauseGame.IsPaused ()) {
			return;
		}

		// Update here granade button icon changes to real numbers, not regulary updating
		if (granadeammoAmount != LevelStatics.GetGrendeCount() )
		{
			granadeammoAmount = LevelStatics.GetGrendeCount();
			
			// Zero or a negative count disables the button.
			if (granadeammoAmount > 0)
			{
				EnableGranadeIcon();
			}
			else
			{
				DisableGranadeIcon();		
			}
		}

		// Update here bazooka button icon changes to real numbers, not regulary updating
		if (bazookaammoAmount != LevelStatics.GetBazookaCount() )
		{
			bazookaammoAmount = LevelStatics.GetBazookaCount();

			if (bazookaammoAmount > 0)
			{
				EnableBazookaIcon();
			}
			else
			{
				DisableBazookaIcon();		
			}
		}

		// Update here airstrike button icon changes to real numbers, not regulary updating
		if (airstrikeammoAmount != LevelStatics.GetAirStrikeCount() )
		{
			airstrikeammoAmount = LevelStatics.GetAirStrikeCount();
			
			if (airstrikeammoAmount > 0)
			{
				EnableAirStrikeIcon();
			}
			else
			{
				DisableAirStrikeIcon();		
			}
		}

	}
	
	/// <summary>
	/// The zombie pause button is optional and skipped when missing, while every other button must
	/// have been found in Start. Only pause, zombie pause, map and grenade have their highlight
	/// renderer switched off here.
	/// </summary>
	public void HideAllButtons()
	{
		// Hide
		tempuia = pausebutton.GetComponent<UIActionBtn>();
		tempuia.Hide(true);
		AnimateButton tempPause = pausebutton.transform.GetComponent<AnimateButton> ();
		if (tempPause != null && tempPause.highlightTransform != null)
		{
			tempPause.highlightTransform.renderer.enabled = false;
		}

		if (zombiePausebutton != null)
		{
			tempuia = zombiePausebutton.GetComponent<UIActionBtn>();
			tempuia.Hide(true);
			AnimateButton tempZombiePause = zombiePausebutton.transform.GetComponent<AnimateButton> ();
			if (tempZombiePause != null && tempZombiePause.highlightTransform != null)
			{
				tempZombiePause.highlightTransform.renderer.enabled = false;
			}
		}

		tempuia = mapbutton.GetComponent<UIActionBtn>();
		tempuia.Hide(true);
		AnimateButton tempMap = mapbutton.transform.GetComponent<AnimateButton> ();
		if (tempMap != null && tempMap.highlightTransform != null)
		{
			tempMap.highlightTransform.renderer.enabled = false;
		}

		tempuia = grenadebutton.GetComponent<UIActionBtn>();
		tempuia.Hide(true);
		AnimateButton tempGrenade = grenadebutton.transform.GetComponent<AnimateButton> ();
		if (tempGrenade != null && tempGrenade.highlightTransform != null)
		{
			tempGrenade.highlightTransform.renderer.enabled = false;
		}
		
		tempuia = bazookabutton.GetComponent<UIActionBtn>();
		tempuia.Hide(true);

		tempuia = airstrikebutton.GetComponent<UIActionBtn>();
		tempuia.Hide(true);

		commandPointsBarInGameButtons.Hide ();
	}
	
	/// <summary>
	/// Reverses HideAllButtons. Pause and map are also reset to NORMAL, but the special-weapon
	/// buttons keep whatever enabled or disabled state Update last gave them.
	/// </summary>
	public void ShowHiddenedButtons()
	{
		// Show pause button, and zombie button if created
		{
			tempuia = pausebutton.GetComponent<UIActionBtn>();
			tempuia.Hide(false);
			tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			AnimateButton tempPause = pausebutton.transform.GetComponent<AnimateButton> ();
			if (tempPause != null && tempPause.highlightTransform != null)
			{
				tempPause.highlightTransform.renderer.enabled = true;
			}
		}
		if (zombiePausebutton != null)
		{
			tempuia = zombiePausebutton.GetComponent<UIActionBtn>();
			tempuia.Hide(false);
			tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			AnimateButton tempZombiePause = zombiePausebutton.transform.GetComponent<AnimateButton> ();
			if (tempZombiePause != null && tempZombiePause.highlightTransform != null)
			{
				tempZombiePause.highlightTransform.renderer.enabled = true;
			}
		}
		
		tempuia = mapbutton.GetComponent<UIActionBtn>();
		tempuia.Hide(false);
		tempuia.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		AnimateButton tempMap = mapbutton.transform.GetComponent<AnimateButton> ();
		if (tempMap != null && tempMap.highlightTransform != null)
		{
			tempMap.highlightTransform.renderer.enabled = true;
		}

		tempuia = grenadebutton.GetComponent<UIActionBtn>();
		tempuia.Hide(false);
		AnimateButton tempGrenade = grenadebutton.transform.GetComponent<AnimateButton> ();
		// The grenade highlight returns only when the level has grenades.
		if (LevelStatics.IsGrenades() && (tempGrenade != null) && (tempGrenade.highlightTransform != null))
		{
			tempGrenade.highlightTransform.renderer.enabled = true;
		} 

		tempuia = bazookabutton.GetComponent<UIActionBtn>();
		tempuia.Hide(false);

		tempuia = airstrikebutton.GetComponent<UIActionBtn>();
		tempuia.Hide(false);

		commandPointsBarInGameButtons.Show ();
	}

	/// <summary>
	/// Changes weapon only in levels that allow more than one special weapon.
	/// </summary>
	private void SwapBetweenGranadeAndBazooka()
	{
		if (LevelStatics.IsMultipleSpecialWeapons ()) {
						soldierShoot.ChangeActiveAmmunition ();		
				}
	}

	// 1) Map Button Clicked Send Message
	public void MapClicked()
	{
		// In the boot camp level the tutorial text and background are hidden before the map opens.
		if (Application.loadedLevelName == "boot_camp") {
			BootCamp bc = GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<BootCamp>();
			bc.HideTextAndBackground();
		}
		// Without a MapMove nothing is hidden and no map opens. Otherwise the title is the
		// "TUTORIAL" text in boot camp, or "<level>. <title>" elsewhere: nextLevel 3 gives "3. "
		// plus the LEVEL_3_TITLE text.
		if (mapMove != null) {
						HideAllButtons (); //minimizing UI
						if (Application.loadedLevelName == "boot_camp") {
							mapMove.ShowMap (TextManager.GetText ("TUTORIAL"), GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<LevelEndCheck>().levelEndMode, 0.0f);
						} else {
							mapMove.ShowMap (MenuProperties.nextLevel + ". " + TextManager.GetText ("LEVEL_" + MenuProperties.nextLevel + "_TITLE"), GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<LevelEndCheck>().levelEndMode, 0.0f);
						}
				}
	}

	// 2B) Grenade Button Clicked Send Message
	private void GranadeClicked()
	{
		soldierShoot.activeAmmunition = Ammunition.AmmunitionType.Grenade;
	}
	
	// 2D) Bazooka Button Clicked Send Message
	private void BazookaClicked()
	{
		soldierShoot.activeAmmunition = Ammunition.AmmunitionType.Bazooka;
	}

	// 2E) Air Strike Button Clicked Send Message
	private void AirStrikeClicked()
	{
		soldierShoot.activeAmmunition = Ammunition.AmmunitionType.AirStrike;
	}
	
	private void HideLearningScreen()
	{		
		// Does nothing when no learning background is assigned.
		if (learningBackground != null) {
			learningBackground.GetComponent<Learning> ().HideLearningScreen ();
		}
	}

	private void HideMap()
	{
		if (mapMove != null)
		{
			mapMove.HideMap ();
		}
	}

	/// <summary>
	/// Closes the map and asks MapMove to show the HQ on its next update, doing nothing when there
	/// is no MapMove.
	/// </summary>
	private void HideMapAndShowHq()
	{
		if (mapMove != null)
		{
			mapMove.HideMap();
			mapMove.ShowHqOnUpdate();
		}
	}

	private void IntelPackClicked()
	{
		HideMapAndShowHq();

	}
}
