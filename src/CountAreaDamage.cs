/*
 * Damages objects that have Health, either every one within a radius of an explosion or a single
 * target. Each hit goes to the handler for the kind of object it is: character, animal, vehicle,
 * explosive barrel, fence or plain Health. A vehicle whose HitVehicle returns true is replaced by
 * its wreck prefab after a delay, by a coroutine run on the vehicle.
 */
using UnityEngine;
using System.Collections;

public class CountAreaDamage : MonoBehaviour
{
	public enum DamageType
	{
		Explosion,
		Bullet,
		ExplosiveBarrel,
		VehicleKillZone,
		Zombie
	}

	public void AreaDamage(Transform source, Transform shooter, float damageRadius, float damage, float damageReductionDistance,
	                       float explosionPhysicalForceForward, float explosionPhysicalForceUp, bool smallDamageForShooter, DamageType damageType)
	{
		Vector3 center = source.position;
		// Scans every active Health in the scene on each call, so the cost grows with the number
		// of damageable objects.
		Object[] healths = FindObjectsOfType(typeof(Health));
		for (int i = 0; i < healths.Length; i++)
		{
			Transform target = ((Health)healths[i]).transform;
			float distance = Vector3.Distance(center, target.position);
			// The source is skipped. A target exactly at damageRadius still takes a hit, of zero
			// damage.
			if (target == source || distance > damageRadius)
			{
				continue;
			}
			float hitDamage = damage;
			if (distance > damageReductionDistance)
			{
				// Damage is full inside damageReductionDistance and falls linearly to zero at
				// damageRadius. Example: radius 10, reduction 4 and damage 100 at distance 7 gives
				// 100 * 3 / 6 = 50.
				hitDamage = damage * (damageRadius - distance) / (damageRadius - damageReductionDistance);
			}
			HitTarget(target, shooter, hitDamage, center, explosionPhysicalForceForward, explosionPhysicalForceUp,
			          smallDamageForShooter && target == shooter, damageType);
		}
	}

	public static void HitTarget(Transform target, Transform shooter, float damage, Vector3 hitPosition,
	                             float physicalForceForward, float physicalForceUp, bool isSmallDamage, DamageType damageType)
	{
		CharacterBase character = target.GetComponent<CharacterBase>();
		AnimalBase animal = target.GetComponent<AnimalBase>();
		VehicleBase vehicle = target.GetComponent<VehicleBase>();
		ExplosiveBarrel barrel = target.GetComponent<ExplosiveBarrel>();
		DestructibleFence fence = target.GetComponent<DestructibleFence>();
		// Only the first matching handler runs, in this order, even when an object has several of
		// these components.
		if (character != null)
		{
			character.HitCharacter(damage, shooter, true, hitPosition, physicalForceForward, physicalForceUp, isSmallDamage, damageType);
		}
		else if (animal != null)
		{
			animal.HitAnimal(damage, shooter, true, damageType);
		}
		else if (vehicle != null)
		{
			if (vehicle.HitVehicle(damage, shooter, damageType))
			{
				// The coroutine runs on the vehicle, so it stops if the vehicle's object is
				// destroyed or deactivated first.
				vehicle.StartCoroutine(WaitToReplaceWithWreck(vehicle));
			}
		}
		else if (barrel != null)
		{
			barrel.HitBarrel(damage, damageType);
		}
		else if (fence != null)
		{
			fence.HitFence(damage, damageType);
		}
		else
		{
			Health health = target.GetComponent<Health>();
			// A plain Health already at zero takes no more damage, so its destruction is requested
			// only once.
			if (health != null && health.hitPoints > 0f)
			{
				health.hitPoints -= damage;
				if (health.hitPoints <= 0f)
				{
					Destroy(target.gameObject);
				}
			}
		}
	}

	private static IEnumerator WaitToReplaceWithWreck(VehicleBase vehicle)
	{
		yield return new WaitForSeconds(vehicle.destroyedPrefabAppearsTime);
		if (vehicle.destroyedPrefab != null)
		{
			Instantiate(vehicle.destroyedPrefab, vehicle.transform.position, vehicle.transform.rotation);
		}
		Destroy(vehicle.gameObject);
	}
}
