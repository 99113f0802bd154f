// The soldier roster between missions (recruits, the best living soldiers, kills, XP, promotion, the dead) and dog tags per level.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoldierRosterTests : GameTest
{
	static SoldierStorage.SoldierData Veteran(int id, string name, float xp)
	{
		SoldierStorage.SoldierData soldier = new SoldierStorage.SoldierData { id = id, name = name, xp = xp };
		// Rank-dependent fields such as hit points follow from xp, so a veteran built from xp
		// alone needs this call to be complete.
		return SoldierStorage.SetDataValuesRelatedToRank(ref soldier);
	}

	// The briefing takes the best living soldiers and recruits the rest; the level's soldiers are that squad, so a kill,
	// a death and the XP earned in the level reach the right soldiers, whom the debrief saves.
	[Fact]
	public void MissionSquadComesFromTheRosterAndGoesBack()
	{
		StartGame();
		SoldierStorage.AddLivingSoldier(Veteran(0, "Able", 1000f));
		SoldierStorage.AddLivingSoldier(Veteran(1, "Baker", 15000f));
		EngineLoop.RegisterScene("Level1", 2, () =>
		{
			DebriefTests.BuildLevel();
			GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
			enemy.transform.position = new Vector3(100f, 0f, 0f);
			enemy.AddComponent<Health>().hitPoints = 30f;
			enemy.AddComponent<CharacterEnemy>().canShoot = false;
		});
		EngineLoop.RegisterScene("Debrief", DebriefTests.BuildDebrief);
		BriefingAndStoreTests.LoadBriefing();
		EzScene.Press("StartMission");

		// The roster holds only two living soldiers, so the third squad member is a recruit the
		// briefing creates.
		string recruit = SoldierStorage.activeSoldiers[2].name;
		// The best soldiers come first: Baker (15000 xp) before Able (1000 xp).
		Assert.Equal(new[] { "Baker", "Able" }, SoldierStorage.activeSoldiers.Take(2).Select(s => s.name));
		// The recruit's id follows the two ids already used, 0 and 1.
		Assert.Equal(2, SoldierStorage.activeSoldiers[2].id);
		CharacterSoldier able = DebriefTests.Squad("Able");
		GameObject enemy = GameObject.FindWithTag("Enemy");
		// Damage of 100 is well above a rookie's 30 hit points, so the recruit dies and the death
		// count becomes 1.
		DebriefTests.Squad(recruit).HitCharacter(100f, enemy.transform, false, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
		// Able's 100 damage kills the 30-hit-point enemy, so the kill is counted for Able.
		CountAreaDamage.HitTarget(enemy.transform, able.transform, 100f, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
		EngineLoop.RunSeconds(6f);

		Assert.Equal("Debrief", Application.loadedLevelName);
		Assert.Contains(FlurryAndroid.Events, e => e.name == "Level_1_GamePlay" && e.parameters.GetValueOrDefault("DEAD_COUNT") == "1");
		// Reloading from the save checks what the debrief stored, not what remains in memory.
		SaveSystem.LoadSoldiers();
		SoldierStorage.SoldierData fallen = Assert.Single(SoldierStorage.GetDeadSoldierList());
		Assert.Equal(recruit, fallen.name);
		Assert.Equal(0f, fallen.xp);
		// Both survivors earn the kill's XP plus the level-end XP, although only Able scored the
		// kill.
		float earned = GameSettings.GetXPValue(SoldierStorage.XPType.Enemy) + GameSettings.levelEndXP;
		// Sorting makes the check independent of the list's order.
		Assert.Equal(new[] { "Able 1 " + (1000f + earned), "Baker 0 " + (15000f + earned) }, SoldierStorage.GetLivingSoldierList().Select(s => s.name + " " + s.killCount + " " + s.xp).OrderBy(s => s));
		AssertNoScriptErrors();
	}

	// After a mission a soldier's rank, and with it his hit points, follows his XP.
	[Theory]
	[InlineData(1999f, SoldierStorage.SoldierRanks.Rookie, 30f)]
	[InlineData(2000f, SoldierStorage.SoldierRanks.Private, 36f)]
	[InlineData(5999f, SoldierStorage.SoldierRanks.Private, 36f)]
	[InlineData(6000f, SoldierStorage.SoldierRanks.Corporal, 42f)]
	[InlineData(12000f, SoldierStorage.SoldierRanks.Sergeant, 48f)]
	[InlineData(20000f, SoldierStorage.SoldierRanks.Lieutenant, 54f)]
	[InlineData(35000f, SoldierStorage.SoldierRanks.Captain, 60f)]
	[InlineData(60000f, SoldierStorage.SoldierRanks.Major, 66f)]
	[InlineData(99999f, SoldierStorage.SoldierRanks.Colonel, 72f)]
	[InlineData(100000f, SoldierStorage.SoldierRanks.General, 78f)]
	public void SoldierIsPromotedAtTheRanksXP(float xp, SoldierStorage.SoldierRanks rank, float hp)
	{
		// Only xp is set; the move to the living list derives rank and hit points, e.g. 6000 xp is
		// Corporal with 42 = 30 + 2 × 6.
		SoldierStorage.activeSoldiers = new[] { new SoldierStorage.SoldierData { xp = xp } };

		SoldierStorage.MoveActiveSoldiersToLiving();

		SoldierStorage.SoldierData soldier = Assert.Single(SoldierStorage.GetLivingSoldierList());
		Assert.Equal(rank, SoldierStorage.GetRank(soldier.xp));
		Assert.Equal(hp, soldier.hp);
	}

	// The briefing shows collected / original dog tags of a level: 30 levels with at most 3 tags each.
	[Theory]
	[InlineData(1, new int[0], 0, 1)]
	[InlineData(1, new[] { 0 }, 1, 1)]
	[InlineData(6, new[] { 1 }, 1, 2)]
	[InlineData(6, new[] { 0, 1, 2 }, 2, 2)]
	[InlineData(4, new[] { 0 }, 0, 0)]
	[InlineData(30, new[] { 1 }, 1, 2)]
	[InlineData(31, new[] { 0 }, 0, 0)]
	public void DogTagsAreCountedPerLevel(int level, int[] collectedTags, int collected, int original)
	{
		foreach (int tag in collectedTags)
		{
			DogTags.AddDogTagToIsCollected(level, tag);
		}

		// Levels 4 and 31 have no tags, so a tag collected there counts for nothing.
		Assert.Equal(original, DogTags.GetDogTagsOriginalCountInLevel(level));
		// Tag ids past a level's count are not counted: level 6 has 2 tags, so collecting 0, 1 and
		// 2 leaves 0.
		Assert.Equal(original - collected, DogTags.GetRemainingDogTagsInLevel(level));
		// Collecting in one level leaves another level's tags untouched.
		Assert.Equal(1, DogTags.GetRemainingDogTagsInLevel(level == 1 ? 2 : 1));
	}

	// A single mission's soldiers keep their faces across one visit to the store, then get new ones.
	[Fact]
	public void SingleMissionKeepsItsFacesOverAStoreVisit()
	{
		StartGame();
		MenuProperties.isSingleMission = true;
		MenuProperties.nextLevel = 12;
		LevelSoldiersBriefing briefing = new GameObject("Briefing").AddComponent<LevelSoldiersBriefing>();
		briefing.UpdateSoldierData(true);
		int[] faces = SoldierStorage.activeSoldiers.Select(s => s.faceId).ToArray();
		Assert.Equal(4, faces.Distinct().Count());

		// Without this save, the next update hands out new faces, as the last check shows.
		SingleMissionFaceIds.SaveSingleMissionFaceIds(SoldierStorage.activeSoldiers);
		SoldierStorage.EmptyActiveSoldiers();
		briefing.UpdateSoldierData(true);
		Assert.Equal(faces, SoldierStorage.activeSoldiers.Select(s => s.faceId));

		briefing.UpdateSoldierData(true);
		Assert.Empty(faces.Intersect(SoldierStorage.activeSoldiers.Select(s => s.faceId)));
	}
}
