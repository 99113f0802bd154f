/*
 * A civilian who runs fleeDistance in a random flat direction when triggered. On death, it adds
 * command points of its type at its position.
 */
using UnityEngine;

public class CharacterCivilian : CharacterBase
{
	public float observeRadius = 20f;
	public bool isInEndPoint;
	public float fleeDistance = 15f;
	public CommandPoints.CommandPointsType commandPointsType = CommandPoints.CommandPointsType.Civilian;
	public float commandPointsYIncrement = 5f;

	public void TriggerCharacter()
	{
		if (!isDead)
		{
			// If both random values are zero, the direction is zero and MoveTo targets the
			// civilian's own spot, which the next Update ends as arrived.
			Vector3 direction = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized;
			MoveTo(myTransform.position + direction * fleeDistance);
		}
	}

	protected override void OnDeath(Transform killer, CountAreaDamage.DamageType damageType)
	{
		LevelStatics.AddCommandPoints(GameSettings.GetCommandPointsValue(commandPointsType), myTransform.position, commandPointsYIncrement, commandPointsType);
	}
}
