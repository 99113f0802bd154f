/*
 * Drives a turret that fires in bursts. While shooting at a target within maxShootingDistance, it
 * fires one bullet per shootingCooldown until maxShootRound shots have gone out, then pauses for
 * shootRoundCooldown. Each bullet is turned sideways by an angle drawn from a shuffle bag. It
 * relies on TurretBase state such as target, isShooting, the cooldown counters, RotateTurret and
 * Observe. When there is no shooting, FixedUpdate calls Observe once per observingCooldown so it
 * can pick up a target.
 */
using UnityEngine;
using System.Collections;

public class TechnicalTurret : TurretBase {

	public float ammoSpeed = 70f;
	public int maxShootRound = 5;
	public float shootRoundCooldown = 1.5f; 
	public float shootingShuffleAngle = 7f;
	public float muzzleFlameTime = 0.2f;
	
	private int shootCount;
	private float shootRoundCooldownCounter;
	
	/// <summary>
	/// Values are added with weights of 20, 12, 9, 6 and 3 on each side, so smaller deflections get
	/// larger weights. With an angle of 7 the values are 0, ±1.75, ±2.33, ±3.5 and ±7 degrees.
	/// </summary>
	protected ShuffleBag shootingShuffleBag;
	
	private Transform muzzleFlame;
	
    protected override void Start ()
    {
		shootCount = maxShootRound;
		shootingShuffleBag = new ShuffleBag();
		if (shootingShuffleAngle != 0)
		{
			shootingShuffleBag.Add(0f,20);
			shootingShuffleBag.Add(shootingShuffleAngle/4f,12);
			shootingShuffleBag.Add(shootingShuffleAngle/3f,9);
			shootingShuffleBag.Add(shootingShuffleAngle/2f,6);
			shootingShuffleBag.Add(shootingShuffleAngle,3);
		
			shootingShuffleBag.Add(0f,20);
			shootingShuffleBag.Add(-shootingShuffleAngle/4f,12);
			shootingShuffleBag.Add(-shootingShuffleAngle/3f,9);
			shootingShuffleBag.Add(-shootingShuffleAngle/2f,6);
			shootingShuffleBag.Add(-shootingShuffleAngle,3);
		}
        base.Start();
		if (barrel!=null)
		{
			// The muzzle flash is the barrel's "particle_shoot" child; if it is absent, shots fire
			// without a flash.
			muzzleFlame = barrel.Find("particle_shoot");
		}
    }

    void FixedUpdate()
    {
        if (LevelStatics.isLevelGameOn && !PauseGame.IsPaused())
        {
            if (isShooting)
            {
                RotateTurret();
                if (target != null && Vector3.Distance(target.position, myTransform.position) < maxShootingDistance)
                {
					// A running burst pause takes precedence over the per-shot cooldown, so no
					// shot fires until the pause has counted down to zero.
					if (shootRoundCooldownCounter <= 0f)
					{
	                    if (shootingCooldownCounter <= 0)
						{
	                        shootingCooldownCounter = shootingCooldown;
	                        Shoot();
							// This is checked after Shoot because Shoot only decrements shootCount
							// when a bullet actually fires. With maxShootRound 5, the fifth shot
							// brings it to 0, which starts a 1.5 second pause and refills the
							// count to 5.
							if (shootCount <= 0)
							{
								shootRoundCooldownCounter = shootRoundCooldown;
								shootCount = maxShootRound;
							}
	                    }
	                    else
	                    {
	                        ShootingCooldownCounter();
	                    }
					}
					else
					{
						ShootRoundCooldownCounter();
					}
                }
                else
                {
                    // When the target is lost or out of range, the burst pause is cleared but the
                    // shot cooldown is set to its full value, so the next target is first fired on
                    // one full cooldown later. shootCount is not refilled, so a partly used burst
                    // carries over.
                    observingCooldownCounter = 0;
                    shouldShoot = false;
					shootRoundCooldownCounter = 0f;
		            shootingCooldownCounter = shootingCooldown;
					target = null;
                }
            }
            else
            {
                ObservingCooldownCounter();
                if (observingCooldownCounter <= 0)
                {
                    observingCooldownCounter = observingCooldown;
                    Observe();
                }
            }
        }
    }

    private void Shoot()
    {
        if (target != null && barrel != null)
        {
            CharacterBase tempCharacterSelected = target.GetComponent<CharacterBase>();
            if(tempCharacterSelected != null && !tempCharacterSelected.isDead)
            {
                Vector3 tmpTargetPosition = target.position;
                if (target.collider != null)
                {
                    // Half the collider height is added, so the shot is aimed above the target's
                    // position rather than at it.
                    tmpTargetPosition.y += target.collider.bounds.size.y/2f;
                }
                barrel.LookAt(tmpTargetPosition);

				float shuffleAngle = shootingShuffleBag.Next();
				// The deflection is applied only while the bullet is spawned and is undone below,
				// which puts the barrel back to its aimed direction.
				barrel.Rotate(0f,shuffleAngle,0f);
								
                Transform tmpBulletTransform = (Transform)Instantiate(ammoPrefab, barrel.transform.position, barrel.rotation);
				tmpBulletTransform.GetComponent<BulletHit>().shooter = myTransform;
                BulletHit tmpBullet = tmpBulletTransform.GetComponent<BulletHit>();
                if (tmpBullet != null)
                {
                    tmpBullet.isMoving = true;
					tmpBullet.shooter = myTransform;
                    tmpBullet.speed = ammoSpeed;
                }
                // Each bullet is removed after ammoLifeTime, whether or not it hit anything.
                Destroy(tmpBulletTransform.gameObject,ammoLifeTime);
				
				barrel.Rotate(0f,-shuffleAngle,0f);
				
				shootCount--;
				
				if (shootAudioClips != null && shootAudioClips.Length >0)
				{
					int tmpIndex = Functions.GetRandomIndexFromArray(shootAudioClips.Length);
					barrel.audio.clip = shootAudioClips[tmpIndex];
				}
				barrel.audio.Play();
				
				if (muzzleFlame != null)
				{
					muzzleFlame.particleEmitter.emit = true;
					StartCoroutine(WaitToSetMuzzleEmit(muzzleFlameTime));
				}
            }
            else
            {
                // A dead or non-character target ends shooting, so FixedUpdate goes back to
                // observing.
                isShooting = false;
            }
        }
        else
        {
            isShooting = false;
        }
    }
	
	private void ShootRoundCooldownCounter()
	{
		// Called from FixedUpdate, where Time.deltaTime gives the fixed timestep.
		shootRoundCooldownCounter -= Time.deltaTime;
	}
	
	private IEnumerator WaitToDestroy(float seconds, Transform someTransform)
	{
		yield return new WaitForSeconds(seconds);
		if (someTransform != null)
		{
			someTransform.GetComponent<ParticleEmitter>().emit = false;
		}
	}
	
	private IEnumerator WaitToSetMuzzleEmit(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		if (muzzleFlame != null)
		{
			muzzleFlame.particleEmitter.emit = false;
		}
	}
	
}
