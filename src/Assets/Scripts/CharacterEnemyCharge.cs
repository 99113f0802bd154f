/*
 * An enemy that also walks toward the nearest living soldier within observeLongRadius and stops at
 * attackDistance, where CharacterEnemy's shooting takes over.
 */
using UnityEngine;

public class CharacterEnemyCharge : CharacterEnemy
{
	public float attackDistance = 10f;

	/// <summary>
	/// Soldier transforms cached at Start and refreshed only when none of them is alive.
	/// </summary>
	private Transform[] soldierTransforms = new Transform[0];

	protected override void Start()
	{
		base.Start();
		GetSoldierTransforms();
	}

	protected override void Update()
	{
		base.Update();
		if (isDead || !isObserving || !LevelStatics.isLevelGameOn)
		{
			return;
		}
		Transform nearest = GetNearestSoldier();
		if (nearest == null)
		{
			// With no living cached soldier, it rescans the tag, so soldiers that appeared later
			// are found on the next frame.
			GetSoldierTransforms();
			return;
		}
		float distance = Vector3.Distance(myTransform.position, nearest.position);
		if (distance > observeLongRadius)
		{
			return;
		}
		// With defaults attackDistance 10 and observeLongRadius 40, a soldier 25 away is chased,
		// while one 8 away makes it stop.
		if (distance > attackDistance)
		{
			MoveTo(nearest.position);
		}
		else if (isMoving)
		{
			StopMoving();
		}
	}

	public void GetSoldierTransforms()
	{
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		soldierTransforms = new Transform[soldiers.Length];
		for (int i = 0; i < soldiers.Length; i++)
		{
			soldierTransforms[i] = soldiers[i].transform;
		}
	}

	private Transform GetNearestSoldier()
	{
		Transform nearest = null;
		float nearestDistance = Mathf.Infinity;
		for (int i = 0; i < soldierTransforms.Length; i++)
		{
			if (IsAlive(soldierTransforms[i]))
			{
				float distance = Vector3.Distance(myTransform.position, soldierTransforms[i].position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = soldierTransforms[i];
				}
			}
		}
		return nearest;
	}
}
