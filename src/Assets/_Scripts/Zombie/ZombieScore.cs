/*
 * Holds the current score and high score in static fields. The high score changes only through
 * SetHighScore; DidWeGetNewHighScore only compares the two.
 */
using UnityEngine;

public static class ZombieScore
{
	private static long score = 0;
	private static long highScore = 0;

	public static long GetScore()
	{
		return score;
	}

	public static void AddScore(long amount)
	{
		score += amount;
	}

	public static void ResetScore()
	{
		score = 0;
	}

	public static long GetHighScore()
	{
		return highScore;
	}

	public static void SetHighScore(long newHighScore)
	{
		highScore = newHighScore;
	}

	public static bool DidWeGetNewHighScore()
	{
		return score > highScore;
	}
}
