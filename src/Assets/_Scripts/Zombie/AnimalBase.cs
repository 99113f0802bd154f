/*
 * Base behaviour for animal enemies. HitAnimal subtracts each hit from the Health component; the
 * first hit that takes hit points to zero or below marks the animal dead and inactive, scores the
 * kill through ZombiePoints when present, plays the death animation and destroys the object after
 * a delay. Subclasses extend Start, Update and FixedUpdate.
 */
using UnityEngine;

public class AnimalBase : MonoBehaviour
{
	public enum AnimalMode
	{
		Run,
		Attack
	}

	protected Transform myTransform;
	protected AnimalMode animalMode;
	protected bool isActive;
	public bool isDead;

	protected Health health;

	void Awake()
	{
		myTransform = transform;
	}

	protected virtual void Start()
	{
		health = GetComponent<Health>();
		isActive = true;
	}

	protected virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
	}

	public virtual void HitAnimal(float hitForce, Transform enemyTarget, bool showHit, CountAreaDamage.DamageType damageType)
	{
		// Later hits are ignored, so a kill scores only once.
		if (isDead)
		{
			return;
		}
		health.hitPoints -= hitForce;
		if (health.hitPoints <= 0f)
		{
			isDead = true;
			isActive = false;
			ZombiePoints zombiePoints = GetComponent<ZombiePoints>();
			if (zombiePoints != null)
			{
				zombiePoints.ScoreKill();
			}
			CharacterBase.PlayAnimation(animation, "death");
			Destroy(gameObject, GameSettings.destroyTimeAfterDeathWaitMedi);
		}
	}
}
