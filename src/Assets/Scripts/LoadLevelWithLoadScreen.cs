using UnityEngine;

public static class LoadLevelWithLoadScreen
{
	// Starts a level (mission, boot camp or zombie level) by its build index
	public static void Level(int levelIndex)
	{
		Object[] loadingScreens = Object.FindObjectsOfType(typeof(ShowLoading));
		if (loadingScreens.Length > 0)
		{
			((ShowLoading)loadingScreens[0]).ShowLoader();
		}
		LevelStatics.ResetLevelStatics();
		Application.LoadLevel(levelIndex);
	}
}
