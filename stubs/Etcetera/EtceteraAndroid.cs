// Stand-in for the Prime31 Etcetera plugin for Android: native alerts and ad calls, recorded for the host to show.
using System.Collections.Generic;

public class EtceteraAndroid
{
	public class Alert
	{
		public string title;
		public string message;
		public string[] buttons;
	}

	public static readonly List<Alert> ShownAlerts = new List<Alert>();
	public static readonly List<Alert> OpenAlerts = new List<Alert>();
	public static bool BannerAdsShown;
	public static int InterstitialAdsShown;

	// The alert on top, waiting for a button; null when none is open.
	public static Alert CurrentAlert
	{
		get { return OpenAlerts.Count > 0 ? OpenAlerts[OpenAlerts.Count - 1] : null; }
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(title, message, new string[] { positiveButton });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(title, message, new string[] { positiveButton, negativeButton });
	}

	public static void ShowBannerAds()
	{
		BannerAdsShown = true;
	}

	public static void HideBannerAds()
	{
		BannerAdsShown = false;
	}

	public static void ShowInterstitialAds()
	{
		InterstitialAdsShown++;
	}

	private static void Show(string title, string message, string[] buttons)
	{
		Alert alert = new Alert();
		alert.title = title;
		alert.message = message;
		alert.buttons = buttons;
		ShownAlerts.Add(alert);
		OpenAlerts.Add(alert);
	}
}
