/*
 * An enemy that runs only while the level is on and the game is not paused. It picks the nearest
 * living Soldier or CivilianSoldier within observeRadius and fires every shootingCooldown seconds.
 * It drops the target once it dies or moves beyond observeLongRadius. ShotNotification makes it
 * turn and aim at whoever shot it, even beyond observeRadius. Its death awards command points,
 * gives XP to every soldier with SoldierStatics, and records a kill for the killer.
 */
using UnityEngine;

public class CharacterEnemy : CharacterBase
{
	public bool canShoot = true;
	public bool isAutoShootingOn = true;
	public bool isObserving = true;
	public float observeRadius = 25f;
	public float observeLongRadius = 40f;
	public float shootingCooldown = 1f;
	public CommandPoints.CommandPointsType commandPointsType = CommandPoints.CommandPointsType.Enemy;
	public SoldierStorage.XPType xpType = SoldierStorage.XPType.Enemy;
	public float commandPointsYIncrement = 5f;

	protected override void Update()
	{
		base.Update();
		if (isDead || !LevelStatics.isLevelGameOn || PauseGame.IsPaused())
		{
			return;
		}
		// A new target is searched only while the current one is not alive. The full cooldown then
		// passes before the first shot.
		if (isObserving && isAutoShootingOn && !IsAlive(shootingTarget))
		{
			shootingTarget = GetObservedTarget(observeRadius);
			isShooting = shootingTarget != null;
			shootingCooldownCounter = shootingCooldown;
		}
		if (!isShooting || !canShoot)
		{
			return;
		}
		// observeLongRadius defaults to more than observeRadius (40 against 25), so a target
		// already picked keeps being fired at as it retreats up to 40.
		if (!IsAlive(shootingTarget) || Vector3.Distance(myTransform.position, shootingTarget.position) > observeLongRadius)
		{
			isShooting = false;
			shootingTarget = null;
			return;
		}
		shootingCooldownCounter -= Time.deltaTime;
		if (shootingCooldownCounter > 0f)
		{
			return;
		}
		shootingCooldownCounter = shootingCooldown;
		FireAt(shootingTarget, GameSettings.enemyBulletHitForce);
	}

	protected override void FindObserveTargets()
	{
		base.FindObserveTargets();
		observeTargets.AddRange(GameObject.FindGameObjectsWithTag("CivilianSoldier"));
	}

	public bool GetSeesEnemy()
	{
		return GetObservedTarget(observeRadius) != null;
	}

	public void ShotNotification(Transform shooter)
	{
		LookAtFlat(shooter.position);
		shootingTarget = shooter;
		// It turns toward the shooter even when canShoot is false, but isShooting stays false
		// then.
		isShooting = canShoot;
		shootingCooldownCounter = shootingCooldown;
	}

	protected override void OnDeath(Transform killer, CountAreaDamage.DamageType damageType)
	{
		LevelStatics.AddCommandPoints(GameSettings.GetCommandPointsValue(commandPointsType), myTransform.position, commandPointsYIncrement, commandPointsType);
		float xpValue = GameSettings.GetXPValue(xpType);
		// Every living soldier gets the same XP, not only the killer.
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for (int i = 0; i < soldiers.Length; i++)
		{
			SoldierStatics soldierStatics = soldiers[i].GetComponent<SoldierStatics>();
			if (soldierStatics != null)
			{
				soldierStatics.AddXP(xpValue);
			}
		}
		SoldierStatics killerStatics = killer != null ? killer.GetComponent<SoldierStatics>() : null;
		if (killerStatics != null)
		{
			SoldierStorage.AddKillToSoldier(killerStatics.GetID());
		}
	}
}
