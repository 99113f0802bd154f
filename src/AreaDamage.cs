/*
 * Runs a thrown explosive: it blows up either when it enters a trigger or a set time after its
 * first physical collision, whichever comes first. Explosion spawns the effect prefab with a
 * random sound, turns its particles on and hands the damage to the CountAreaDamage found on the
 * "Features" object. It then shakes the camera, stops the object's own trail particles, adds a
 * grenade decal and destroys the object. isExploded makes sure only one of the two paths explodes
 * it.
 */
using UnityEngine;
using System.Collections;

public class AreaDamage : MonoBehaviour {

    private Transform myTransform;

    public Transform explosionPrefab;
	public AudioClip[] explosionAudioClips;
    public float explosionTime = 2f;
	
	public bool smallDamageForShooter;

    public float damageRadius = 4f;
    public float damage = 10f;
    public float damageReductionDistance = 4f;

    public float explosionPhysicalForceForward = 2000f;
    public float explosionPhysicalForceUp = 200f;
	
	/// <summary>
	/// Set first thing in Explosion; OnTriggerEnter and WaitToExplode both check it, so a trigger
	/// hit during the post-collision wait stops the delayed explosion from running a second time.
	/// </summary>
	public bool isExploded;

	/// <summary>
	/// Only the first OnCollisionEnter applies drag and starts the countdown, so later bounces
	/// neither restart nor stack timers.
	/// </summary>
	private bool isFirstCollision = true;
	public bool setDragWhenCollision;
	public float waitTimeFromFirstCollision = 2f;
	
	public CountAreaDamage.DamageType damageType;
	
	/// <summary>
	/// Stays null unless SetShooter is called; it is passed as-is to CountAreaDamage.AreaDamage
	/// together with smallDamageForShooter.
	/// </summary>
	private Transform shooter;

	public bool useTrigger =true;
	public float drag = 4f;
	
    void Awake()
    {
        myTransform = transform;
    }
	
	public void SetShooter(Transform t)
	{
		shooter = t;
	}
	
	public void Explosion()
	{
		isExploded = true;
        //instance explosion with wait time and sound
        Transform tempExplosion = (Transform)Instantiate(explosionPrefab, myTransform.position + new Vector3(0, 0.5f, 0), myTransform.rotation);
		//sounds
		if (explosionAudioClips != null && explosionAudioClips.Length >0)
		{
			int tmpIndex = Functions.GetRandomIndexFromArray(explosionAudioClips.Length);
			tempExplosion.audio.clip = explosionAudioClips[tmpIndex];
		}
		
		// If the prefab root has an emitter, only that one is switched on; otherwise each direct
		// child is expected to carry its own emitter.
		ParticleEmitter tempEmitter = tempExplosion.GetComponent<ParticleEmitter>();
		if (tempEmitter != null)
		{
	        tempExplosion.GetComponent<ParticleEmitter>().emit = true;
		}
		else
		{
			int tmpChildCount = tempExplosion.GetChildCount();
			for(int i=0;i< tmpChildCount;i++)
			{
		        tempExplosion.GetChild(i).GetComponent<ParticleEmitter>().emit = true;
			}
		}
		
		// the grenade goes at once: the camera keeps the explosion's timer running
		Camera.main.GetComponent<CameraFollowTarget>().StartCoroutine(WaitToDestroy(explosionTime, tempExplosion));

        // Damage is resolved only through this tagged object; if the tag or component is missing,
        // the explosion is purely visual.
        GameObject features = GameObject.FindGameObjectWithTag("Features");
		if (features!=null)
		{
	        CountAreaDamage tempCountAreaDamage = features.transform.GetComponent<CountAreaDamage>();
	        if (tempCountAreaDamage != null)
	        {
				tempCountAreaDamage.AreaDamage(myTransform, shooter, damageRadius, damage, damageReductionDistance, explosionPhysicalForceForward, explosionPhysicalForceUp, smallDamageForShooter,damageType);
	        }
		}
		
		Camera.main.transform.GetComponent<CameraFollowTarget>().Shake();
		
		// The projectile's own "Particle System" child is told to stop emitting.
		Transform tempParticle = myTransform.Find("Particle System");
		if (tempParticle!=null)
		{
			ParticleEmitter tempParticleEmitter = tempParticle.GetComponent<ParticleEmitter>();
			if (tempParticleEmitter!=null)
			{
				tempParticleEmitter.emit = false;
			}
		}
		
		DecalSystem tempDecal = Camera.mainCamera.GetComponent<DecalSystem>();
		tempDecal.AddDecal(DecalSystem.DecalType.Grenade, transform.position);

        // Destroying the object last keeps myTransform valid for every step above, and it also
        // ends any pending WaitToExplode coroutine on this object.
        Destroy(myTransform.gameObject);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (useTrigger && !isExploded)
		{
			Explosion();
		}
	}

    private IEnumerator WaitToDestroy(float seconds, Transform someTransform)
    {
        yield return new WaitForSeconds(seconds);
        // The effect may already have been destroyed during the wait, so both steps check for null
        // first.
        if (someTransform != null)
        {
			ParticleEmitter particleEmitter = someTransform.GetComponent<ParticleEmitter>();
			if (particleEmitter != null)
			{
					someTransform.GetComponent<ParticleEmitter>().emit = false;
			}
			else
			{
				int tmpChildCount = someTransform.GetChildCount();
				for(int i=0;i< tmpChildCount;i++)
				 {
	                someTransform.GetChild(i).GetComponent<ParticleEmitter>().emit = false;
				 }
			}
        }

        if (someTransform != null)
        {
            Destroy(someTransform.gameObject);
        }
    }
	
	void OnCollisionEnter(Collision Other)
	{
		if (isFirstCollision)
		{
			isFirstCollision = false;
			if (setDragWhenCollision)
			{
				myTransform.rigidbody.drag = drag;
			}
			// For example, with the default wait of 2 it explodes 2 seconds after the first hit,
			// unless a trigger contact has already set it off.
			StartCoroutine(WaitToExplode(waitTimeFromFirstCollision));
		}
	}
	
	private IEnumerator WaitToExplode(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		if(!isExploded)
		{
			Explosion();
		}
	}

}
