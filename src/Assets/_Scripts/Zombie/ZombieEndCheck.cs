/*
 * Runs an endless zombie level. While the level is on, it ends the game with the lose audio and
 * the debrief once no Soldier or SoldierParatrooper objects remain. Otherwise, whenever every
 * enemy is dead or wounded, it counts down waveCooldown and spawns the next wave template in
 * rotation. waveNumber counts the waves spawned.
 */
using UnityEngine;

public class ZombieEndCheck : MonoBehaviour
{
	// Wave templates (EnemyWave), used in turn again and again
	public Transform[] waves;
	public float waveCooldown = 3f;
	public GameObject levelEndLoseAudio;
	public ZombieDebrief zombieDebrief;

	private int waveNumber;
	private float waveCooldownCounter;
	/// <summary>
	/// Stops Update after the loss, so the debrief launches only once.
	/// </summary>
	private bool isEnded;

	void Start()
	{
		// With no enemies at the start the level counts as cleared, so the first wave comes after
		// one cooldown.
		waveCooldownCounter = waveCooldown;
	}

	void Update()
	{
		if (!LevelStatics.isLevelGameOn || isEnded)
		{
			return;
		}

		if (GameObject.FindGameObjectsWithTag("Soldier").Length == 0 && GameObject.FindGameObjectsWithTag("SoldierParatrooper").Length == 0)
		{
			isEnded = true;
			LevelStatics.isLevelGameOn = false;
			Instantiate(levelEndLoseAudio);
			zombieDebrief.Launch();
			return;
		}

		if (IsWaveKilled())
		{
			// The countdown only advances while the wave is cleared; it pauses rather than resets
			// while live enemies remain.
			waveCooldownCounter -= Time.deltaTime;

			if (waveCooldownCounter <= 0)
			{
				waveCooldownCounter = waveCooldown;

				// The modulo cycles the templates: with 3 templates, waveNumber 4 picks index 1.
				Transform wave = waves[waveNumber % waves.Length];
				((Transform)Instantiate(wave, wave.position, wave.rotation)).GetComponent<EnemyWave>().TriggerSpawnPoints();

				waveNumber++;
			}
		}
	}

	private bool IsWaveKilled()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < enemies.Length; i++)
		{
			CharacterBase character = enemies[i].GetComponent<CharacterBase>();

			// Wounded enemies count as killed. Every Enemy-tagged object must carry CharacterBase.
			if (!character.isDead && !character.isWounded)
			{
				return false;
			}
		}

		return true;
	}

	public int GetZombieWaveNumber()
	{
		return waveNumber;
	}

	public void Replay()
	{
		// Static fields survive a scene load, so LevelStatics is reset before the same scene is
		// reloaded.
		LevelStatics.ResetLevelStatics();
		Application.LoadLevel(Application.loadedLevelName);
	}
}
