// The soldier roster between missions (recruits, the best living soldiers, kills, XP, promotion, the dead) and dog tags per level.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoldierRosterTests : GameTest
{
	static SoldierStorage.SoldierData Veteran(int id, string name, float xp)
	{
		SoldierStorage.SoldierData soldier = new SoldierStorage.SoldierData { id = id, name = name, xp = xp };
		return SoldierStorage.SetDataValuesRelatedToRank(ref soldier);
	}

	static GameObject AddCharacter<T>(string tag) where T : CharacterBase
	{
		GameObject character = new GameObject(tag) { tag = tag };
		character.AddComponent<Health>().hitPoints = 30f;
		if (tag == "Soldier")
		{
			character.AddComponent<SoldierStatics>();
		}
		character.AddComponent<T>();
		return character;
	}

	[Fact]
	public void MissionSquadComesFromTheRosterAndGoesBack()
	{
		StartGame();
		SoldierStorage.AddLivingSoldier(Veteran(1, "Baker", 15000f));
		SoldierStorage.AddLivingSoldier(Veteran(0, "Able", 1000f));
		MenuProperties.nextLevel = 1;

		new GameObject("Briefing").AddComponent<LevelSoldiersBriefing>().UpdateSoldierData(true);

		SoldierStorage.SoldierData[] squad = SoldierStorage.activeSoldiers;
		Assert.Equal(new[] { "Baker", "Able" }, squad.Take(2).Select(s => s.name));
		Assert.Equal(2, squad[2].id);
		Assert.Equal(SoldierStorage.SoldierRanks.Rookie, SoldierStorage.GetRank(squad[2].xp));
		Assert.Equal(0, SoldierStorage.GetLivingSoldierCount());

		// In the mission Able (id 0) shoots an enemy dead and then falls; the level end gives XP; the debrief sorts the squad.
		GameObject able = AddCharacter<CharacterSoldier>("Soldier");
		GameObject enemy = AddCharacter<CharacterEnemy>("Enemy");
		EngineLoop.RunFrames(1);
		CountAreaDamage.HitTarget(enemy.transform, able.transform, 100f, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
		CountAreaDamage.HitTarget(able.transform, enemy.transform, 100f, Vector3.zero, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
		SoldierStorage.AddXPToActiveSoldiers(GameSettings.levelEndXP);
		SoldierStorage.MoveActiveSoldiersToLiving();

		SoldierStorage.SoldierData fallen = Assert.Single(SoldierStorage.GetDeadSoldierList());
		Assert.Equal("Able", fallen.name);
		Assert.Equal(1, fallen.killCount);
		Assert.Equal(1000f, fallen.xp);
		SoldierStorage.SoldierData baker = SoldierStorage.GetLivingSoldierList().Single(s => s.id == 1);
		Assert.Equal(17000f, baker.xp);
		SoldierStorage.SoldierData recruit = SoldierStorage.GetLivingSoldierList().Single(s => s.id == 2);
		Assert.Equal(SoldierStorage.SoldierRanks.Private, SoldierStorage.GetRank(recruit.xp));
		Assert.Equal(36f, recruit.hp);
		Assert.Empty(SoldierStorage.activeSoldiers);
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

		Assert.Equal(original, DogTags.GetDogTagsOriginalCountInLevel(level));
		Assert.Equal(original - collected, DogTags.GetRemainingDogTagsInLevel(level));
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

		SingleMissionFaceIds.SaveSingleMissionFaceIds(SoldierStorage.activeSoldiers);
		SoldierStorage.EmptyActiveSoldiers();
		briefing.UpdateSoldierData(true);
		Assert.Equal(faces, SoldierStorage.activeSoldiers.Select(s => s.faceId));

		briefing.UpdateSoldierData(true);
		Assert.Empty(faces.Intersect(SoldierStorage.activeSoldiers.Select(s => s.faceId)));
	}
}
