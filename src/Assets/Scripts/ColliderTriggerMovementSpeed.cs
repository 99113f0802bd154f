/*
 * Slows soldiers inside this object's collider bounds by cutting each frame's movement down to
 * movementSpeedFactor of it. It tracks the soldiers found at Start plus any added later, in a
 * last-position list kept parallel to the soldier list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderTriggerMovementSpeed : MonoBehaviour
{
	public float movementSpeedFactor = 0.5f;

	private List<Transform> soldiers = new List<Transform>();
	private List<Vector3> lastPositions = new List<Vector3>();

	void Start()
	{
		GameObject[] soldierObjects = GameObject.FindGameObjectsWithTag("Soldier");
		for (int i = 0; i < soldierObjects.Length; i++)
		{
			AddSoldierToFollowArray(soldierObjects[i]);
		}
	}

	public void AddSoldierToFollowArray(GameObject soldier)
	{
		if (!soldiers.Contains(soldier.transform))
		{
			soldiers.Add(soldier.transform);
			lastPositions.Add(soldier.transform.position);
		}
	}

	// A soldier inside the trigger keeps only part of the way it moved since the last frame
	void Update()
	{
		Bounds bounds = collider.bounds;

		// Walking backwards keeps both lists aligned when destroyed soldiers are removed.
		for (int i = soldiers.Count - 1; i >= 0; i--)
		{
			if (soldiers[i] == null)
			{
				soldiers.RemoveAt(i);
				lastPositions.RemoveAt(i);
				continue;
			}

			Vector3 position = soldiers[i].position;

			// Only x and z are tested, so height is ignored; points on the edges count as outside.
			if (position.x > bounds.min.x && position.x < bounds.max.x && position.z > bounds.min.z && position.z < bounds.max.z)
			{
				// With factor 0.5, a step from 0 to 2 leaves the soldier at 1.
				position = lastPositions[i] + (position - lastPositions[i]) * movementSpeedFactor;
				soldiers[i].position = position;
			}

			// The corrected position is stored, so the next frame's step is measured from where
			// the soldier was put.
			lastPositions[i] = position;
		}
	}
}
