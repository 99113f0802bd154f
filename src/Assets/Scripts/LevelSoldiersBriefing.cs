/*
 * Builds the squad for the next level and stores it as SoldierStorage's active soldiers. The size
 * is the level's soldier count plus the bought extra soldiers. In the campaign, living soldiers
 * are taken while any remain and the rest are new Rookie recruits with pooled names. In a single
 * mission every soldier is new, with ids from 0, no name and a rank set by the level. Promotions
 * are applied once the squad is set.
 */
using UnityEngine;

public class LevelSoldiersBriefing : MonoBehaviour
{
	public void UpdateSoldierData(bool flag)
	{
		int soldierCount = SoldiersGlobalData.soldierCountInLevel[MenuProperties.nextLevel - 1] + PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.extraSoldier);
		SoldierStorage.SoldierData[] soldiers = new SoldierStorage.SoldierData[soldierCount];

		if (!MenuProperties.isSingleMission)
		{
			// Recruits get ids above those of every living and dead soldier, counting up from
			// there.
			int nextId = GetNextSoldierId();
			for (int i = 0; i < soldierCount; i++)
			{
				if (SoldierStorage.GetLivingSoldierCount() > 0)
				{
					soldiers[i] = SoldierStorage.GetLivingSoldier();
				}
				else
				{
					soldiers[i] = NewSoldier(nextId++, NamePool.getName(), SoldierStorage.SoldierRanks.Rookie, NextFaceId());
				}
			}
		}
		else
		{
			int[] faceIds = SingleMissionFaceIds.GetSingleMissionFaceIds();
			for (int i = 0; i < soldierCount; i++)
			{
				// Listed single-mission faces come first; soldiers past the end of that list take
				// the rotating face id.
				int faceId = faceIds != null && i < faceIds.Length ? faceIds[i] : NextFaceId();
				soldiers[i] = NewSoldier(i, string.Empty, GetLevelRank(), faceId);
			}
		}

		SoldierStorage.activeSoldiers = soldiers;
		SoldierStorage.SetPromotionsIfNeeded();
	}

	// No specialist is ever handed out for free, so leaving the briefing has none to take back.
	public void ClearFreeSpecialist()
	{
	}

	private SoldierStorage.SoldierData NewSoldier(int id, string name, SoldierStorage.SoldierRanks rank, int faceId)
	{
		SoldierStorage.SoldierData soldier = new SoldierStorage.SoldierData();
		soldier.id = id;
		soldier.name = name;
		soldier.xp = SoldierStorage.GetRankXPValue(rank);
		soldier.faceId = faceId;
		return SoldierStorage.SetDataValuesRelatedToRank(ref soldier);
	}

	private int GetNextSoldierId()
	{
		int nextId = 0;
		foreach (SoldierStorage.SoldierData soldier in SoldierStorage.GetLivingSoldierList())
		{
			// The result is one past the highest id: ids 0, 3 and 7 give 8, and no soldiers at all
			// give 0.
			nextId = Mathf.Max(nextId, soldier.id + 1);
		}
		foreach (SoldierStorage.SoldierData soldier in SoldierStorage.GetDeadSoldierList())
		{
			nextId = Mathf.Max(nextId, soldier.id + 1);
		}
		return nextId;
	}

	private int NextFaceId()
	{
		int faceId = GameSettings.faceIdCurrent;
		// faceIdMax is itself a valid face: at the maximum that id is still returned, and only the
		// next call wraps to 0.
		GameSettings.faceIdCurrent = faceId < GameSettings.faceIdMax ? faceId + 1 : 0;
		return faceId;
	}

	// Single missions: the rank rises evenly from Rookie at the first level to General at the last.
	private SoldierStorage.SoldierRanks GetLevelRank()
	{
		// Integer division rounds down, so levels between the ends take the lower rank;
		// MAX_LEVEL_COUNT must be above 1.
		return (SoldierStorage.SoldierRanks)((MenuProperties.nextLevel - 1) * (int)SoldierStorage.SoldierRanks.General / (SoldiersGlobalData.MAX_LEVEL_COUNT - 1));
	}
}
