/*
 * Plays a paratrooper's descent and landing. On its first physical contact it spawns a landing
 * effect and a ground soldier, then registers that soldier with water slow-down zones and with the
 * enemy, guard, turret and civilian scripts found by tag. It may also hand the camera to the new
 * soldier. The effect starts as the puff prefab in Start and becomes the splash prefab if a
 * "Water" trigger is entered before touchdown, so trigger order picks the effect. After landing,
 * the trooper's own body is hidden, the parachute fades, and the object is destroyed after
 * destroyParatrooperTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Paratrooper : MonoBehaviour
{
    private Transform myTransform;

    public Transform soldierPrefab;
    public Transform puffPrefab;
    public Transform splashPrefab;

    public Texture snowLandingTexture;

    /// <summary>
    /// Prefab spawned on landing; Start sets it to puffPrefab and OnTriggerEnter may replace it
    /// with splashPrefab.
    /// </summary>
    private Transform landingEffect;

    public float destroyParatrooperTime = 3.0f;

    /// <summary>
    /// Makes the landing run once, even though more collisions can arrive during the destroy delay.
    /// </summary>
    private bool isCollided = false;

    //hide soldier from show after landing
    public Transform soldierTransform;
    public Transform weaponTransform;


    void Start()
    {
        myTransform = transform;
        // The parachute child is optional; without it the animation and fade steps are skipped.
        Transform myParachute = myTransform.Find("parachute");
        if( myParachute != null)
        {
            myParachute.animation.CrossFade("parachute_idle");
        }

        landingEffect = puffPrefab;

    }

	void OnTriggerEnter(Collider other)
    {
        // Nothing switches the effect back, so once water has been touched the splash is used
        // wherever the trooper finally lands.
        if(other.transform.tag == "Water") 
        {
            landingEffect = splashPrefab;
        }
    }
	
	void OnCollisionEnter(Collision collision)
    {
        if(!isCollided)
        {
            isCollided = true;
            // Clearing the tag keeps tag-based searches from finding this trooper once it has
            // landed.
            myTransform.tag = "Untagged";

            // The effect is spawned half a unit above the trooper's position.
            Transform puff = (Transform)Instantiate(landingEffect, myTransform.position + new Vector3(0,0.5f,0), myTransform.rotation);
            ParticleEmitter emitter = puff.GetComponent<ParticleEmitter>();
            if (emitter != null)
            {
                //for snow level
                if(GameObject.FindGameObjectWithTag("Settings").GetComponent<LevelSettings>().levelType == LevelSettings.LevelType.Snow)
                {
                    Color[] anim = puff.GetComponent<ParticleAnimator>().colorAnimation;
                    for(int i=0;i<anim.Length;i++) anim[i] = Color.white;
                    puff.GetComponent<ParticleAnimator>().colorAnimation = anim;
                    puff.GetComponent<ParticleRenderer>().materials[0].mainTexture = snowLandingTexture;
                }

                puff.GetComponent<ParticleEmitter>().emit = true;
            }


            Quaternion newRotation = Quaternion.LookRotation(new Vector3(0, 0, 0));
            Vector3 targetPos = myTransform.position;

            Transform newSoldier = (Transform)Instantiate(soldierPrefab, targetPos, newRotation);

            Health health = newSoldier.transform.GetComponent<Health>();
            if(health != null)
            {
                // Bonus hit points from the level's star count are added on top of the prefab's
                // own value.
                health.SetHitPoints(health.hitPoints + SoldierStorage.GetHpIncreaseRelatedToStars("paratrooper", LevelStatics.GetLevelStars()));
            }

            // The soldier exists only from this point, so each water zone and observer script is
            // told about it here.
            GameObject[] waterColliders = GameObject.FindGameObjectsWithTag("Water");
            for (int i = 0; i < waterColliders.Length; i++)
            {
                ColliderTriggerMovementSpeed colliderTriggerMovementSpeedScript = waterColliders[i].GetComponent<ColliderTriggerMovementSpeed>();
                if (colliderTriggerMovementSpeedScript != null)
                {
                    colliderTriggerMovementSpeedScript.AddSoldierToFollowArray(newSoldier.gameObject);
                }
            }

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for (int i = 0; i < enemies.Length; i++)
            {
                CharacterEnemy script = enemies[i].GetComponent<CharacterEnemy>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] eliminateTargets = GameObject.FindGameObjectsWithTag("Eliminate");
            for (int i = 0; i < eliminateTargets.Length; i++)
            {
                CharacterEnemy script = eliminateTargets[i].GetComponent<CharacterEnemy>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] enemyGuards = GameObject.FindGameObjectsWithTag("EnemyGuard");
            for (int i = 0; i < enemyGuards.Length; i++)
            {
                CharacterEnemyGuard script = enemyGuards[i].GetComponent<CharacterEnemyGuard>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] tankTurrets = GameObject.FindGameObjectsWithTag("TankTurret");
            for (int i = 0; i < tankTurrets.Length; i++)
            {
                TankTurret script = tankTurrets[i].GetComponent<TankTurret>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] technicalTurrets = GameObject.FindGameObjectsWithTag("TechnicalTurret");
            for (int i = 0; i < technicalTurrets.Length; i++)
            {
                TechnicalTurret script = technicalTurrets[i].GetComponent<TechnicalTurret>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] civilians = GameObject.FindGameObjectsWithTag("Civilian");
            for (int i = 0; i < civilians.Length; i++)
            {
                CharacterCivilian script = civilians[i].GetComponent<CharacterCivilian>();
                if (script != null)
                {
                    script.AddObserveTarget(newSoldier.gameObject);
                }
            }

            GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
            if (soldiers != null)
            {
                CameraFollowTarget cameraFollowTargetScript = ((CameraFollowTarget)(Camera.mainCamera.GetComponent("CameraFollowTarget")));
                if(cameraFollowTargetScript != null)
                {
                    // The camera moves to the new soldier when it has no target, when its target
                    // is still a paratrooper, or when its target is a dead soldier; a living
                    // soldier keeps the camera.
                    if(cameraFollowTargetScript.target == null)
                    {
                        cameraFollowTargetScript.SetTarget(newSoldier);
                    }
                    else
                    {
                        Paratrooper tempPara = cameraFollowTargetScript.target.transform.GetComponent<Paratrooper>();
                        if(tempPara != null)
                        {
                            cameraFollowTargetScript.SetTarget(newSoldier);
                        }
                        else
                        {
                            CharacterSoldier tempSoldier = cameraFollowTargetScript.target.transform.GetComponent<CharacterSoldier>();
                            if(tempSoldier != null && tempSoldier.isDead == true)
                            {
                                cameraFollowTargetScript.SetTarget(newSoldier);
                            }
                        }
                    }
                }
            }



            // A trooper that lands on a soldier makes the new soldier step aside after half a
            // second, passing the landing flag to SoldierSeparator.Dodge.
            if(collision.collider.tag == "Soldier")
            {
                StartCoroutine(WaitToDodge(0.5f, newSoldier));
            }

            // Making the body kinematic stops physics from moving it while it waits to be
            // destroyed.
            myTransform.rigidbody.isKinematic = true;

            Transform parachute = myTransform.Find("parachute");
            if( parachute != null)
            {
                parachute.animation.CrossFade("parachute_land");
                // The fade lasts as long as the destroy delay, so the parachute is gone when the
                // object is removed.
                iTween.FadeTo(parachute.gameObject, 0f, destroyParatrooperTime);
            }

            // Only rendering is switched off; the object must stay alive so the parachute can
            // finish fading.
            soldierTransform.renderer.enabled = false;
            weaponTransform.renderer.enabled = false;


            Destroy(myTransform.gameObject, destroyParatrooperTime);

        }
    }

    /// <summary>
    /// Waits, then asks the SoldierSeparator on the "Features" object to move the soldier; that
    /// object must exist when the wait ends.
    /// </summary>
    IEnumerator WaitToDodge(float seconds, Transform soldier)
    {
        yield return new WaitForSeconds(seconds);

        Transform features = GameObject.FindGameObjectWithTag("Features").transform;
        SoldierSeparator soldierSeparatorScript = features.GetComponent<SoldierSeparator>();
        soldierSeparatorScript.Dodge(soldier, true);
    }

    /// <summary>
    /// Stops emission after a delay, either on the transform itself or, when it has no emitter, on
    /// each direct child. Every child must then have a ParticleEmitter.
    /// </summary>
    IEnumerator WaitToDestroy(float seconds, Transform someTransform)
    {
        yield return new WaitForSeconds(seconds);
        if (someTransform != null)
        {
            ParticleEmitter emitter = someTransform.GetComponent<ParticleEmitter>();
            if (emitter != null)
            {
                someTransform.GetComponent<ParticleEmitter>().emit = false;
            }
            else
            {
                int childrenNumber = someTransform.GetChildCount();
                for (int i = 0; i < childrenNumber; i++)
                {
                    someTransform.GetChild(i).GetComponent<ParticleEmitter>().emit = false;
                }
            }
        }
    }
}
