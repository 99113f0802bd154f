/*
 * Loads one language file into a key-to-text table and answers lookups from it, giving back the
 * key itself when no text is found, so an untranslated label shows its key. Each load replaces the
 * whole table, so no key from an earlier language lingers.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TextManager
{
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	// Language file: Resources/Languages/<languageFile>.txt, one KEY=value a line, \n in a value is a line break
	public static void LoadLanguage(string languageFile)
	{
		texts = new Dictionary<string, string>();
		TextAsset asset = (TextAsset)Resources.Load("Languages/" + languageFile, typeof(TextAsset));
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			int separator = line.IndexOf('=');
			// A separator above zero skips lines with no '=' and lines whose key would be empty. A
			// repeated key keeps its last value.
			if (separator > 0)
			{
				// Only the key is trimmed; spaces after the '=' stay in the value.
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
			}
		}
	}

	public static string GetText(string key)
	{
		string text;
		if (texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
