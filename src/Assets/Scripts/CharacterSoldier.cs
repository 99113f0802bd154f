/*
 * A player soldier that moves on command and fires at the target given through SetShootingTarget.
 * Its round count and cooldown come from its rank in SoldierStorage at Start. In SingleRound mode
 * it stops after the shots set by SetShootCount; otherwise it fires until the target can no longer
 * be hit. Grenades and bazooka rounds fly a prefab in a straight line and explode at the
 * destination. On death it untags itself, marks itself killed in SoldierStorage and reports the
 * damage type to the level end.
 */
using UnityEngine;
using System.Collections;

public class CharacterSoldier : CharacterBase
{
	public int maxShootCount = 2;
	public float shootingCooldown = 0.8f;
	public bool canHitWounded;
	public float hitForce = 10f;
	public float shootingRange = 40f;

	private int shootCount;

	protected override void Start()
	{
		SoldierStatics soldierStatics = GetComponent<SoldierStatics>();
		if (soldierStatics != null)
		{
			// A temporary record holding only the rank's XP lets SetDataValuesRelatedToRank fill
			// in that rank's shooting values.
			SoldierStorage.SoldierData rankData = new SoldierStorage.SoldierData();
			rankData.xp = SoldierStorage.GetRankXPValue(soldierStatics.GetRank());
			SoldierStorage.SetDataValuesRelatedToRank(ref rankData);
			maxShootCount = rankData.shootingRound;
			shootingCooldown = rankData.shootingCooldown;
		}
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		if (!isShooting || isDead || !LevelStatics.isLevelGameOn || PauseGame.IsPaused())
		{
			return;
		}
		if (!CanHit(shootingTarget))
		{
			isShooting = false;
			shootingTarget = null;
			return;
		}
		// Out of range, the target stays set and the cooldown counter pauses until the target is
		// back in range.
		if (Vector3.Distance(myTransform.position, shootingTarget.position) > shootingRange)
		{
			return;
		}
		shootingCooldownCounter -= Time.deltaTime;
		if (shootingCooldownCounter > 0f)
		{
			return;
		}
		shootingCooldownCounter = shootingCooldown;
		FireAt(shootingTarget, hitForce);
		// shootCount falls with every shot, but only SingleRound mode stops on it:
		// SetShootCount(2) gives two shots there.
		shootCount--;
		if (shootCount <= 0 && SoldierShoot.soldierShootMode == SoldierShoot.SoldierShootMode.SingleRound)
		{
			isShooting = false;
		}
	}

	private bool CanHit(Transform target)
	{
		// A wounded character is not alive, yet it can still be finished off when canHitWounded is
		// set.
		if (IsAlive(target))
		{
			return true;
		}
		CharacterBase character = target != null ? target.GetComponent<CharacterBase>() : null;
		return character != null && character.isWounded && canHitWounded;
	}

	protected override void OnDeath(Transform killer, CountAreaDamage.DamageType damageType)
	{
		// Untagging drops it from every later Soldier tag search, such as enemies' targets and the
		// camera's.
		myTransform.tag = "Untagged";
		SoldierStatics soldierStatics = GetComponent<SoldierStatics>();
		if (soldierStatics != null)
		{
			SoldierStorage.KillActiveSoldier(soldierStatics.GetID());
		}
		LevelEndCheck levelEndCheck = GameObject.FindGameObjectWithTag("LevelEnd").GetComponent<LevelEndCheck>();
		if (levelEndCheck != null)
		{
			levelEndCheck.AddDeathReasonToFlurry(damageType.ToString());
		}
	}

	public void StartMoving(Vector3 destination, bool resetPath)
	{
		if (!isDead)
		{
			MoveTo(destination);
		}
	}

	public void StartMovingSeparation(Vector3 offset, bool resetPath)
	{
		if (!isDead)
		{
			// Offsets the current destination, not the current position.
			MoveTo(destination + offset);
		}
	}

	public void StartEndAnimation()
	{
		isMoving = false;
		isShooting = false;
		PlayAnimation("cheer");
	}

	public void SetShootingTarget(Transform target)
	{
		shootingTarget = target;
		LookAtFlat(target.position);
	}

	public void SetShootCount(int count)
	{
		shootCount = count;
	}

	public void SetShootingCooldownCounter(float value)
	{
		shootingCooldownCounter = value;
	}

	public void ShowHealthBar()
	{
		if (healthBar != null)
		{
			healthBar.UpdateHealthBar(health.hitPoints / health.GetOriginalHitPoints());
			healthBar.ShowHealthBar();
		}
	}

	public void ThrowGrenade(Vector3 from, Transform thrower, Vector3 destination, float delay)
	{
		LookAtFlat(destination);
		PlayAnimation("throw");
		StartCoroutine(FlyAndExplode(GetSoldierShoot().grenadePrefab, from, destination, delay, thrower));
	}

	public void FireBazooka(Transform from, Transform shooter, Vector3 destination, float delay)
	{
		LookAtFlat(destination);
		PlayAnimation("bazooka");
		StartCoroutine(FlyAndExplode(GetSoldierShoot().bazookaPrefab, from.position, destination, delay, shooter));
	}

	private SoldierShoot GetSoldierShoot()
	{
		// Takes the prefabs from the first SoldierShoot in the scene.
		return (SoldierShoot)FindObjectsOfType(typeof(SoldierShoot))[0];
	}

	private IEnumerator FlyAndExplode(Transform ammoPrefab, Vector3 from, Vector3 destination, float delay, Transform shooter)
	{
		Transform ammo = (Transform)Instantiate(ammoPrefab, from, ammoPrefab.rotation);
		AreaDamage areaDamage = ammo.GetComponent<AreaDamage>();
		areaDamage.useTrigger = false;
		areaDamage.SetShooter(shooter);
		// Moves the round linearly over delay seconds: with delay 1, it sits halfway after half a
		// second. A destroyed round ends the coroutine. A delay of zero or less skips the flight
		// and explodes at once.
		float time = 0f;
		while (time < delay)
		{
			time += Time.deltaTime;
			if (ammo == null)
			{
				yield break;
			}
			ammo.position = Vector3.Lerp(from, destination, time / delay);
			yield return null;
		}
		// Skips the explosion when the round is gone or has already exploded during flight.
		if (ammo != null && !areaDamage.isExploded)
		{
			ammo.position = destination;
			areaDamage.Explosion();
		}
	}
}
