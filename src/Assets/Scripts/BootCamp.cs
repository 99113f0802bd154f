using UnityEngine;

public class BootCamp : MonoBehaviour
{
	public Transform text;
	public Transform background;

	// The boot camp won opens the campaign (MainMenu reads the flag; the debrief saves it).
	void Update()
	{
		if (LevelStatics.isMissionPlayedSuccessfully)
		{
			MenuProperties.isTutorialAccomplished = true;
		}
	}

	public void ShowTextAndBackground()
	{
		text.gameObject.SetActiveRecursively(true);
		background.gameObject.SetActiveRecursively(true);
	}

	public void HideTextAndBackground()
	{
		text.gameObject.SetActiveRecursively(false);
		background.gameObject.SetActiveRecursively(false);
	}
}
