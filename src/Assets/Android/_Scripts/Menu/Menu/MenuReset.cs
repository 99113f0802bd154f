/*
 * Draws a reset screen with immediate-mode GUI. OnGUI places two localized labels and four buttons
 * at fractions of the screen size, so the layout scales with resolution. Yes wipes the save and
 * the soldiers, the two Unlock buttons wipe and then write a preset progress, and Back only leaves
 * the menu.
 */
using UnityEngine;

public class MenuReset : MonoBehaviour{
	
	string question;
	string warning;
	
	/// <summary>
	/// The texts are fetched once here rather than on every OnGUI call.
	/// </summary>
	void Start(){
		question = TextManager.GetText("RESET_QUESTION");
		warning = TextManager.GetText("RESET_WARNING");
	}
	
	void Update(){
	}
	
	private void OnGUI(){
		GUI.Label( new Rect(Screen.width * 0.25f, 0.3f * Screen.height, 0.5f * Screen.width, 0.05f * Screen.height), question);
		GUI.Label( new Rect(Screen.width * 0.25f, 0.35f * Screen.height, 0.7f * Screen.width, 0.05f * Screen.height), warning);
		
		// Resets both the save and the soldier data, then pops back to the previous menu without
		// writing anything new.
		if(GUI.Button( new Rect(Screen.width * 0.27f, Screen.height * 0.45f, 0.1f * Screen.width, 0.1f * Screen.height), "Yes") ){
			SaveSystem.Reset();
			SaveSystem.ResetSoldiers();
            MenuProperties.popMenu();
        }
		
		// Runs the same two resets as Yes, then sets progress to 11 and two stars on the first ten
		// entries. It adds 100000 command points, 5 dog tags and two training items, then saves
		// both the save and the soldiers before leaving.
		if(GUI.Button( new Rect(Screen.width * 0.27f, Screen.height * 0.7f, 0.15f * Screen.width, 0.1f * Screen.height), "Unlock 10") ){
			SaveSystem.Reset();
			SaveSystem.ResetSoldiers();
            MenuProperties.nextLevel = 11;
			MenuProperties.levelProgress = 11;
            MenuProperties.campaignProgress = 11;
            for (int i = 0; i < 10; i++) {
                MenuProperties.levelStars[i] = 2;
            }
            CommandPoints.AddCommandPoints(100000);
            DogTags.AddDogTags(5);
			
			PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.bootCampTraining);
            PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.infantryTraining);
			
			SaveSystem.Save();
			SaveSystem.SaveSoldiers();
            MenuProperties.popMenu();
		}

        // Same as Unlock 10, but with progress 21, stars on the first twenty entries and two more
        // training items.
        if (GUI.Button(new Rect(Screen.width * 0.47f, Screen.height * 0.7f, 0.15f * Screen.width, 0.1f * Screen.height), "Unlock 20")) {
            SaveSystem.Reset();
			SaveSystem.ResetSoldiers();
            MenuProperties.nextLevel = 21;
			MenuProperties.levelProgress = 21;
            MenuProperties.campaignProgress = 21;
            for (int i = 0; i < 20; i++) {
                MenuProperties.levelStars[i] = 2;
            }
            CommandPoints.AddCommandPoints(100000);
            DogTags.AddDogTags(5);

			PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.bootCampTraining);
            PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.infantryTraining);
            PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.marineTraining);
            PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.airborneTraining);
			
			SaveSystem.Save();
			SaveSystem.SaveSoldiers();
            MenuProperties.popMenu();
        }

        // Anchored one fifth of the screen in from the right and bottom edges.
        if (GUI.Button(new Rect(Screen.width - 0.2f * Screen.width, Screen.height - 0.2f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), "Back")) {
            MenuProperties.popMenu();
        }
	}
}
