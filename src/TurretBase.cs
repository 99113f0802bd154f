/*
 * A turret component that finds the objects tagged Soldier or CivilianSoldier half a second after
 * Start, then aims at the first living one closer than observeDistance. Observe picks the target
 * and sets isShooting. RotateTurret turns the turret horizontally toward that target with iTween
 * until it is within shootingAcceptableAngle, and its own AudioSource loops only while it turns.
 * When no target is in range, Observe plays the parent's AudioSource as a motor sound. The counter
 * helpers subtract Time.deltaTime, and no method here calls them, Observe or RotateTurret, so a
 * subclass or caller must run them each frame.
 */
using UnityEngine;
using System.Collections;

public class TurretBase : MonoBehaviour {

    protected Transform myTransform;	

    /// <summary>
    /// Passed as the time argument to iTween.RotateUpdate on every rotating call of RotateTurret.
    /// </summary>
    public float rotateTime = 6f;

    /// <summary>
    /// Observe clears this at the start of each scan, and RotateTurret clears it when the target is
    /// null; Observe and WakeUpTurret set it.
    /// </summary>
    public bool isShooting;
    protected bool shouldShoot;
    
    public float observeDistance = 40f;
    /// <summary>
    /// Distance to the target Observe examined last; it is overwritten on every pass of the loop.
    /// </summary>
    public float tempObserveDistance;
    public float observingCooldown = 0.5f;
    public float observingCooldownCounter;
	
	/// <summary>
	/// Stays null until the delayed search runs, and AddObserveTarget and RemoveObserveTarget read
	/// its Length, so both need that search to have finished.
	/// </summary>
	protected GameObject[] observeTargets;
	protected bool isTargetsSearched;

    /// <summary>
    /// Seconds the parent's motor sound keeps playing before Observe stops it.
    /// </summary>
    private float vehicleMotorAudioCooldown = 3f;
    private float vehicleMotorAudioCooldownCounter;
	
    public AudioClip[] shootAudioClips;
	
    public float shootingCooldown = 5f;
    /// <summary>
    /// Degrees: RotateTurret keeps turning while the horizontal angle to the target is at least
    /// this.
    /// </summary>
    public float shootingAcceptableAngle = 15f;

	public Transform ammoPrefab;

	public float ammoLifeTime = 2f;

    protected float shootingCooldownCounter;
    protected bool isRotating;

    protected Transform target;
    protected Transform barrel;
	
	public float maxShootingDistance = 60f;

    void Awake()
    {
        myTransform = transform;
    }

    protected virtual void Start()
    {
        // The turret's own source is set to loop and kept paused, so it sounds only while
        // RotateTurret is turning.
        if (audio != null)
        {
            audio.playOnAwake = false;
            audio.loop = true;
            audio.Pause();
        }
        barrel = myTransform.Find("weapon");
		
		// Until the coroutine finishes, isTargetsSearched is false and Observe does nothing.
		StartCoroutine(WaitToFindTargets(0.5f));
		
		// Random starting values between 0 and 1 offset each turret's counters from those of other
		// turrets.
		observingCooldownCounter = Random.value;
		shootingCooldownCounter = Random.value;
    }
	
	private IEnumerator WaitToFindTargets(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		FindObserveTargets();
		isTargetsSearched = true;
	}
	
	public void FindObserveTargets()
	{
		GameObject[] tempSoldiers = GameObject.FindGameObjectsWithTag("Soldier");
		GameObject[] tempSoldiersCiv= GameObject.FindGameObjectsWithTag("CivilianSoldier");
		
		if (tempSoldiers!=null && tempSoldiersCiv!=null)
		{
			// With 3 soldiers and 2 civilians the array holds 5: soldiers at 0 to 2, then
			// civilians at 3 and 4, because i continues from the first loop.
			observeTargets = new GameObject[tempSoldiers.Length + tempSoldiersCiv.Length];
			int i = 0;
			for (i = 0; i < tempSoldiers.Length; i++)
			{
				observeTargets[i] = tempSoldiers[i];
			}
			for (int y=0;y<tempSoldiersCiv.Length;y++)
			{
				observeTargets[i] = tempSoldiersCiv[y];
				i++;
			}
		}
		
		// The combined array is replaced by what Functions.Shuffle returns.
		observeTargets = Functions.Shuffle(observeTargets);
	}

    protected void ObservingCooldownCounter()
    {
        observingCooldownCounter -= Time.deltaTime;
    }

