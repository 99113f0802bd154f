/*
 * A captive who waits until a living soldier comes within observeRadius, then counts as freed and,
 * on a rescue mission, activates the end point. Once free, it follows the nearest soldier or a
 * given civilian, stopping within followDistance. EndFollowingAndGoToEndPoint sends it to the
 * LevelEndCheck. isInEndPoint turns true once it stops moving there, which ends all further
 * behaviour.
 */
using UnityEngine;

public class CharacterCivilianSoldier : CharacterCivilian
{
	public GameObject targetToFollow;
	public bool isFollowOtherCivilian;
	public bool isTriggeredToGoEndPoint;
	public float followDistance = 5f;

	private bool isFree;

	protected override void Update()
	{
		base.Update();
		if (isDead || isInEndPoint)
		{
			return;
		}
		if (isTriggeredToGoEndPoint)
		{
			// Movement stops within arriveDistance of the end point, and that marks arrival.
			isInEndPoint = !isMoving;
			return;
		}
		if (!isFree)
		{
			if (GetObservedTarget(observeRadius) == null)
			{
				return;
			}
			isFree = true;
			LevelEndCheck levelEndCheck = GetLevelEndCheck();
			if (levelEndCheck != null && levelEndCheck.IsResqueMission())
			{
				levelEndCheck.ActivateCivilianSoldierEndPoint();
			}
		}
		// A dead or destroyed target, including a followed civilian, sends it back to the nearest
		// soldier.
		if (targetToFollow == null || !IsAlive(targetToFollow.transform))
		{
			FindNewSoldierToFollow();
			if (targetToFollow == null)
			{
				return;
			}
		}
		if (Vector3.Distance(myTransform.position, targetToFollow.transform.position) > followDistance)
		{
			MoveTo(targetToFollow.transform.position);
		}
		else if (isMoving)
		{
			StopMoving();
		}
	}

	public void SetNewCivilianToFollow(GameObject civilian)
	{
		targetToFollow = civilian;
		isFollowOtherCivilian = true;
	}

	public void FindNewSoldierToFollow()
	{
		targetToFollow = null;
		isFollowOtherCivilian = false;
		float nearestDistance = Mathf.Infinity;
		// Dead soldiers are not found, because CharacterSoldier untags itself in OnDeath. With no
		// soldiers, targetToFollow stays null.
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for (int i = 0; i < soldiers.Length; i++)
		{
			float distance = Vector3.Distance(myTransform.position, soldiers[i].transform.position);
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				targetToFollow = soldiers[i];
			}
		}
	}

	public void EndFollowingAndGoToEndPoint()
	{
		targetToFollow = null;
		isFollowOtherCivilian = false;
		isTriggeredToGoEndPoint = true;
		MoveTo(GetLevelEndCheck().transform.position);
	}

	private LevelEndCheck GetLevelEndCheck()
	{
		// Uses the first LevelEndCheck found, or null when the scene has none.
		Object[] levelEndChecks = FindObjectsOfType(typeof(LevelEndCheck));
		return levelEndChecks.Length > 0 ? (LevelEndCheck)levelEndChecks[0] : null;
	}
}
