/*
 * A zombie chicken chases a randomly picked soldier along paths requested from the A* Seeker. When
 * it gets within attackDistance of any soldier, it explodes, deals area damage through
 * CountAreaDamage and destroys itself. FixedUpdate drives it: it picks a new target when the old
 * one is gone, requests a new path every cooldownToGetNewPath seconds, and runs Run or FireAttack
 * depending on animalMode. Paths come back through the MyCompleteFunction callback, so Run does
 * nothing while path is null. If a hit kills the chicken, it drops zombieDrop at most once.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class ZombieChicken : AnimalBase
{
    public enum ZombieChickenType
    { 
        Bomber,
    };
    public ZombieChickenType zombieChickenType = ZombieChickenType.Bomber;


    public Transform explosionPrefab;
    
    private GameObject target;
    /// <summary>
    /// Snapshot of every soldier, used for the attack distance check; it changes only when
    /// GetSoldierTransforms runs, which SwapPoint also calls after a new soldier joins.
    /// </summary>
    private Transform[] soldierTransforms;
    protected Seeker seeker;
    public Path path;
    /// <summary>
    /// Index into path.vectorPath; reset to 0 whenever a path is requested or arrives.
    /// </summary>
    protected int currentWaypoint = 0;
    private float cooldownToGetNewPathCounter;
    public Transform zombieDrop;
    /// <summary>
    /// Guards the drop, since zombieDrop is replaced by the spawned instance.
    /// </summary>
    private bool isZombieDropDropped = false;
    public Transform zombieRiseAudioPoint;

    public float attackDistance = 6;
    public float explosionDamageRadius = 4;
    public float explosionDamage = 10;
    public float explosionDamageReductionDistance = 4;
    public float explosionPhysicalForceForward = 2000;
    public float explosionPhysicalForceUp = 200;
    public CountAreaDamage.DamageType damageType = CountAreaDamage.DamageType.Zombie;

    public float astarSpeed = 300f;
    public float nextWaypointDistance = 3;
    public float turningSmoothing = 0.3f;
    public float cooldownToGetNewPath = 1;
    /// <summary>
    /// The drop appears 2 units above the chicken.
    /// </summary>
    private Vector3 zombieDropPosition = new Vector3(0, 2, 0);

    /// <summary>
    /// Volume falls linearly with distance to a soldier: with max 1 and range 75, a soldier 30
    /// units away gives 1 × (1 − 30/75) = 0.6.
    /// </summary>
    public float fake3DAudioVolumeMaxRise = 1;
    public float fake3DAudioDistanceMaxRise = 75;

    /// <summary>
    /// GetSoldierTransforms and the Seeker lookup must come before GetNewPath, which needs both a
    /// target and the seeker.
    /// </summary>
    protected override void Start()
    {
        GetSoldierTransforms();
        seeker = GetComponent<Seeker>();
        cooldownToGetNewPathCounter = cooldownToGetNewPath;
        
        base.Start();
        GetNewPath();

        animalMode = AnimalMode.Run;

        if (zombieRiseAudioPoint != null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Soldier");

            if (player != null)
            {
                zombieRiseAudioPoint.audio.volume = fake3DAudioVolumeMaxRise * (1 - Vector3.Distance(player.transform.position, myTransform.position) / fake3DAudioDistanceMaxRise);
            }
            else
            {
                zombieRiseAudioPoint.audio.volume = fake3DAudioVolumeMaxRise * 0.5f;
            }
            // The rise sound object is removed once its clip has had time to finish.
            Destroy(zombieRiseAudioPoint.gameObject, zombieRiseAudioPoint.audio.clip.length);
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any index from 0 to Length − 1
    /// can be the target. With no soldiers found, the old target and list are kept.
    /// </summary>
    public void GetSoldierTransforms()
    {
        GameObject[] soldierObjects = GameObject.FindGameObjectsWithTag("Soldier");
        if (soldierObjects.Length > 0)
        {
            int randomIndex = Random.Range(0, soldierObjects.Length);

            soldierTransforms = new Transform[soldierObjects.Length];
            for (int i = 0; i < soldierObjects.Length; i++)
            {
                if (i == randomIndex)
                {
                    target = soldierObjects[i];
                }
                soldierTransforms[i] = soldierObjects[i].transform;
            }
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void FixedUpdate()
    {
        // A destroyed target compares equal to null in Unity, so a lost target is replaced on the
        // next physics step.
        if (target == null)
        {
            GetSoldierTransforms();
        }
        if (target != null && isActive)
        {
            // Counts down each physics step; with a cooldown of 1, a new path is requested about
            // once per second.
            if (cooldownToGetNewPathCounter <= 0)
            {
                cooldownToGetNewPathCounter = cooldownToGetNewPath;
                GetNewPath();
            }
            else
            {
                cooldownToGetNewPathCounter -= Time.deltaTime;
            }
            switch (animalMode)
            {
                case AnimalMode.Run:
                    animation.CrossFade("run");
                    Run();
                    break;
                case AnimalMode.Attack:
                    FireAttack();
                    break;
            }
        }

        base.FixedUpdate();
    }

    /// <summary>
    /// Clearing path first makes Run idle until the new path arrives through the callback.
    /// </summary>
    private void GetNewPath()
    {
        if (target != null)
        {
            path = null;
            //Create a new path, begining from myTransform.position and ending at Target.transform.position. The function 'MyCompleteFunction' will be called at the end of the search.
            seeker.StartPath(myTransform.position, target.transform.position, MyCompleteFunction);
            currentWaypoint = 0;
        }
    }

    /// <summary>
    /// Checks every cached soldier, not only the target, so any soldier within attackDistance
    /// switches the chicken to attack.
    /// </summary>
    private void Run()
    {
        if (path == null)
        {
            return;
        }

        if (soldierTransforms != null && soldierTransforms.Length > 0)
        {
            for (int i = 0; i < soldierTransforms.Length; i++)
            {
                if (soldierTransforms[i] != null && Vector3.Distance(myTransform.position, soldierTransforms[i].position) <= attackDistance)
                {
                    animalMode = AnimalMode.Attack;
                    return;
                }
            }
        }
        
        //We ended path
        if (currentWaypoint >= path.vectorPath.Length)
        {
            currentWaypoint = 0;
            GetNewPath();
            return;
        }
        Vector3 dir = (path.vectorPath[currentWaypoint] - myTransform.position).normalized;
        // Step size is astarSpeed × fixedDeltaTime, cut by a further 1/40 on Translate; with 300
        // and a 0.02 step this moves 0.15 units per physics step.
        dir *= astarSpeed * Time.fixedDeltaTime;

        // Rotate towards the current waypoint
        if(currentWaypoint < path.vectorPath.Length - 1)
        {
            Vector3 nextWaypoint = path.vectorPath[currentWaypoint + 1];
            nextWaypoint.y = myTransform.position.y;
            // Turns by a fraction turningSmoothing of the flat yaw angle toward the waypoint after
            // the current one, which smooths corners.
            myTransform.Rotate(Vector3.up * Functions.AngleAroundAxis(myTransform.forward, (nextWaypoint - myTransform.position).normalized, Vector3.up) * turningSmoothing);
        }


        myTransform.Translate(dir * 1/40, Space.World);
        // The chicken aims at the next waypoint once it is within nextWaypointDistance of this
        // one.
        if (Vector3.Distance(myTransform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
        {
            currentWaypoint++;
            return;
        }
    }
    
    /// <summary>
    /// Failed paths are dropped, leaving path null until the next periodic request.
    /// </summary>
    public void MyCompleteFunction(Path p)
    {
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    /// <summary>
    /// Clearing isActive stops the chase branch in FixedUpdate, so the attack fires once; target is
    /// non-null because FixedUpdate checks it.
    /// </summary>
    private void FireAttack()
    {
        switch (zombieChickenType)
        {
            case ZombieChickenType.Bomber:
                isActive = false;
                myTransform.LookAt(target.transform);
                StartCoroutine(WaitToExplode(0));
                break;
        }
    }

    /// <summary>
    /// Spawns the explosion effect, applies area damage centred on the chicken through the
    /// CountAreaDamage on the "Features" object, then destroys the chicken.
    /// </summary>
    private IEnumerator WaitToExplode(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (explosionPrefab != null)
        {
            Transform newExplosionePrefab = (Transform)Instantiate(explosionPrefab, myTransform.position, explosionPrefab.rotation);
            if (newExplosionePrefab.GetComponent<ExplosionDestroy>() != null)
            {
            }
            else if (newExplosionePrefab.GetComponent<ParticleSystem>() != null)
            {
                Destroy(newExplosionePrefab.gameObject, newExplosionePrefab.particleSystem.duration + newExplosionePrefab.particleSystem.startLifetime + 1);
            }

            newExplosionePrefab.audio.Play();
        }

        GameObject features = GameObject.FindGameObjectWithTag("Features");
        if (features != null)
        {
            CountAreaDamage countAreaDamage = features.transform.GetComponent<CountAreaDamage>();
            if (countAreaDamage != null)
            {
                countAreaDamage.AreaDamage(myTransform, myTransform, explosionDamageRadius, explosionDamage, explosionDamageReductionDistance, explosionPhysicalForceForward, explosionPhysicalForceUp, false, damageType);
            }
        }

        Destroy(myTransform.gameObject);
    }

    /// <summary>
    /// Base HitAnimal applies the damage first, so isDead reflects this hit before the drop check.
    /// </summary>
    public override void HitAnimal(float hitForce, Transform enemyTarget, bool showHit, CountAreaDamage.DamageType damageType)
    {
        base.HitAnimal(hitForce, enemyTarget, showHit, damageType);
        if (isDead && zombieDrop != null && !isZombieDropDropped)
        {
			AchievementAgent.ZombieChickenKill();
            isZombieDropDropped = true;
            zombieDrop = (Transform)Instantiate(zombieDrop, transform.position + zombieDropPosition, transform.rotation);
            zombieDrop.GetComponent<Drop>().AutoDestroyDrop(false);
        }
    }
}
