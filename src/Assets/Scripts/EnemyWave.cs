using UnityEngine;

public class EnemyWave : MonoBehaviour
{
	// Children are the spawn points, each holding its enemies inactive until the wave comes
	public void TriggerSpawnPoints()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActiveRecursively(true);
		}
	}
}
