/*
 * Places an extra soldier at this point that stays out of the squad until an active soldier
 * reaches the point, then hands it over to the player. StartSwapPoint spawns the soldier untagged,
 * so searches for the "Soldier" tag elsewhere skip it. When the point is active, either
 * OnTriggerEnter or a proximity check in ActivatePoint leads to Swap. Swap plays a cheer and an
 * effect, and WaitToSwap then tags the soldier as "Soldier" and registers it with water zones,
 * enemies, turrets, civilians and chickens already in the scene. The flags isStarted, isActive and
 * isTriggered gate each step, and ResetSwapPoint clears them and removes the spawned soldier.
 */
using UnityEngine;
using System.Collections;

public class SwapPoint : MonoBehaviour
{
    private Transform myTransform;
    /// <summary>
    /// Set by StartSwapPoint and cleared by ResetSwapPoint; OnTriggerEnter swaps only while this is
    /// true.
    /// </summary>
    private bool isStarted = false;
    private bool isActive = false;
    /// <summary>
    /// Set as soon as a swap is pending or done, so OnTriggerEnter cannot start a second swap while
    /// a delayed one is waiting.
    /// </summary>
    private bool isTriggered = false;
    /// <summary>
    /// Its particle emitter shows the point's state: it emits while the point is started or active
    /// and stops on deactivate, reset or SetRingParticleOff.
    /// </summary>
    public Transform ring;
    public Transform newSoldierPrefab;
    /// <summary>
    /// The single soldier instance spawned by StartSwapPoint; an earlier one is destroyed before a
    /// new one is spawned, and ResetSwapPoint also destroys it.
    /// </summary>
    private Transform newSoldier;
    public Transform effectPrefab;
    /// <summary>
    /// When true, WaitToSwap halves the new soldier's hit points and reports the zombie Lazarus
    /// achievement; ResetSwapPoint sets it back to false.
    /// </summary>
    public bool isRespawn = false;
    public bool showGizmo = true;

    void Awake()
    {
        myTransform = transform;
    }

    void Start()
    {
    }

    /// <summary>
    /// Returns the point to its unstarted state: removes the spawned soldier, stops the ring and
    /// clears every flag, including isRespawn.
    /// </summary>
    public void ResetSwapPoint()
    {
        if (newSoldier != null)
        {
            Destroy(newSoldier.gameObject);
        }
        if (ring != null && ring.particleEmitter != null)
        {
            ring.particleEmitter.emit = false;
        }
        isStarted = false;
        isActive = false;
        isTriggered = false;
        isRespawn = false;
    }

    /// <summary>
    /// Arms the point without activating it; isActive stays false until ActivatePoint is called.
    /// </summary>
    public void StartSwapPoint()
    {
        isStarted = true;
        isActive = false;
        isTriggered = false;

        if (ring != null && ring.particleEmitter != null)
        {
            // Ring particles are skipped when GameSettings reports a low iPhone generation.
            if (!GameSettings.IsLowiPhoneGeneration())
            {
                ring.particleEmitter.emit = true;
            }
        }
        if (newSoldier != null)
        {
            Destroy(newSoldier.gameObject);
        }

        newSoldier = Instantiate(newSoldierPrefab, myTransform.position, myTransform.rotation) as Transform;
        // Left untagged so "Soldier" tag searches, including the one in ActivatePoint and the tag
        // check in OnTriggerEnter, ignore it until WaitToSwap tags it.
        newSoldier.tag = "Untagged";
    }

    public void SetRingParticleOff()
    {
        if (ring != null && ring.particleEmitter != null)
        {
           ring.particleEmitter.emit = false;
        }
    }

	/// <summary>
	/// OnTriggerEnter fires only when a collider enters, so this checks for a soldier already
	/// standing inside when the point becomes active. It compares each distance with the
	/// SphereCollider radius; with radius 3, a soldier 2.5 units away starts the swap.
	/// </summary>
	public void ActivatePoint()
	{
		if (!isActive)
		{
			isActive = true;
            if (ring != null && ring.particleEmitter != null)
            {
                if (!GameSettings.IsLowiPhoneGeneration())
                {
                    ring.particleEmitter.emit = true;
                }
            }

            GameObject[] soldierGameObjects = GameObject.FindGameObjectsWithTag("Soldier");
            for (int i = 0; i < soldierGameObjects.Length; i++)
            {
                if (Vector3.Distance(soldierGameObjects[i].transform.position, myTransform.position) < myTransform.GetComponent<SphereCollider>().radius)
                {
                    // isTriggered is set before the 0.5 second wait, so a trigger entry during the
                    // wait cannot start a second swap; break keeps it to one coroutine.
                    isTriggered = true;
                    StartCoroutine(WaitToStartSwap(0.5f));
                    break;
                }
            }
		}
	}

