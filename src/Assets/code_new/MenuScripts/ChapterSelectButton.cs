using UnityEngine;

// On each chapter button of ChapterSelect: its chapter's number normal when chosen, else faded; a click chooses it
// and opens the scene again, so that LevelSelectLogic shows its levels.
public class ChapterSelectButton : MonoBehaviour {

	public int chapter;

	void Start () {
		if(chapter == MenuProperties.selectedChapter)
		{
			GetComponentInChildren<ChapterSelectNumber>().UseNormalNumber();
		}
		else
		{
			GetComponentInChildren<ChapterSelectNumber>().UseFadedNumber();
		}
	}

	void OnClick () {
		MenuProperties.selectedChapter = chapter;
		// Reloading the scene runs Start again on every button, which moves the normal number to
		// the new choice.
		Application.LoadLevel("ChapterSelect");
	}
}
