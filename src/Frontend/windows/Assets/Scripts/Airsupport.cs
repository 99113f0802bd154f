/*
 * Delivers supplies after a delay. Each Call method starts a coroutine that waits dropTime, then
 * heals soldiers or adds grenades, bazookas or air strikes to LevelStatics. dropsInAir counts the
 * coroutines still waiting, and IsAirsupportAvailable is true only when that count is zero. The
 * flag and position arguments are not read.
 */
using UnityEngine;
using System.Collections;

public class Airsupport : MonoBehaviour
{
	private enum DropType
	{
		Medpack,
		Grenade,
		Bazooka,
		AirStrike
	}

	// Flight time of the plane before the drop reaches the squad
	public float dropTime = 3f;

	/// <summary>
	/// Several drops can be in the air at once; the count has no cap.
	/// </summary>
	private int dropsInAir;

	public bool IsAirsupportAvailable()
	{
		return dropsInAir == 0;
	}

	public void CallMedpackDrop(bool flag, Vector3 position, int amount)
	{
		StartCoroutine(WaitToDrop(DropType.Medpack, amount));
	}

	public void CallGranadeDrop(bool flag, Vector3 position, int amount)
	{
		StartCoroutine(WaitToDrop(DropType.Grenade, amount));
	}

	public void CallBazookaDrop(bool flag, Vector3 position, int amount)
	{
		StartCoroutine(WaitToDrop(DropType.Bazooka, amount));
	}

	public void CallAirStrikeDrop(bool flag, Vector3 position, int amount)
	{
		StartCoroutine(WaitToDrop(DropType.AirStrike, amount));
	}

	// amount 0 means one pack
	private IEnumerator WaitToDrop(DropType dropType, int amount)
	{
		// Negative amounts also give one pack.
		int count = amount > 0 ? amount : 1;

		dropsInAir++;
		yield return new WaitForSeconds(dropTime);
		dropsInAir--;

		switch (dropType)
		{
			case DropType.Medpack:
				// hpFromPack is used as a share of original hit points per pack. Example: a share
				// of 0.25 and two packs give a soldier with 100 original points 50 more.
				HealSoldiers(GameSettings.hpFromPack * count);
				break;
			case DropType.Grenade:
				LevelStatics.AddGrenades(count);
				break;
			case DropType.Bazooka:
				LevelStatics.AddBazookas(count);
				break;
			case DropType.AirStrike:
				LevelStatics.AddAirStrikes(count);
				break;
		}
	}

	// Heals every living soldier by the share of its original hit points, up to them
	private void HealSoldiers(float share)
	{
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for (int i = 0; i < soldiers.Length; i++)
		{
			Health health = soldiers[i].GetComponent<Health>();
			float originalHitPoints = health.GetOriginalHitPoints();

			// Dead soldiers and soldiers at full health are left alone.
			if (!soldiers[i].GetComponent<CharacterBase>().isDead && health.hitPoints < originalHitPoints)
			{
				// Healing is capped at the original value: 80 plus 50 gives 100.
				health.hitPoints = Mathf.Min(health.hitPoints + originalHitPoints * share, originalHitPoints);
			}
		}
	}
}
