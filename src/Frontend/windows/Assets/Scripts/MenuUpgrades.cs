/*
 * Runs the upgrade shop screen from OnGUI. Each pass rewrites the Command Points and Dog Tags
 * counters in two child GUIText objects, then draws a three-column grid of purchase buttons plus
 * Buy Points and Back. Most left and middle buttons charge command points through
 * UseCommandPoints, and the right column charges dog tags through UseDogTags; each purchase is
 * recorded with PlayerPurchasedStuff.AddItem. Availability is read from PlayerPurchasedStuff just
 * before each button is drawn. Nothing is cached between passes, so all state lives in those
 * static classes.
 */
using UnityEngine;

public class MenuUpgrades : MonoBehaviour
{
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnGUI ()
	{
		// Both children, MoneyAmount and DogTagsAmount, must exist under this transform with a
		// GUIText attached; if either is missing, Find or guiText returns null and the next line
		// throws.
		Transform pointsTextTransform = transform.Find ("MoneyAmount");
		pointsTextTransform.gameObject.guiText.text = string.Empty;
		
		Transform dogTagsTextTransform = transform.Find ("DogTagsAmount");
		dogTagsTextTransform.gameObject.guiText.text = string.Empty;

		// The counters are blanked before this check, so while MenuProperties.showBuyCP is set
		// they stay empty, and the early return draws no buttons at all, Back included.
		if (MenuProperties.showBuyCP) {
			return;
		}

		// The counters are rebuilt from CommandPoints and DogTags on every OnGUI call rather than
		// cached.
		pointsTextTransform.gameObject.guiText.text = "Command Points: " + CommandPoints.GetCommandPoints ();
		dogTagsTextTransform.gameObject.guiText.text = "Dog Tags: " + DogTags.GetDogTags ();


		// Each specialist row follows the same pattern: read availability, build a label with the
		// price from UseCommandPoints.getPrice, and replace it with full when the item cannot be
		// taken. The button stays clickable either way.
		bool isEnabled = PlayerPurchasedStuff.isSpecialistAvailable (PlayerPurchasedStuff.ItemType.machineGunner);
		string name = "Machine Gunner (" + UseCommandPoints.getPrice ("MachineGunner") + "CP)";
		if (!isEnabled) {
			name = "full";
		}

		if (GUI.Button (new Rect (0.025f * Screen.width, 0.05f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			// Enough command points and the isEnabled value from above both gate the click, so a
			// full row does nothing. buyItem charges first, and AddItem records the specialist
			// only after that call returns.
			if (UseCommandPoints.enougCP ("MachineGunner") && isEnabled) {
				UseCommandPoints.buyItem ("MachineGunner", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.machineGunner);
			}
		}
		
		// Rows sit 0.15 of screen height apart, at 0.05, 0.2, 0.35, 0.5 and 0.65. Each is 0.1
		// tall, which leaves a 0.05 gap between buttons.
		isEnabled = PlayerPurchasedStuff.isSpecialistAvailable (PlayerPurchasedStuff.ItemType.deltaForce);
		name = "Delta Force (" + UseCommandPoints.getPrice ("DeltaForce") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.025f * Screen.width, 0.2f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("DeltaForce") && isEnabled) {
				UseCommandPoints.buyItem ("DeltaForce", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.deltaForce);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isSpecialistAvailable (PlayerPurchasedStuff.ItemType.medic);
		name = "Medic (" + UseCommandPoints.getPrice ("Medic") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.025f * Screen.width, 0.35f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("Medic") && isEnabled) {
				UseCommandPoints.buyItem ("Medic", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.medic);
			}
		}
		
		// Extra soldier is gated by IsSpecialistBought rather than isSpecialistAvailable, so once
		// it has been bought at all, the row reads full.
		isEnabled = !PlayerPurchasedStuff.IsSpecialistBought(PlayerPurchasedStuff.ItemType.extraSoldier);
		name = "Extra soldier (" + UseCommandPoints.getPrice ("ExtraSoldier") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.025f * Screen.width, 0.5f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
				if (UseCommandPoints.enougCP ("ExtraSoldier") && isEnabled) {
				UseCommandPoints.buyItem ("ExtraSoldier", false);
					PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.extraSoldier);
			}
		}
		
		// CP2 and XP2 share the last left row as two buttons 0.13 wide, at x 0.025 and 0.195. They
		// end at 0.325, the same right edge as the 0.3-wide buttons above.
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.cp2);
		name = "CP2"; 
		if (!isEnabled) {
			name = "full";
		}
		// This click goes straight to AddItem with no UseCommandPoints call, and the label shows
		// no price.
		if (GUI.Button (new Rect (0.025f * Screen.width, 0.65f * Screen.height, 0.13f * Screen.width, 0.1f * Screen.height), name)) {
			PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.cp2);
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.xp2);
		name = "XP2"; 
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.195f * Screen.width, 0.65f * Screen.height, 0.13f * Screen.width, 0.1f * Screen.height), name)) {
			PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.xp2);
		}
		
		
		//right side
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.magazine);
		// The middle column starts at 0.35 of screen width and follows the left column's pattern,
		// with availability taken from isUpgradeAvailable.
		name = "Magazine (" + UseCommandPoints.getPrice ("Magazine") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.35f * Screen.width, 0.05f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("Magazine") && isEnabled) {
				UseCommandPoints.buyItem ("Magazine", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.magazine);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.scope);
		name = "Scope (" + UseCommandPoints.getPrice ("Scope") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.35f * Screen.width, 0.2f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("Scope") && isEnabled) {
				UseCommandPoints.buyItem ("Scope", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.scope);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.heavyBarrel);
		name = "Heavy Barrel (" + UseCommandPoints.getPrice ("HeavyBarrel") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.35f * Screen.width, 0.35f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("HeavyBarrel") && isEnabled) {
				UseCommandPoints.buyItem ("HeavyBarrel", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.heavyBarrel);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.lightArmor);
		name = "Light Armor (" + UseCommandPoints.getPrice ("LightArmor") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.35f * Screen.width, 0.5f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("LightArmor") && isEnabled) {
				UseCommandPoints.buyItem ("LightArmor", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.lightArmor);
			}
		}

		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.heavyArmor);
		name = "Heavy Armor (" + UseCommandPoints.getPrice ("HeavyArmor") + "CP)";
		if (!isEnabled) {
			name = "full";
		}
		if (GUI.Button (new Rect (0.35f * Screen.width, 0.65f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseCommandPoints.enougCP ("HeavyArmor") && isEnabled) {
				UseCommandPoints.buyItem ("HeavyArmor", false);
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.heavyArmor);
			}
		}


		//right side dogtags 
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.bootCampTraining);
		// Dog tag rows have three labels: the price when available, full when unavailable because
		// the item is already bought, and not available when unavailable without having been
		// bought.
		name = "BootCampTraining (" + UseDogTags.GetPrice("BootCampTraining") + "DT)"; 
		if (!isEnabled && PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.bootCampTraining)) {
			name = "full";
		} else if (!isEnabled) {
			name = "not available";
		}
		// Middle buttons span x 0.35 to 0.65, and this column starts at 0.675, so the gap between
		// columns is 0.025, the same as the left margin.
		if (GUI.Button (new Rect (0.675f * Screen.width, 0.05f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
				// Dog tag purchases use UseDogTags for both the funds check and the charge, and
				// still record the item through PlayerPurchasedStuff.AddItem.
				if (UseDogTags.EnougDT("BootCampTraining") && isEnabled) {
				UseDogTags.BuyItem("BootCampTraining");
					PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.bootCampTraining);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.infantryTraining);
		name = "InfantryTraining (" + UseDogTags.GetPrice("InfantryTraining") + "DT)";
		if (!isEnabled && PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.infantryTraining)) {
			name = "full";
		} else if (!isEnabled) {
			name = "not available";
		}
		if (GUI.Button (new Rect (0.675f * Screen.width, 0.2f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
				if (UseDogTags.EnougDT("InfantryTraining") && isEnabled) {
				UseDogTags.BuyItem("InfantryTraining");
					PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.infantryTraining);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.marineTraining);
		name = "MarineTraining (" + UseDogTags.GetPrice("MarineTraining") + "DT)";
		if (!isEnabled && PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.marineTraining)) {
			name = "full";
		} else if (!isEnabled) {
			name = "not available";
		}
		if (GUI.Button (new Rect (0.675f * Screen.width, 0.35f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
				if (UseDogTags.EnougDT("MarineTraining") && isEnabled) {
				UseDogTags.BuyItem("MarineTraining");
					PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.marineTraining);
			}
		}
		
		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.rangerTraining);
		name = "RangerTraining (" + UseDogTags.GetPrice("RangerTraining") + "DT)";
		if (!isEnabled && PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.rangerTraining)) {
			name = "full";
		} else if (!isEnabled){
			name = "not available";
		}
		if (GUI.Button (new Rect (0.675f * Screen.width, 0.5f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
				if (UseDogTags.EnougDT("RangerTraining") && isEnabled) {
				UseDogTags.BuyItem("RangerTraining");
					PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.rangerTraining);
			}
		}

		isEnabled = PlayerPurchasedStuff.isUpgradeAvailable (PlayerPurchasedStuff.ItemType.specOpsTraining);
		name = "SpecOpsTraining (" + UseDogTags.GetPrice("SpecOpsTraining") + "DT)"; 
		if (!isEnabled && PlayerPurchasedStuff.IsUpgradeBought(PlayerPurchasedStuff.ItemType.specOpsTraining)) {
			name = "full";
		} else if (!isEnabled){
			name = "not available";
		}
		if (GUI.Button (new Rect (0.675f * Screen.width, 0.65f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), name)) {
			if (UseDogTags.EnougDT("SpecOpsTraining") && isEnabled) {
				UseDogTags.BuyItem("SpecOpsTraining");
				PlayerPurchasedStuff.AddItem (PlayerPurchasedStuff.ItemType.specOpsTraining);
			}
		}
		
		
		
		// As in MenuStartMission, pushMenu runs before LoadLevel when leaving for another menu
		// scene, while Back below calls popMenu.
		if (GUI.Button (new Rect (0.2f * Screen.width, Screen.height - 0.2f * Screen.height, 0.15f * Screen.width, 0.1f * Screen.height), "Buy Points")) {
			MenuProperties.pushMenu ();
			Application.LoadLevel ("MenuRealMoney");
		}

		// Back sits at 0.8 of screen width and height and is 0.1 wide, the same spot used in the
		// other menu scripts.
		if (GUI.Button (new Rect (Screen.width - 0.2f * Screen.width, Screen.height - 0.2f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), "Back")) {
			MenuProperties.popMenu ();
		}
	}
}