    protected void Observe()
    {
        // If no target qualifies, isShooting stays false after this call.
        isShooting = false;
        if (isTargetsSearched && observeTargets.Length >0)
        {
            for (int i = 0; i < observeTargets.Length; i++)
            {
				if (observeTargets[i] != null)
				{
	                CharacterBase tempCharacterSelected = observeTargets[i].transform.GetComponent<CharacterBase>();
	                if (tempCharacterSelected != null && !tempCharacterSelected.isDead)
	                {
	                    tempObserveDistance = Vector3.Distance(myTransform.position, observeTargets[i].transform.position);
	                    if (tempObserveDistance < observeDistance)
	                    {
	                        // The first match in array order wins, and break ends the scan.
	                        target = observeTargets[i].transform;
	                        isShooting = true;
	                        break;
	                    }
	                    else
	                    {
	                        //drive sounds
	                        if (myTransform.parent.audio != null && !myTransform.parent.audio.isPlaying && tempObserveDistance < myTransform.parent.audio.maxDistance * 1.1f)
	                        {
	                            // The sound starts when a living target outside observeDistance is
	                            // within 1.1 times the parent source's maxDistance, and the
	                            // counter is reset to its full length.
	                            vehicleMotorAudioCooldownCounter = vehicleMotorAudioCooldown;
	                            myTransform.parent.audio.Play();
	                        }
	                        else if (myTransform.parent.audio != null && myTransform.parent.audio.isPlaying)
	                        {
	                            if (vehicleMotorAudioCooldownCounter <= 0)
	                            {
	                                vehicleMotorAudioCooldownCounter = vehicleMotorAudioCooldown;
	                                myTransform.parent.audio.Stop();
	                            }
	                            else
	                            {
	                                // The counter drops once for each out-of-range target per
	                                // call, so with 3 such targets it falls by 3 times deltaTime
	                                // per call.
	                                vehicleMotorAudioCooldownCounter -= Time.deltaTime;
	                            }
	                        }
	                    }
	                }
				}
            }
        }
    }
 
    /// <summary>
    /// Sets the target without any distance or alive check; the next Observe call clears isShooting
    /// again unless it finds a target.
    /// </summary>
    public void WakeUpTurret(Transform target)
    {
        this.target = target;
        isShooting = true;
    }

    protected void ShootingCooldownCounter()
    {
        shootingCooldownCounter -= Time.deltaTime;
    }

    protected void RotateTurret()
    {
        if (target != null)
        {
            CharacterBase tempCharacterSelected = target.GetComponent<CharacterBase>();
            if(tempCharacterSelected != null && !tempCharacterSelected.isDead)
            {
                //horizontally
                float tmpRotateAngle = CountRotateAngle();
                if (tmpRotateAngle != -999)
                {
                    if (tmpRotateAngle >= shootingAcceptableAngle)
                    {
                        isRotating = true;
                        
						Vector3 tmpLookAtVector = target.position;
                        Vector3 tmpPosition = myTransform.position;
                        // Moving the aim point to the turret's own height makes the look rotation
                        // purely horizontal, so the turret turns but never tilts.
                        tmpLookAtVector.y = tmpPosition.y;
                        Quaternion tmpRotation = Quaternion.LookRotation(tmpLookAtVector - tmpPosition);
                        // Each call moves the rotation part of the way toward tmpRotation over
                        // rotateTime, so it has to be called repeatedly to finish the turn.
                        iTween.RotateUpdate(myTransform.gameObject, tmpRotation.eulerAngles, rotateTime);
                        
                        if (audio != null && !audio.isPlaying)
                        {
                            audio.Play();
                        }
                    }
                    else
                    {
                        // Within the acceptable angle the turret stops turning and its rotation
                        // sound pauses.
                        isRotating = false;
                        
                        if (audio != null && audio.isPlaying)
                        {
                            audio.Pause();
                        }
                    }
                }
            }
        }
        else
        {
            isShooting = false;
            // A lost target also resets the observing counter to 0.
            observingCooldownCounter = 0;
            if (audio != null)
            {
                audio.Pause();
            }
        }
    }

    /// <summary>
    /// Returns the angle in degrees between the current rotation and a horizontal look at the
    /// target, from 0 to 180; a target straight behind gives 180. Requires target to be non-null.
    /// </summary>
    protected float CountRotateAngle()
    {
        float tmpRotateAngle = -999;
        Vector3 tmpLookAtVector = target.position;
        Vector3 tmpPosition = myTransform.position;
        tmpLookAtVector.y = tmpPosition.y;
        Quaternion tmpRotation = Quaternion.LookRotation(tmpLookAtVector - tmpPosition);
        tmpRotateAngle = Quaternion.Angle(myTransform.rotation, tmpRotation);
        return tmpRotateAngle;
    }

    public void RemoveObserveTarget(GameObject target)
    {
        for (int i = 0; i < observeTargets.Length; i++)
        {
            // Matches by reference, and each match is passed to Functions.RemoveAt, whose result
            // replaces the array.
            if (observeTargets[i] == target)
            {
                observeTargets = Functions.RemoveAt(observeTargets, i);
            }
        }
    }

    public void AddObserveTarget(GameObject target)
    {
        // Grows the array by one and appends the target last, so Observe checks it after the
        // others; duplicates are not checked.
        GameObject[] arrayTemp = new GameObject[observeTargets.Length];
        for (int i = 0; i < arrayTemp.Length; i++)
        {
            arrayTemp[i] = observeTargets[i];
        }
        observeTargets = new GameObject[arrayTemp.Length + 1];
        for (int i = 0; i < arrayTemp.Length; i++)
        {
            observeTargets[i] = arrayTemp[i];
        }
        observeTargets[observeTargets.Length - 1] = target;
    }
	
	public bool isObserveTargetSearched()
	{
		return isTargetsSearched;
	}
}
