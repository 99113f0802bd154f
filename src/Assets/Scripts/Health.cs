/*
 * Holds hit points and remembers a starting value, which SetHitPoints replaces along with the
 * current one.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	public float hitPoints = 100f;

	private float originalHitPoints;

	void Awake()
	{
		originalHitPoints = hitPoints;
	}

	public void SetHitPoints(float hp)
	{
		hitPoints = hp;
		originalHitPoints = hp;
	}

	public float GetOriginalHitPoints()
	{
		return originalHitPoints;
	}
}
