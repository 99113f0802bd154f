using UnityEngine;

public class BriefingManager : MonoBehaviour {
	public int activeMenu; //Tells the awake() method which parent should be active
	public int runStack;
		
	// Use this for initialization
	void Start () {
		// For campaign levels after the first, a negative last selection means none was made yet.
		// It defaults to the previous level's stars minus one, so 3 stars gives index 2. Both
		// branches set the same value; a failure only clears the flag.
		if( MenuProperties.nextLevel > 1 && !MenuProperties.isSingleMission) {
			//Fixed level stars
			if( MenuProperties.lastDifficultSelection < 0 ) {
				//Set difficulty same as last star difficulty for next level
				MenuProperties.lastDifficultSelection = MenuProperties.GetLevelStars( MenuProperties.nextLevel - 2 ) - 1;
			}
			
			if( MenuProperties.didLastMissionFail ) {
				MenuProperties.didLastMissionFail = false;
				//Set level select to previous difficult since we failed
				transform.FindChild("BriefingInit").GetComponent<BriefingMenu>().selectedDifficultyLevel = MenuProperties.lastDifficultSelection;
			} else {
				//Set select to last chosen level , since it got all stars
				transform.FindChild("BriefingInit").GetComponent<BriefingMenu>().selectedDifficultyLevel = MenuProperties.lastDifficultSelection;
			}
		}
		
		if( MenuProperties.nextLevel == 1 ) {
			if( MenuProperties.lastDifficultSelection < 0 ) {
				MenuProperties.lastDifficultSelection = 0;
			}
			transform.FindChild("BriefingInit").GetComponent<BriefingMenu>().selectedDifficultyLevel = MenuProperties.lastDifficultSelection;
		}
		
		if( MenuProperties.isSingleMission ) {
			//Fixed level stars
			int stars = MenuProperties.GetLevelStars( MenuProperties.nextLevel - 1 ); //-1 is where we start
			if( stars > 3 ) stars = 3;
			// Clamped to 1..3 before subtracting one, so the index is always 0 to 2: 0 stars gives
			// 0, 5 gives 2.
			if( stars <= 1 ) stars = 1; //if the level is the first on, it has no star. so it cannot be fixed level and we want to set it to medium
			transform.FindChild("BriefingInit").GetComponent<BriefingMenu>().selectedDifficultyLevel = stars - 1;
		}	
		
		activeMenu = MenuProperties.briefingState;
		MenuProperties.lastBriefingSingleMission = MenuProperties.isSingleMission;
	}
	
	void LateUpdate () {
		//Prevent the menu from refreshing on awake()
		if( runStack < 1 ) {
			runStack++;
		} else {
			if( activeMenu == 0 ) {
				transform.FindChild("Briefing").position = new Vector3 (0,0,0);
				transform.FindChild("Store").position = new Vector3 (0,100000,0);
			} else {
				transform.FindChild("Briefing").position = new Vector3 (0,100000,0);
				transform.FindChild("Store").position = new Vector3 (0,0,0);
			}
		}
	}
	
	// BUTTON INPUT METHODS
	private void ChangeToBriefing() {
		activeMenu = 0;
		MenuProperties.briefingState = 0;
		
		GameObject.Find("BuyStuff").GetComponent<BriefingBuyStuff>().ResetSelection();	
	}
}
