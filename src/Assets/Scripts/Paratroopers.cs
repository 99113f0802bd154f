/*
 * Drops paratroopers above a soldier and reports counts that callers compare against a cap. Start
 * takes the cap from a per-level table indexed by levelNumber - 1, so level 1 reads entry 0, and
 * adds one when specialists are full. GetSoldierCount adds the living "Soldier" objects to every
 * object tagged "SoldierParatrooper".
 */
using UnityEngine;

public class Paratroopers : MonoBehaviour 
{
	public Transform paratrooperPrefab;

	private int maxSoldierCount;

	void Start () 
	{
        maxSoldierCount = SoldiersGlobalData.soldierCountInLevel[GameObject.FindGameObjectWithTag("Settings").GetComponent<LevelSettings>().levelNumber - 1];
        if (PlayerPurchasedStuff.IsSpecialistsFull())
        {
            maxSoldierCount++;
        }
    }

	public void CallParatrooper()
    {
        // Needs at least one object tagged "Soldier"; the drop goes above whichever one is found,
        // and that soldier is then told to dodge aside.
        GameObject soldier = GameObject.FindGameObjectWithTag("Soldier");
		CallParatrooper(soldier.transform.position);

        Transform features = GameObject.FindGameObjectWithTag("Features").transform;
        SoldierSeparator soldierSeparatorScript = features.GetComponent<SoldierSeparator>();
        soldierSeparatorScript.Dodge(soldier.transform, false);
    }

	private void CallParatrooper(Vector3 target)
    {
		Quaternion newRotation = Quaternion.LookRotation(new Vector3(0, 0, 0));
		Vector3 targetPos = target;
        // The drop point sits GameSettings.airDropYValue above the soldier.
        targetPos.y += GameSettings.airDropYValue;

		Transform paratrooper = (Transform)Instantiate(paratrooperPrefab, targetPos, newRotation);
	}

    //soldier count information
    public int GetSoldierCount()
    {
        GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
        GameObject[] paratroopers = GameObject.FindGameObjectsWithTag("SoldierParatrooper");
        int soldierCountInMission = 0;

        for(int i=0;i<soldiers.Length;i++)
        {
            if (!soldiers[i].transform.GetComponent<CharacterBase>().isDead)
            {
                soldierCountInMission++;
            }
        }

        // Each paratrooper counts, with no alive check.
        for (int i = 0; i < paratroopers.Length; i++)
        {
            soldierCountInMission++;
        }

        return soldierCountInMission;
    }

    public int GetMaxSoldierCount()
    {
        return maxSoldierCount;
    }

}
