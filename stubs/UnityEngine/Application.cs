// Stand-in for the Unity engine (UnityEngine): application, player preferences and the debug log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		/// <summary>
		/// Only Android is defined in this stub, unlike Unity's full list of platforms.
		/// </summary>
		Android
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English
	}

	public sealed class Application
	{
		public static RuntimePlatform platform
		{
			get { return EngineLoop.Platform; }
		}

		public static NetworkReachability internetReachability
		{
			get { return EngineLoop.InternetReachability; }
		}

		public static SystemLanguage systemLanguage
		{
			// Always English in this stub; Unity reports the device's language.
			get { return SystemLanguage.English; }
		}

		public static int targetFrameRate
		{
			get { return EngineLoop.targetFrameRate; }
			set { EngineLoop.targetFrameRate = value; }
		}

		// PERSISTENT_DATA_PATH when set, else a folder in the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			// Only records the URL in this stub; Unity opens it.
			EngineLoop.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			EngineLoop.Quit();
		}

		public static void CaptureScreenshot(string filename)
		{
			// Only records the file name in this stub, and no image is written, unlike Unity.
			EngineLoop.Screenshots.Add(filename);
		}

		// At the end of the frame, or at once outside one.
		public static void LoadLevel(string name)
		{
			EngineLoop.LoadLevel(name, EngineLoop.SceneIndex(name));
		}

		public static void LoadLevel(int index)
		{
			EngineLoop.LoadLevel(EngineLoop.SceneName(index), index);
		}

		public static string loadedLevelName
		{
			get { return EngineLoop.loadedLevelName; }
		}

		public static int loadedLevel
		{
			get { return EngineLoop.loadedLevel; }
		}
	}

	// Kept in PlayerPrefs.txt under Application.persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		internal static void Load()
		{
			values = new Dictionary<string, object>();
			file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (!File.Exists(file))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i":
						values[key] = int.Parse(text, CultureInfo.InvariantCulture);
						break;
					case "f":
						values[key] = float.Parse(text, CultureInfo.InvariantCulture);
						break;
					default:
						values[key] = text;
						break;
				}
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					Load();
				}
				return values;
			}
		}

		static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(kind + "\t" + Escape(pair.Key) + "\t" + Escape(text));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, lines, new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
				{
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Write();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save()
		{
			Write();
		}
	}

	// Appended to EngineLoop.Log, not printed.
	public sealed class Debug
	{
		public static void Log(object message)
		{
			EngineLoop.Log.Add(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			EngineLoop.Log.Add("Error: " + (message == null ? "Null" : message.ToString()));
		}
	}
}
