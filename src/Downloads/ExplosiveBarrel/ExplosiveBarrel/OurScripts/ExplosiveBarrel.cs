/*
 * Explodes a barrel once its Health runs out. HitBarrel subtracts each hit's force from the hit
 * points. The first hit that brings them to zero or below stamps a decal, shakes the camera,
 * applies area damage through the "Features" object's CountAreaDamage, plays a sound and spawns
 * the explosion prefab. It then hides the barrel and removes it after two seconds.
 */
using UnityEngine;

public class ExplosiveBarrel : Blink {
	
	bool isDestroyed = false;
	public AudioClip[] explosionClips;
	public Transform explosionPrefab;
	Health health;
	public float damageRadius = 4;
	public float damage = 10;
	public float damageReductionDistance = 4;
	public float explosionPhysicalForceForward = 1000;
	public float explosionPhysicalForceUp = 600;
	
	protected override void Start()
	{
		// This runs before base.Start, so myTransform must already be set by Blink at this point.
		health = myTransform.GetComponent<Health>();
		base.Start();
	}
	
	public void HitBarrel(float hitForce, CountAreaDamage.DamageType damageType)
	{
		// Without a Health component, hits are ignored.
		if(health != null)
		{
			health.hitPoints -= hitForce;
			
			// isDestroyed makes the explosion happen only once. Later hits keep lowering hit
			// points but trigger nothing.
			if(health.hitPoints <= 0 && !isDestroyed)
			{
				isDestroyed = true;
				
				DecalSystem decalStamper = Camera.mainCamera.GetComponent<DecalSystem>();
				decalStamper.AddDecal(DecalSystem.DecalType.Grenade, transform.position);
				Camera.main.transform.GetComponent<CameraFollowTarget>().Shake();
				GameObject features = GameObject.FindGameObjectWithTag("Features");
				if(features != null)
				{
					CountAreaDamage countAreaDamage = features.transform.GetComponent<CountAreaDamage>();
					if(countAreaDamage != null)
					{
						countAreaDamage.AreaDamage(myTransform, null, damageRadius, damage, damageReductionDistance, explosionPhysicalForceForward, explosionPhysicalForceUp, false, CountAreaDamage.DamageType.ExplosiveBarrel);
					}
				}
				
				if(explosionClips != null && explosionClips.Length>0)
				{
					// If no clips are assigned, the AudioSource plays whatever clip it already
					// holds.
					int random = Functions.GetRandomIndexFromArray(explosionClips.Length);
					audio.clip = explosionClips[random];
				}
				
				audio.Play();
				
				if(explosionPrefab != null)
				{
					Instantiate(explosionPrefab, myTransform.position, myTransform.rotation);
				}
				
				// The collider and first child go at once, but the object lives two more seconds
				// so its AudioSource can keep playing.
				myTransform.renderer.enabled = false;
				Destroy(myTransform.collider);
				Destroy(myTransform.GetChild(0).gameObject);
				Destroy(myTransform.gameObject, 2.0f);
			}
		}
	}
}
