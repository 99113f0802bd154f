/*
 * Tags a building with the command point category it counts as.
 */
using UnityEngine;

public class BuildingState : MonoBehaviour
{
	public CommandPoints.CommandPointsType commandPointsType;
}
