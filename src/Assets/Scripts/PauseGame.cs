/*
 * Freezes game time by setting Time.timeScale to 0, and on unpause sets it back to exactly 1.
 */
using UnityEngine;

public static class PauseGame
{
	private static bool isPaused = false;

	public static void Pause()
	{
		isPaused = true;
		Time.timeScale = 0f;
	}

	public static void Unpause()
	{
		isPaused = false;
		Time.timeScale = 1f;
	}

	public static bool IsPaused()
	{
		return isPaused;
	}
}
