/*
 * Once a Soldier enters its trigger, it spawns enemyPrefab at this object's position every
 * spawnCooldown seconds until spawnCount runs out or DeactivateBarracks stops it.
 */
using UnityEngine;

public class EnemySpawnTrigger : MonoBehaviour
{
	public Transform enemyPrefab;
	public float spawnCooldown = 10f;
	public int spawnCount = 3;

	private bool isSpawning;
	private bool isDeactivated;
	private float spawnCooldownCounter;

	void OnTriggerEnter(Collider other)
	{
		// Deactivation is final: later entries no longer restart spawning.
		if (other.transform.tag == "Soldier" && !isDeactivated)
		{
			isSpawning = true;
		}
	}

	void Update()
	{
		if (!isSpawning || spawnCount <= 0)
		{
			return;
		}

		// The counter starts at zero, so the first enemy appears on the first frame after entry.
		spawnCooldownCounter -= Time.deltaTime;

		if (spawnCooldownCounter <= 0)
		{
			spawnCooldownCounter = spawnCooldown;
			spawnCount--;
			Instantiate(enemyPrefab, transform.position, transform.rotation);
		}
	}

	public void DeactivateBarracks()
	{
		isDeactivated = true;
		isSpawning = false;
	}
}
