/*
 * Makes each assigned prisoner look for a soldier to follow, skipping empty slots. It then
 * activates the civilian end point on the object tagged LevelEnd.
 */
using UnityEngine;

public class PrisonerActivate : MonoBehaviour
{
	public Transform[] prisoners;

	public void Activate()
	{
		for (int i = 0; i < prisoners.Length; i++)
		{
			if (prisoners[i] != null)
			{
				prisoners[i].GetComponent<CharacterCivilianSoldier>().FindNewSoldierToFollow();
			}
		}

		GameObject.FindGameObjectWithTag("LevelEnd").GetComponent<LevelEndCheck>().ActivateCivilianSoldierEndPoint();
	}
}
