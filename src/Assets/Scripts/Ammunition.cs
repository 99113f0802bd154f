/*
 * Holds only an enum naming the ammunition kinds, with None first.
 */
using UnityEngine;

public class Ammunition : MonoBehaviour
{
	public enum AmmunitionType
	{
		None,
		Grenade,
		Bazooka,
		AirStrike
	}
}
