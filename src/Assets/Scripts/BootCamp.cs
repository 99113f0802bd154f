using UnityEngine;

public class BootCamp : MonoBehaviour
{
	public Transform text;
	public Transform background;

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
