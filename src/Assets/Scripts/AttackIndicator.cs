/*
 * Shows or hides an indicator object, and records the state in isShown even when no indicator is
 * assigned.
 */
using UnityEngine;

public class AttackIndicator : MonoBehaviour
{
	public Transform indicator;
	public bool isShown;

	public void Show()
	{
		SetShown(true);
	}

	public void Hide()
	{
		SetShown(false);
	}

	private void SetShown(bool show)
	{
		isShown = show;
		if (indicator != null)
		{
			indicator.gameObject.SetActiveRecursively(show);
		}
	}
}
