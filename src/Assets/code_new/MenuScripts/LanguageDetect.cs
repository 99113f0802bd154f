/*
 * Returns the system language's name when it is in shippedLanguages and English otherwise; since
 * only English is listed, every other system language falls back to English.
 */
using UnityEngine;

public static class LanguageDetect
{
	private const string defaultLanguage = "English";

	// Languages with a file under Resources/Languages/
	private static readonly SystemLanguage[] shippedLanguages = { SystemLanguage.English };

	public static string getLanguageFileFromAutoDetect()
	{
		SystemLanguage language = Application.systemLanguage;
		for (int i = 0; i < shippedLanguages.Length; i++)
		{
			if (shippedLanguages[i] == language)
			{
				return language.ToString();
			}
		}
		return defaultLanguage;
	}
}
