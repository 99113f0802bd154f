/*
 * Shared behaviour of the game's characters: walking in a straight line toward a destination,
 * taking hits, dying or lying wounded first, and finding the nearest living target. Subclasses
 * drive it through MoveTo, StopMoving, FireAt and GetObservedTarget, and react to a kill in
 * OnDeath. Damage goes to the Health component and the child HealthBar. Reaching zero hit points
 * sets isDead, pushes the rigidbody, calls OnDeath, then starts either a wounded bleed-out or Die.
 * Observed targets are gathered once, half a second after Start, by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterBase : MonoBehaviour
{
	public bool isDead;
	public bool isWounded;
	public bool isMoving;
	public bool isShooting;

	public bool canBeWounded;
	public float smallDamageFactor = 0.2f;
	public float walkSpeed = 8f;
	public float arriveDistance = 0.5f;
	public string[] idleAnimations = new string[0];

	protected Transform myTransform;
	protected Health health;
	protected HealthBar healthBar;
	protected Transform shootingTarget;
	protected float shootingCooldownCounter;
	protected Vector3 destination;
	protected List<GameObject> observeTargets = new List<GameObject>();
	/// <summary>
	/// Set once the delayed search has filled observeTargets.
	/// </summary>
	private bool isTargetsSearched;
	/// <summary>
	/// The clip played on stopping; SetRandomIdleAnimation replaces it.
	/// </summary>
	private string idleAnimation = "idle";

	void Awake()
	{
		myTransform = transform;
		health = GetComponent<Health>();
	}

	protected virtual void Start()
	{
		healthBar = GetComponentInChildren<HealthBar>();
		// Until the search runs, observeTargets holds only what AddObserveTarget added, so
		// GetObservedTarget finds nothing else.
		StartCoroutine(WaitToFindObserveTargets(0.5f));
	}

	protected virtual void Update()
	{
		if (!isMoving)
		{
			return;
		}
		Vector3 position = myTransform.position;
		Vector3 nextPosition = Vector3.MoveTowards(position, destination, walkSpeed * Time.deltaTime);
		// A shooting character keeps the facing that LookAtFlat gave it toward its target.
		// MoveTowards never overshoots the destination.
		if (!isShooting && nextPosition != position)
		{
			myTransform.rotation = Quaternion.LookRotation(nextPosition - position);
		}
		myTransform.position = nextPosition;
		// Stops within arriveDistance (0.5 by default) rather than requiring exact arrival.
		if (Vector3.Distance(nextPosition, destination) <= arriveDistance)
		{
			StopMoving();
		}
	}

	public void HitCharacter(float hitForce, Transform enemyTarget, bool showHit, Vector3 hitPosition,
	                         float physicalForceForward, float physicalForceUp, bool isSmallDamage, CountAreaDamage.DamageType damageType)
	{
		// A dead character reacts only while wounded: the next hit finishes it through Die. A
		// fully dead one ignores hits.
		if (isDead)
		{
			if (isWounded)
			{
				Die();
			}
			return;
		}

		// Small damage is scaled: hitForce 10 with smallDamageFactor 0.2 removes 2 hit points.
		health.hitPoints -= isSmallDamage ? hitForce * smallDamageFactor : hitForce;
		if (healthBar != null)
		{
			healthBar.UpdateHealthBar(health.hitPoints / health.GetOriginalHitPoints());
			if (showHit)
			{
				healthBar.ShowHealthBar();
			}
		}
		// Hit points may drop below zero; any value at or under zero counts as death.
		if (health.hitPoints > 0f)
		{
			return;
		}

		isDead = true;
		isMoving = false;
		isShooting = false;
		shootingTarget = null;
		if (healthBar != null)
		{
			healthBar.DeathHealthBar();
		}
		if (rigidbody != null)
		{
			// Pushes away from the hit point plus upward. If hitPosition equals the position,
			// normalized yields zero and only the upward force remains.
			rigidbody.AddForce((myTransform.position - hitPosition).normalized * physicalForceForward + Vector3.up * physicalForceUp);
		}
		// OnDeath runs before the kill is scored and before the wounded or death animation starts.
		OnDeath(enemyTarget, damageType);
		ZombiePoints zombiePoints = GetComponent<ZombiePoints>();
		if (zombiePoints != null)
		{
			zombiePoints.ScoreKill();
		}

		// Only bullets leave a woundable character lying wounded; every other damage type kills at
		// once.
		if (canBeWounded && damageType == CountAreaDamage.DamageType.Bullet)
		{
			isWounded = true;
			PlayAnimation("wounded");
			StartCoroutine(WaitToBleedOut(GameSettings.woundedDeadTime));
		}
		else
		{
			Die();
		}
	}

	protected virtual void OnDeath(Transform killer, CountAreaDamage.DamageType damageType)
	{
	}

	private void Die()
	{
		isWounded = false;
		PlayAnimation("death");
		AttackIndicator attackIndicator = GetComponent<AttackIndicator>();
		if (attackIndicator != null)
		{
			attackIndicator.Hide();
		}
		// The object is removed after a delay from GameSettings, which leaves time for the death
		// animation.
		Destroy(gameObject, GameSettings.destroyTimeAfterDeathWaitMedi);
	}

	private IEnumerator WaitToBleedOut(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// A hit during the wait may already have run Die, which clears isWounded, so Die does not
		// run twice.
		if (isWounded)
		{
			Die();
		}
	}

	public int GetIdleAnimationCount()
	{
		return idleAnimations.Length;
	}

	public string SetRandomIdleAnimation()
	{
		// With no idle animations listed, it falls back to the clip named idle.
		idleAnimation = idleAnimations.Length > 0 ? idleAnimations[Random.Range(0, idleAnimations.Length)] : "idle";
		if (!isMoving && !isDead)
		{
			PlayAnimation(idleAnimation);
		}
		return idleAnimation;
	}

	public void AddObserveTarget(GameObject target)
	{
		observeTargets.Add(target);
	}

	public bool isObserveTargetSearched()
	{
		return isTargetsSearched;
	}

	private IEnumerator WaitToFindObserveTargets(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		FindObserveTargets();
		isTargetsSearched = true;
	}

	protected virtual void FindObserveTargets()
	{
		// Takes the Soldier-tagged objects present at search time; objects spawned later count
		// only if AddObserveTarget adds them.
		observeTargets.AddRange(GameObject.FindGameObjectsWithTag("Soldier"));
	}

	protected Transform GetObservedTarget(float radius)
	{
		Transform nearest = null;
		// Starting from radius means only targets strictly nearer than radius count. Null and dead
		// entries are skipped, not removed.
		float nearestDistance = radius;
		for (int i = 0; i < observeTargets.Count; i++)
		{
			if (observeTargets[i] != null && IsAlive(observeTargets[i].transform))
			{
				float distance = Vector3.Distance(myTransform.position, observeTargets[i].transform.position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = observeTargets[i].transform;
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// Checks CharacterBase, then AnimalBase, then Health. A null target, or one with none of
	/// these, counts as not alive.
	/// </summary>
	protected static bool IsAlive(Transform target)
	{
		if (target == null)
		{
			return false;
		}
		CharacterBase character = target.GetComponent<CharacterBase>();
		if (character != null)
		{
			return !character.isDead;
		}
		AnimalBase animal = target.GetComponent<AnimalBase>();
		if (animal != null)
		{
			return !animal.isDead;
		}
		Health targetHealth = target.GetComponent<Health>();
		return targetHealth != null && targetHealth.hitPoints > 0f;
	}

	protected void MoveTo(Vector3 point)
	{
		destination = point;
		// Keeps the character at its own height, so movement stays on the horizontal plane.
		destination.y = myTransform.position.y;
		// The run animation starts only when movement begins; retargeting while moving keeps it
		// running.
		if (!isMoving)
		{
			isMoving = true;
			PlayAnimation("run");
		}
	}

	protected void StopMoving()
	{
		isMoving = false;
		PlayAnimation(idleAnimation);
	}

	protected void FireAt(Transform target, float hitForce)
	{
		LookAtFlat(target.position);
		PlayAnimation("shoot");
		// Every shot lands: it goes straight to CountAreaDamage as bullet damage with no push and
		// no miss check.
		CountAreaDamage.HitTarget(target, myTransform, hitForce, target.position, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
	}

	protected void LookAtFlat(Vector3 point)
	{
		point.y = myTransform.position.y;
		// Skips LookAt when the point is the character's own position, which gives no direction.
		if (point != myTransform.position)
		{
			myTransform.LookAt(point);
		}
	}

	protected void PlayAnimation(string clipName)
	{
		PlayAnimation(animation, clipName);
	}

	public static void PlayAnimation(Animation animation, string clipName)
	{
		// A missing Animation component or clip is skipped silently.
		if (animation != null && animation[clipName] != null)
		{
			animation.CrossFade(clipName);
		}
	}
}
