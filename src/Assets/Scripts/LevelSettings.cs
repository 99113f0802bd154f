using UnityEngine;

public class LevelSettings : MonoBehaviour
{
	public enum LevelType
	{
		Normal,
		Snow
	}

	public int levelNumber = 1;
	public LevelType levelType = LevelType.Normal;

	// The soldiers of the level, each at the index of its active soldier
	private static SoldierStatics[] squad = new SoldierStatics[0];

	// The level's squad is the briefing's: the scene's soldiers take the active soldiers in order; the first soldier
	// is copied for each active soldier the scene has no soldier for, and the scene's soldiers left over stay out.
	void Awake()
	{
		SoldierStorage.SoldierData[] activeSoldiers = SoldierStorage.activeSoldiers;
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		squad = new SoldierStatics[activeSoldiers == null || soldiers.Length == 0 ? 0 : activeSoldiers.Length];
		if (squad.Length == 0)
		{
			return;
		}
		for (int i = squad.Length; i < soldiers.Length; i++)
		{
			soldiers[i].active = false;
		}
		for (int i = 0; i < squad.Length; i++)
		{
			GameObject soldier = i < soldiers.Length ? soldiers[i] : (GameObject)Instantiate(soldiers[0]);
			squad[i] = soldier.GetComponent<SoldierStatics>();
			squad[i].SetID(activeSoldiers[i].id);
			squad[i].SetName(activeSoldiers[i].name);
			squad[i].SetRank(SoldierStorage.GetRank(activeSoldiers[i].xp));
			squad[i].SetXP(activeSoldiers[i].xp);
		}
	}

	// The XP that the soldiers earned in the level reaches their active soldiers.
	public static void KeepSquadXP()
	{
		for (int i = 0; i < squad.Length; i++)
		{
			if (squad[i] != null)
			{
				SoldierStorage.activeSoldiers[i].xp = squad[i].GetXP();
			}
		}
	}
}
