/*
 * Turns a click on one of the ten level slots into a level choice, then opens the briefing scene.
 * It also pushes the chapter select screen so that going back returns there.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour {
	
	public int id = -1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnClick () {
		// The id is the zero-based slot within the chapter. For example, chapter 1 and slot 3 give
		// index 13, and with levelProgress 14 that is the newest level, so the run continues as a
		// campaign. Any lower index is played as a single mission.
		int currentChapter = MenuProperties.selectedChapter;
		int nextLevelToLoad = 10 * currentChapter + id;
		if(nextLevelToLoad >= MenuProperties.levelProgress - 1)
		{
			MenuProperties.isSingleMission = false;	
		}
		else
		{
			MenuProperties.isSingleMission = true;
		}

		// nextLevel is one-based, so index 13 loads level 14; campaignProgress is moved to the
		// same value.
		MenuProperties.nextLevel = nextLevelToLoad + 1;
		MenuProperties.campaignProgress = MenuProperties.nextLevel;
		MenuProperties.pushMenu("ChapterSelect");
		Application.LoadLevel("Briefing");
	}
}
