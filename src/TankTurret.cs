/*
 * Drives a turret while the level runs and the game is not paused. It observes for a target each
 * time the observing cooldown runs out, then turns toward the target and fires at each shooting
 * cooldown until the target is gone or beyond maxShootingDistance. A shot does not travel: after
 * the distance divided by ammoSpeed, it spawns the ammo prefab where the target stood at firing
 * and sets off its explosion.
 */
using UnityEngine;
using System.Collections;

public class TankTurret : TurretBase
{
	public float ammoSpeed = 40f;

	void FixedUpdate()
	{
		if (!LevelStatics.isLevelGameOn || PauseGame.IsPaused())
		{
			return;
		}
		if (!isShooting)
		{
			ObservingCooldownCounter();
			if (observingCooldownCounter <= 0)
			{
				observingCooldownCounter = observingCooldown;
				Observe();
			}
			return;
		}
		RotateTurret();
		if (target == null || Vector3.Distance(target.position, myTransform.position) >= maxShootingDistance)
		{
			isShooting = false;
			target = null;
			// After losing the target, observing restarts at once, and the next first shot waits a
			// full shooting cooldown.
			observingCooldownCounter = 0;
			shootingCooldownCounter = shootingCooldown;
			return;
		}
		if (shootingCooldownCounter > 0f)
		{
			ShootingCooldownCounter();
			return;
		}
		shootingCooldownCounter = shootingCooldown;
		Shoot();
	}

	private void Shoot()
	{
		CharacterBase character = target.GetComponent<CharacterBase>();
		// A dead target, or one that is not a character, stops the shooting without clearing
		// target.
		if (character == null || character.isDead)
		{
			isShooting = false;
			return;
		}
		Transform muzzle = barrel != null ? barrel : myTransform;
		muzzle.LookAt(target.position);
		// Example: 20 units at ammoSpeed 40 lands after 0.5 s, so a target that moves in the
		// meantime is missed.
		StartCoroutine(WaitToHit(Vector3.Distance(muzzle.position, target.position) / ammoSpeed, target.position));
	}

	private IEnumerator WaitToHit(float seconds, Vector3 hitPoint)
	{
		yield return new WaitForSeconds(seconds);
		Transform ammo = (Transform)Instantiate(ammoPrefab, hitPoint, ammoPrefab.rotation);
		AreaDamage areaDamage = ammo.GetComponent<AreaDamage>();
		// The trigger is turned off and the turret is set as the shooter before the explosion goes
		// off.
		areaDamage.useTrigger = false;
		areaDamage.SetShooter(myTransform);
		areaDamage.Explosion();
	}
}
