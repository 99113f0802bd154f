/*
 * Lets a fence with a Health component take damage and blink while it still has hit points. On the
 * hit that takes it to zero, the fence breaks. Breaking frees an optional prisoner, plays a
 * detached sound and spawns a particle effect. It then removes the collider so the A* graph can be
 * rebuilt over the freed area, and destroys the fence.
 */
using UnityEngine;

public class DestructibleFence : Blink {
	
	Health health;
	public Transform effectPrefab;
	public AudioClip[] audioClips;
	HealthBar healthBar;
	public Transform brokenAudioTransform;
	public float effectYPosition = 3.0f;
	public Transform prisonerActivateTransform;
	
	protected override void Start()
	{
		// Components are looked up before base.Start runs. The health bar is optional and is only
		// used when a HealthBarPosition child exists.
		health = myTransform.GetComponent<Health>();
		Transform healthBarPos = myTransform.Find("HealthBarPosition");
		if(healthBarPos != null)
		{
			healthBar = healthBarPos.GetComponent<HealthBar>();
		}
		base.Start();
	}
	
	public void HitFence(float hitForce, CountAreaDamage.DamageType damageType)
	{
		if(health != null)
		{
			if(health.hitPoints>0)
			{
				HitBlink();
			}
			
			health.hitPoints -= hitForce;
		
			if(healthBar != null)
			{
				if(health.hitPoints <= 0)
				{
					healthBar.DeathHealthBar();
				}
				else
				{
					healthBar.ShowHealthBar();
				}
				// The bar is given remaining hit points over original hit points, so 25 of 100
				// shows 0.25.
				healthBar.UpdateHealthBar(health.hitPoints / health.GetOriginalHitPoints());
			}
			
			// This is true only for the hit that crosses zero. With 10 hit points, a hit of 15
			// leaves -5, and -5 + 15 > 0, so the break runs. A later hit of 5 leaves -10, and -10
			// + 5 is not above zero, so the break runs only once.
			if(health.hitPoints <= 0 && health.hitPoints + hitForce > 0)
			{
				if(prisonerActivateTransform != null)
				{
					PrisonerActivate prisonerActivate = prisonerActivateTransform.GetComponent<PrisonerActivate>();
					
					if(prisonerActivate != null)
					{
						prisonerActivate.Activate();
					}
				}
				
				if(audioClips != null && audioClips.Length>0)
				{
					int random = Functions.GetRandomIndexFromArray(audioClips.Length);
					if(brokenAudioTransform != null)
					{
						brokenAudioTransform.audio.clip = audioClips[random];
					}
				}
				if(brokenAudioTransform != null)
				{
					// The sound object is detached so it outlives the fence, and it is removed 2
					// seconds later.
					brokenAudioTransform.parent = null;
					brokenAudioTransform.position = myTransform.position;
					brokenAudioTransform.audio.Play();
					Destroy(brokenAudioTransform.gameObject, 2.0f);
				}
				
				if(effectPrefab != null)
				{
					Vector3 temp = myTransform.position;
					temp.y += effectYPosition;
					Transform effectClone = (Transform)Instantiate(effectPrefab, temp, myTransform.rotation);
					effectClone.GetComponent<ParticleEmitter>().emit = true;
					effectClone.GetComponent<ParticleAnimator>().autodestruct = true;
				}
				
				//we must update the graphs if we want to update the A* system after destroying this obstacle!
				if(myTransform.collider != null)
				{
					// Bounds are taken before the collider is destroyed, because the graph update
					// needs the area the collider used to block.
					Bounds b = collider.bounds;
					Destroy(myTransform.collider);
					Transform tempTrans = myTransform.FindChild("TouchRaycastCollider");
					if(tempTrans != null)
					{
						Destroy(tempTrans.gameObject);
					}
					//Recalculate paths if that object has a collider
					AstarPath.active.UpdateGraphs(b);
				}
				
				Destroy(myTransform.gameObject);
			}
		}
	}
}
