/*
 * Controls a damageable vehicle that blinks on hits and pays out command points and XP when
 * destroyed. FixedUpdate links its active state to its animation. While the animation plays, the
 * vehicle turns on its kill zone, movement dust and looping sound; when the animation stops, it
 * turns them off. On each switch it also refreshes the A* pathfinding graphs over the collider
 * bounds. isVehicleActive makes ActivateVehicle and DeactivateVehicle act only once per change.
 */
using UnityEngine;
using System.Collections;

public class VehicleBase : Blink {
	
	public float commandPointsYIncrement = 10f;
	
	public bool isMovingVehicle;
	private bool isVehicleActive;
	/// <summary>
	/// Set on the first activation and never cleared here, so IsVehicleTriggered reports whether
	/// the vehicle has ever started moving.
	/// </summary>
	private bool isVehicleTriggered;
	
	protected Health health;
	/// <summary>
	/// Keeps the destruction rewards from being paid more than once when the vehicle is hit again
	/// after reaching zero.
	/// </summary>
	private bool isDestroyed;
	public Transform destroyedPrefab;
	public float destroyedPrefabAppearsTime = 0f;
	
	private int commandPointsValue = 0;
	public CommandPoints.CommandPointsType commandPointsType;
	
	private float xpValue = 0;
	public SoldierStorage.XPType xpType;
	
	protected Transform movementDust;
	
	private HealthBar healthBar;
	
	public float cooldownUpdatePathfindingGraphsCounter = 0f;
	public float cooldownUpdatePathfindingGraphs = 1f;

	protected override void Start ()
	{
		health = myTransform.GetComponent<Health>();
		
		commandPointsValue = GameSettings.GetCommandPointsValue(commandPointsType);
		xpValue = GameSettings.GetXPValue(xpType);
		
		movementDust = myTransform.Find("MovementDust");
		if (movementDust!=null)
		{
			// The dust sound is set up to loop but stays paused until ActivateVehicle plays it.
			movementDust.audio.playOnAwake = false;
			movementDust.audio.loop = true;
			movementDust.audio.Pause();
		}
		
		Transform tempHealthBarPosition = myTransform.Find("HealthBarPosition");
		if (tempHealthBarPosition!=null)
		{
			healthBar = tempHealthBarPosition.GetComponent<HealthBar>();
		}
		
		base.Start();
	}
	
	protected override void FixedUpdate ()
	{
		//check animations
		if (animation.isPlaying)
		{
			ActivateVehicle();
		}
		else
		{
			DeactivateVehicle();
		}
		base.FixedUpdate();
	}
	
	public virtual bool HitVehicle(float hitForce, Transform enemyTarget, CountAreaDamage.DamageType damageType)
	{
		// Without a Health component, hits have no effect and the method returns false.
		if(health!=null)
		{
	        // The blink only happens if the vehicle still had hit points before this hit.
	        if (health.hitPoints > 0)
	        {
	            HitBlink();
	        }
			
	        // Hit points can go below zero. For example, 30 of 100 hit points minus a hit of 40
	        // leaves -10, so -0.1 is passed to UpdateHealthBar.
	        health.hitPoints -= hitForce;
			
			if (healthBar!=null)
			{
				if (health.hitPoints <= 0)
				{
					healthBar.DeathHealthBar();
					healthBar.UpdateHealthBar(health.hitPoints/health.GetOriginalHitPoints());
				}
				else
				{
					healthBar.ShowHealthBar();
					healthBar.UpdateHealthBar(health.hitPoints/health.GetOriginalHitPoints());
				}
			}
			
	        if (health.hitPoints <= 0 && !isDestroyed)
	        {
				isDestroyed = true;
				// Clearing the tag stops tag-based searches from finding the destroyed vehicle.
				myTransform.tag = "Untagged";
				GameObject features =  GameObject.FindGameObjectWithTag("Features");
				if (features != null)
				{
					LevelStatics.AddCommandPoints(commandPointsValue, myTransform.position, commandPointsYIncrement, commandPointsType);
				}
				if (xpType != SoldierStorage.XPType.None)
				{
					// Every object tagged "Soldier" that has SoldierStatics gets the full xpValue;
					// it is not split between them.
					GameObject[] tempSoldiers = GameObject.FindGameObjectsWithTag("Soldier");
					if (tempSoldiers.Length > 0)
					{
						for(int i=0;i<tempSoldiers.Length;i++)
						{
							SoldierStatics tempSoldierStatics = tempSoldiers[i].GetComponent<SoldierStatics>();
							if(tempSoldierStatics != null)
							{
								tempSoldierStatics.AddXP(xpValue);
							}
						}
					}
				}
				// Returns true only on the hit that destroys the vehicle; every other hit returns
				// false.
				return true;
			}
	    }
		
		return false;
	}
	
	public void ActivateVehicle()
	{
		if (isVehicleActive)
		{
			return;
		}
		isVehicleActive = true;
		isVehicleTriggered = true;
		//activate
		Transform tempKillZone = myTransform.Find("KillZone");
		if (tempKillZone != null)
		{
			VehicleKillZone tempVehicleKillZone = tempKillZone.GetComponent<VehicleKillZone>();
			if (tempVehicleKillZone != null)
			{
				tempVehicleKillZone.isActive = true;
			}
		}
		
		if (movementDust!=null)
		{
			movementDust.audio.Play();
			movementDust.GetComponent<ParticleEmitter>().emit = true;
		}
		
		if(myTransform.collider!=null)
		{
			myTransform.collider.enabled = true;
			// The bounds are captured now, at activation, and the graph update runs 2.5 seconds
			// later over that area.
			StartCoroutine(WaitToUpdatePathfinding(2.5f,myTransform.collider.bounds));
		}
	}
	
	private IEnumerator WaitToUpdatePathfinding(float seconds, Bounds bounds)
	{
		yield return new WaitForSeconds(seconds);
		
		AstarPath.active.UpdateGraphs(bounds);
	}
	
	public bool IsVehicleTriggered()
	{
		return isVehicleTriggered;
	}
	
	public void DeactivateVehicle()
	{
		if (!isVehicleActive)
		{
			return;
		}
		
		isVehicleActive = false;
		
		//deactivate
		Transform tempKillZone = myTransform.Find("KillZone");
		if (tempKillZone != null)
		{
			VehicleKillZone tempVehicleKillZone = tempKillZone.GetComponent<VehicleKillZone>();
			if (tempVehicleKillZone != null)
			{
				tempVehicleKillZone.isActive = false;
			}
		}
		
		if (movementDust!=null)
		{
			movementDust.audio.Pause();
			movementDust.GetComponent<ParticleEmitter>().emit = false;
		}
		
		if(myTransform.collider!=null)
		{
			myTransform.collider.enabled = true;
			Bounds tmpBounds =  myTransform.collider.bounds;
			// On deactivation the graphs are updated at once over the collider's current bounds,
			// where the vehicle has stopped.
			AstarPath.active.UpdateGraphs(tmpBounds);
		}
	}
}
