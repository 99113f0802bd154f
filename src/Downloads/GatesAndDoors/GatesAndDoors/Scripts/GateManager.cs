/*
 * Opens and resets a pair of gates and keeps the A* pathfinding graph in step with where their
 * colliders block. OpenGate plays each gate's animation once, guarded by isOpen, and ResetGate
 * snaps the gates back to the pose stored in Start. Both methods record each collider's closed
 * bounds first. The WaitToUpdateGraphs coroutines later rebuild the graph over those bounds and,
 * when asked, over the collider's current bounds. Either gate may be left unset, and an unset gate
 * is skipped.
 */
using System.Collections;

using UnityEngine;

public class GateManager : MonoBehaviour 
{
	bool isOpen = false;
	public Transform gate1;
	public Transform gate2;
	Bounds gate1OriginalBounds, gate2OriginalBounds;
	Vector3 gate1OriginalPosition, gate2OriginalPosition;
	Quaternion gate1OriginalRotation, gate2OriginalRotation;
	public float gate1AnimationSpeedFactor = 1.0f;
	public float gate2AnimationSpeedFactor = 1.0f;
	
	void Start()	
	{
		if(gate1 != null)
		{
			gate1OriginalPosition = gate1.position;
			gate1OriginalRotation = gate1.rotation;
		}
		
		if(gate2 != null)
		{
			gate2OriginalPosition = gate2.position;
			gate2OriginalRotation = gate2.rotation;
		}
	}
	
	public void OpenGate()
	{
		if (!isOpen)
		{
			// Only zombie missions submit the GATE_CRASHER achievement.
			if(MenuProperties.nextMissionIsZombie)
			{
				AchievementAgent.SubmitAchievement(AchievementAgent.ZombieAchievementType.GATE_CRASHER);	
			}
			isOpen = true;
			
			audio.Play();
			
			if (gate1 != null)
			{
				if (gate1.collider != null)
				{
					// The collider is enabled before its bounds are read, so the recorded area is
					// that of the closed gate.
					gate1.collider.enabled = true;
					gate1OriginalBounds = gate1.collider.bounds;
				}
				if(gate1.animation["open_gate1"] != null)
				{
					gate1.animation["open_gate1"].speed = gate1AnimationSpeedFactor;
				}
				// Two coroutines follow. The one with no delay disables the collider and frees the
				// closed area in the graph. The one that runs after the clip length re-enables the
				// collider at the open pose and updates both that area and the closed one.
				gate1.animation.Play();
				//The gate1OriginalBounds is used to update graphs to unblock that part!
				StartCoroutine(WaitToUpdateGraphs1(gate1.animation.clip.length*0.0f, true));
				//Open gate1
				StartCoroutine(WaitToUpdateGraphs1(gate1.animation.clip.length, false));		
			}
			if (gate2 != null)
			{
				if (gate2.collider != null)
				{
					gate2.collider.enabled = true;
					gate2OriginalBounds = gate2.collider.bounds;
				}
				if(gate2.animation["open_gate2"] != null)
				{
					gate2.animation["open_gate2"].speed = gate2AnimationSpeedFactor;
				}
				gate2.animation.Play();
				//The gate2OriginalBounds is used to update graphs to unblock that part!
				StartCoroutine(WaitToUpdateGraphs2(gate2.animation.clip.length*0.0f, true));
				//Open gate2
				StartCoroutine(WaitToUpdateGraphs2(gate2.animation.clip.length, false));	
			}
		}
	}
	
	public void ResetGate()
	{
		if (isOpen)
		{
			isOpen = false;
			if (gate1 != null)
			{
				if (gate1.collider != null)
				{
					gate1.collider.enabled = true;
					gate1OriginalBounds = gate1.collider.bounds;
				}
				gate1.animation.Stop();
				gate1.position = gate1OriginalPosition;
				gate1.rotation = gate1OriginalRotation;
				// After 0.2 seconds, the graph is rebuilt over the restored collider and the
				// recorded bounds, which blocks the path again.
				StartCoroutine(WaitToUpdateGraphs1(0.2f, false));
			}
			if (gate2 != null)
			{
				if (gate2.collider != null)
				{
					gate2.collider.enabled = true;
					gate2OriginalBounds = gate2.collider.bounds;
				}
				gate2.animation.Stop();
				gate2.position = gate2OriginalPosition;
				gate2.rotation = gate2OriginalRotation;
				StartCoroutine(WaitToUpdateGraphs2(0.2f, false));
			}
		}
	}
	
	/// <summary>
	/// When onlyOriginal is true, the collider is disabled and only the recorded bounds are
	/// refreshed, making that area walkable. When it is false, the collider is enabled and its
	/// current bounds are refreshed, then the recorded ones. gate1 is used without a null check, so
	/// callers start this coroutine only when gate1 is set.
	/// </summary>
	IEnumerator WaitToUpdateGraphs1(float seconds, bool onlyOriginal){
		yield return new WaitForSeconds (seconds);
		if (gate1.collider != null)
		{
			if(!onlyOriginal)
			{
				gate1.collider.enabled = true;
				Bounds bounds = gate1.collider.bounds;
				AstarPath.active.UpdateGraphs(bounds);
			}
			else
			{
				gate1.collider.enabled = false;
			}
			AstarPath.active.UpdateGraphs(gate1OriginalBounds);
		}
	}
	
	/// <summary>
	/// Runs the same steps for gate2 and gate2OriginalBounds.
	/// </summary>
	IEnumerator WaitToUpdateGraphs2(float seconds, bool onlyOriginal){
		yield return new WaitForSeconds (seconds);
		if (gate2.collider != null)
		{
			if(!onlyOriginal)
			{
				gate2.collider.enabled = true;
				Bounds bounds = gate2.collider.bounds;
				AstarPath.active.UpdateGraphs(bounds);
			}
			else
			{
				gate2.collider.enabled = false;
			}
			AstarPath.active.UpdateGraphs(gate2OriginalBounds);
		}
	}
}
