/*
 * Keeps the map panel at zero scale until ShowMap is called. After a delay, ShowMap fills in the
 * title and one line per objective, restores the panel's scale and pauses the game. HideMap and
 * ShowHqOnUpdate only raise flags, and the next Update hides the panel and either opens the HQ
 * store or resumes play. The showHq flag stays raised until a hide uses it.
 */
using UnityEngine;
using System.Collections;

public class MapMove : MonoBehaviour
{
	public SpriteText titleText;
	public SpriteText objectivesText;

	private Vector3 shownScale;
	private bool isHiding;
	private bool showHq;

	void Awake()
	{
		// The scale is saved before it is set to zero, so that WaitToShow can restore it.
		shownScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}

	public void ShowMap(string title, LevelEndCheck.LevelEndModes[] modes, float delay)
	{
		StartCoroutine(WaitToShow(title, modes, delay));
	}

	private IEnumerator WaitToShow(string title, LevelEndCheck.LevelEndModes[] modes, float seconds)
	{
		yield return new WaitForSeconds(seconds);

		string objectives = string.Empty;
		for (int i = 0; i < modes.Length; i++)
		{
			// Two modes give two lines, each made of "- " and the text under END_ followed by the
			// mode's name, with one newline between them and none at the end.
			objectives += (i > 0 ? "\n" : string.Empty) + "- " + TextManager.GetText("END_" + modes[i]);
		}

		titleText.Text = title;
		objectivesText.Text = objectives;
		transform.localScale = shownScale;

		PauseGame.Pause();
	}

	public void HideMap()
	{
		isHiding = true;
	}

	public void ShowHqOnUpdate()
	{
		showHq = true;
	}

	void Update()
	{
		if (!isHiding)
		{
			return;
		}

		isHiding = false;
		transform.localScale = Vector3.zero;

		// The HQ path never calls Unpause, so the game stays paused behind the store.
		if (showHq)
		{
			showHq = false;
			GameObject.FindGameObjectWithTag("Features").GetComponent<PauseMenu>().ShowPauseMenu();
			((InGameMenuMove)FindObjectsOfType(typeof(InGameMenuMove))[0]).ShowHQ(0f);
			((InGameMenu)FindObjectsOfType(typeof(InGameMenu))[0]).FillList();
		}
		else
		{
			PauseGame.Unpause();
			GameObject.Find("ButtonActions").GetComponent<InGameButtons>().ShowHiddenedButtons();
			foreach (GameButtons gameButtons in FindObjectsOfType(typeof(GameButtons)))
			{
				gameButtons.ActivateButtons();
			}

			if (Application.loadedLevelName == "boot_camp")
			{
				GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<BootCamp>().ShowTextAndBackground();
			}
		}
	}
}
