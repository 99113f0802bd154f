/*
 * Shows one notification at a time on a child SpriteText and clears it when its time runs out.
 * Each call replaces the text and restarts the countdown. The heading is a localized text chosen
 * by the notification type, with objective lines below it for some kinds.
 */
using UnityEngine;

public class NotificationManagerEZ : MonoBehaviour
{
	public enum NotificationTypeEZ
	{
		MissionStart,
		MissionSuccess,
		MissionFail,
		ObjectiveMet,
		GoToExtraction,
		HostagesKilled,
		JournalistsKilled
	}

	/// <summary>
	/// Indexed by (int)NotificationTypeEZ, so the entries must stay in the enum's order.
	/// </summary>
	private static readonly string[] textKeys =
	{
		"NOTIFICATION_MISSION_START",
		"NOTIFICATION_MISSION_SUCCESS",
		"NOTIFICATION_MISSION_FAIL",
		"NOTIFICATION_OBJECTIVE_MET",
		"NOTIFICATION_GO_TO_EXTRACTION",
		"NOTIFICATION_HOSTAGES_KILLED",
		"NOTIFICATION_JOURNALISTS_KILLED"
	};

	private SpriteText notificationText;
	private float visibleTimeCounter;

	void Awake()
	{
		notificationText = GetComponentInChildren<SpriteText>();
		// Starts empty so nothing shows before the first notification; a SpriteText must exist
		// among the children.
		notificationText.Text = string.Empty;
	}

	void Update()
	{
		if (visibleTimeCounter > 0)
		{
			visibleTimeCounter -= Time.deltaTime;

			// A visibleTime of 0 or less never starts the countdown, so that text stays until the
			// next notification replaces it.
			if (visibleTimeCounter <= 0)
			{
				notificationText.Text = string.Empty;
			}
		}
	}

	public void ShowNotification(NotificationTypeEZ type, float visibleTime)
	{
		Show(type, visibleTime, string.Empty);
	}

	public void ShowNotificationMissionStart(NotificationTypeEZ type, float visibleTime, LevelEndCheck.LevelEndModes[] modes)
	{
		string objectives = string.Empty;

		for (int i = 0; i < modes.Length; i++)
		{
			// Each objective goes on its own line: two modes give two lines, each starting with "-
			// ".
			objectives += (i > 0 ? "\n" : string.Empty) + ObjectiveText(modes[i]);
		}

		Show(type, visibleTime, objectives);
	}

	public void ShowNotificationObjectiveMet(NotificationTypeEZ type, float visibleTime, LevelEndCheck.LevelEndModes mode)
	{
		Show(type, visibleTime, ObjectiveText(mode));
	}

	public void ShowNotificationGoToExtraction(NotificationTypeEZ type, float visibleTime, LevelEndCheck.LevelEndModes mode)
	{
		// None adds no objective line, leaving only the heading.
		Show(type, visibleTime, mode == LevelEndCheck.LevelEndModes.None ? string.Empty : ObjectiveText(mode));
	}

	private string ObjectiveText(LevelEndCheck.LevelEndModes mode)
	{
		// The text key is END_ followed by the enum member's name.
		return "- " + TextManager.GetText("END_" + mode);
	}

	private void Show(NotificationTypeEZ type, float visibleTime, string details)
	{
		notificationText.Text = TextManager.GetText(textKeys[(int)type]) + (details.Length > 0 ? "\n" + details : string.Empty);
		visibleTimeCounter = visibleTime;
	}
}
