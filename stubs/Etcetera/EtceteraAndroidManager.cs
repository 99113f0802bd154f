// Stand-in for the Prime31 Etcetera plugin for Android: the manager that reports alert answers.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	// The user taps a button of the current alert: it closes and its text is reported; false when no open alert has it.
	public static bool AnswerAlert(string buttonText)
	{
		EtceteraAndroid.Alert alert = EtceteraAndroid.CurrentAlert;
		if (alert == null || Array.IndexOf(alert.buttons, buttonText) < 0)
		{
			return false;
		}
		EtceteraAndroid.OpenAlerts.Remove(alert);
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(buttonText);
		}
		return true;
	}
}