	public void DeactivatePoint()
	{
		if (isActive)
		{
			isActive = false;
            if (ring != null && ring.particleEmitter != null)
            {
                ring.particleEmitter.emit = false;
            }
		}
	}

    /// <summary>
    /// Needs a started, active, untriggered point and an entering collider tagged "Soldier" that is
    /// not the spawned soldier itself.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.transform != newSoldier && isStarted && isActive && !isTriggered && other.transform.tag == "Soldier")
        {
            Swap();
        }
    }

    private IEnumerator WaitToStartSwap(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Swap();
    }

    /// <summary>
    /// Marks the swap and deactivates the point first. The handover then waits for the length of
    /// the cheer clip if there is one, or runs at once. If no soldier was spawned, no handover
    /// happens.
    /// </summary>
    private void Swap()
    {
        isTriggered = true;
        DeactivatePoint();

        if (newSoldier != null && newSoldier.animation["cheer"] != null)
        {
            newSoldier.animation["cheer"].wrapMode = WrapMode.Once;
            // A high layer makes the cheer override the soldier's other animations while it plays.
            newSoldier.animation["cheer"].layer = 10000;
            newSoldier.animation.CrossFade("cheer");
            
            if (effectPrefab != null)
            {
                Transform newEffectPrefab = (Transform)Instantiate(effectPrefab, newSoldier.transform.position, effectPrefab.rotation);

                // Effects with an ExplosionDestroy component are not timed here; only plain
                // particle effects get a destroy timer.
                if (newEffectPrefab.GetComponent<ExplosionDestroy>() != null)
                {
                }
                else if (newEffectPrefab.GetComponent<ParticleSystem>() != null)
                {
                    // Lifetime is duration plus start lifetime plus one second; with a 2 s
                    // duration and 1.5 s lifetime the effect is removed after 4.5 s.
                    StartCoroutine(WaitToDestroy(newEffectPrefab.particleSystem.duration + newEffectPrefab.particleSystem.startLifetime + 1, newEffectPrefab));
                }

                newEffectPrefab.audio.Play();
            }

            StartCoroutine(WaitToSwap(newSoldier.animation["cheer"].length));
        }
        else if (newSoldier != null)
        {
            StartCoroutine(WaitToSwap(0f));
        }

		if (MenuProperties.nextMissionIsZombie)
		{
			// The new soldier is still untagged here, so this counts only the soldiers already in
			// the squad.
			GameObject[] soldierObjects = GameObject.FindGameObjectsWithTag("Soldier");
			if (soldierObjects.Length == 3)
			{
				AchievementAgent.SubmitAchievement(AchievementAgent.ZombieAchievementType.STRENGTH_IN_NUMBERS);
			}
		}
    }

    /// <summary>
    /// After the delay, makes the spawned soldier a full squad member and tells every system that
    /// cached the squad about it.
    /// </summary>
    private IEnumerator WaitToSwap(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (!isRespawn)
        {
        }
        else
        {
			//Zombie Achievement
			AchievementAgent.ZombieLazarus();
        }

        if (newSoldier != null)
        {
            newSoldier.tag = "Soldier";
            if (isRespawn)
            {
                // A respawned soldier starts at half the prefab's hit points, e.g. 100 becomes 50.
                newSoldier.GetComponent<Health>().hitPoints = newSoldier.GetComponent<Health>().hitPoints * 0.5f;
            }

            // String.Contains is case-sensitive, so only a point whose name contains lowercase
            // "soldier" limits the new soldier to 2 shots with a 0.75 cooldown.
            if (myTransform.name.Contains("soldier"))
            {
                CharacterSoldier characterSoldier = newSoldier.GetComponent<CharacterSoldier>();
                if (characterSoldier != null)
                {
                    characterSoldier.maxShootCount = 2;
                    characterSoldier.shootingCooldown = 0.75f;
                }
            }
            
            // Water triggers keep their own list of soldiers, so the new one must be added for
            // their speed effect to reach it.
            GameObject[] waters = GameObject.FindGameObjectsWithTag("Water");
            foreach (GameObject water in waters)
            {
                ColliderTriggerMovementSpeed colliderTriggerMovementSpeed = water.GetComponent<ColliderTriggerMovementSpeed>();
                if (colliderTriggerMovementSpeed != null)
                {
                    colliderTriggerMovementSpeed.AddSoldierToFollowArray(newSoldier.gameObject);
                }
            }

            // Only chargers that have already searched for targets get the new soldier added, and
            // GetSoldierTransforms refreshes their soldier list; enemies tagged "Eliminate" are
            // handled the same way below.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject someEnemy in enemies)
            {
                CharacterEnemyCharge characterEnemyCharge = someEnemy.GetComponent<CharacterEnemyCharge>();
                if (characterEnemyCharge != null && characterEnemyCharge.isObserveTargetSearched() == true)
                {
                    characterEnemyCharge.AddObserveTarget(newSoldier.gameObject);
                    characterEnemyCharge.GetSoldierTransforms();
                }
            }
            GameObject[] eliminates = GameObject.FindGameObjectsWithTag("Eliminate");
            foreach (GameObject someEnemy in eliminates)
            {
                CharacterEnemyCharge characterEnemyCharge = someEnemy.GetComponent<CharacterEnemyCharge>();
                if (characterEnemyCharge != null && characterEnemyCharge.isObserveTargetSearched() == true)
                {
                    characterEnemyCharge.AddObserveTarget(newSoldier.gameObject);
                    characterEnemyCharge.GetSoldierTransforms();
                }
            }
            GameObject[] enemyGuards = GameObject.FindGameObjectsWithTag("EnemyGuard");
            foreach (GameObject enemyGuardObject in enemyGuards)
            {
                CharacterEnemyGuard characterEnemyGuard = enemyGuardObject.GetComponent<CharacterEnemyGuard>();
                if (characterEnemyGuard != null && characterEnemyGuard.isObserveTargetSearched() == true)
                {
                    characterEnemyGuard.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] tankTurrets = GameObject.FindGameObjectsWithTag("TankTurret");
            foreach (GameObject tankTurretObject in tankTurrets)
            {
                TankTurret tankTurret = tankTurretObject.GetComponent<TankTurret>();
                if (tankTurret != null && tankTurret.isObserveTargetSearched() == true)
                {
                    tankTurret.AddObserveTarget(newSoldier.gameObject);
                }
            }
            GameObject[] technicalTurrets = GameObject.FindGameObjectsWithTag("TechnicalTurret");
            foreach (GameObject technicalTurretObject in technicalTurrets)
            {
                TechnicalTurret technicalTurret = technicalTurretObject.GetComponent<TechnicalTurret>();
                if (technicalTurret != null && technicalTurret.isObserveTargetSearched() == true)
                {
                    technicalTurret.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] civilians = GameObject.FindGameObjectsWithTag("Civilian");
            foreach (GameObject civilian in civilians)
            {
                CharacterCivilian characterCivilians = civilian.GetComponent<CharacterCivilian>();
                if (characterCivilians != null && characterCivilians.isObserveTargetSearched() == true)
                {
                    characterCivilians.AddObserveTarget(newSoldier.gameObject);
                }
            }
            
            // Chickens re-run GetSoldierTransforms, which rebuilds their soldier list and picks a
            // new random target that may be the new soldier.
            GameObject[] chickens = GameObject.FindGameObjectsWithTag("Animal");
            foreach (GameObject someChicken in chickens)
            {
                ZombieChicken zombieChicken = someChicken.GetComponent<ZombieChicken>();
                if (zombieChicken != null)
                {
                    zombieChicken.GetSoldierTransforms();
                }
            }
        }
    }

    /// <summary>
    /// Destroys the given effect after the delay; Swap uses it for particle effects without
    /// ExplosionDestroy.
    /// </summary>
    private IEnumerator WaitToDestroy(float seconds, Transform someTransform)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(someTransform.gameObject);
    }
}
