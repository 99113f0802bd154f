// Stand-in for the Prime31 Flurry plugin for Android: analytics sessions and events, recorded.
using System.Collections.Generic;

public class FlurryAndroid
{
	public class LoggedEvent
	{
		public string name;
		public Dictionary<string, string> parameters;
		public bool isTimed;
	}

	public static readonly List<string> StartedSessions = new List<string>();
	public static int EndedSessions;
	public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

	public static void onStartSession(string apiKey)
	{
		StartedSessions.Add(apiKey);
	}

	public static void onEndSession()
	{
		EndedSessions++;
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		LoggedEvent logged = new LoggedEvent();
		logged.name = eventName;
		logged.parameters = new Dictionary<string, string>(parameters);
		logged.isTimed = isTimed;
		Events.Add(logged);
	}
}
