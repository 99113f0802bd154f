// Stand-in for the achievements and leaderboards service behind the game's AchievementAgent: what is submitted and shown, recorded.
using System.Collections.Generic;

public static class AchievementAgent
{
	public enum AchievementType
	{
		INTO_THE_FREY,
		OVER_THE_HILL,
		COMING_HOME,
		ARE_YOU_TRYING,
		DIVERSE_TACTICS
	}

	public enum ZombieAchievementType
	{
		STRENGTH_IN_NUMBERS,
		GATE_CRASHER
	}

	public static readonly List<AchievementType> Submitted = new List<AchievementType>();
	public static readonly List<ZombieAchievementType> SubmittedZombie = new List<ZombieAchievementType>();
	public static int ZombieChickenKills;
	public static int ZombieLazaruses;
	public static int AchievementsShown;
	public static int ZombieLeaderboardsShown;

	public static void SubmitAchievement(AchievementType achievement)
	{
		Submitted.Add(achievement);
	}

	public static void SubmitAchievement(ZombieAchievementType achievement)
	{
		SubmittedZombie.Add(achievement);
	}

	public static void ShowAchievements()
	{
		AchievementsShown++;
	}

	public static void ShowZombieLeaderboards()
	{
		ZombieLeaderboardsShown++;
	}

	public static void ZombieChickenKill()
	{
		ZombieChickenKills++;
	}

	public static void ZombieLazarus()
	{
		ZombieLazaruses++;
	}
}
