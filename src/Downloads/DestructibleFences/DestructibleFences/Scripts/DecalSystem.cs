/*
 * Places ground decals for grenade blasts, blood and zombie stains and footsteps, using fixed-size
 * pools of prefab instances created up front. Each pool is a Decal that reuses its instances in a
 * ring. Once a pool is full, the oldest mark is moved to the new spot instead of a new instance
 * being spawned. DecalSystem drives the pools' Start, Update and Reset from its own Start, Update
 * and ResetDecals. The zombie pool is only set up and driven when the next mission is a zombie
 * mission.
 */
using UnityEngine;

public class DecalSystem : MonoBehaviour {
	
	public int explosionMax;
	public Transform explosionPrefab;
	public int bloodStainMax;
	public Transform bloodStainPrefab;
	public int zombieStainMax;
	public Transform zombieStainPrefab;
	public int foodStepMax;
	public Transform foodStepPrefab;
	Decal explosion = new Decal();
	Decal bloodStain = new Decal();
	Decal zombieStain = new Decal();
	Decal foodStep = new Decal();
	public float footStepTimer = 0.8f;
	
	public enum DecalType  {
		Grenade,
		BloodStain,
		Footstep,
		ZombieStain
	}
	
	void Start () {
		explosion.Start(explosionPrefab, explosionMax, false);
		bloodStain.Start(bloodStainPrefab, bloodStainMax, true);
		if(MenuProperties.nextMissionIsZombie)
		{
			zombieStain.Start(zombieStainPrefab, zombieStainMax, true);
		}
	}
	
	void Update() {
		explosion.Update();
		bloodStain.Update();
		if(MenuProperties.nextMissionIsZombie)
		{
			zombieStain.Update();
		}
	}

	public void AddDecal(DecalType type, Vector3 pos)
	{
		// Devices that GameSettings reports as a low iPhone generation get no decals at all.
		if(GameSettings.IsLowiPhoneGeneration())
		{
			return;
		}
		
		RaycastHit hit = new RaycastHit();
		
		//We now also cast a ray against water (we use a combined layermask)
		
		//Grenade explosions only create explosion DecalType
		if(DecalType.Grenade.Equals(type)) {
			// Water is in the mask so that a ray over water stops at the surface, and such hits
			// are then dropped instead of marking the ground below. The ray starts 2 units above
			// pos and runs 7 units, reaching 5 units below pos.
			int myLayerMask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Water"));
			if(Physics.Raycast(pos+new Vector3(0,2,0), Vector3.down, out hit, 7, myLayerMask))
			{
				if(hit.transform.tag != "Water")
				{
					explosion.NewDecal(hit);
				}
			}
		}
		
		if(DecalType.BloodStain.Equals(type)) {
			int myLayerMask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Water"));
			if(Physics.Raycast(pos+new Vector3(0,2,0), Vector3.down, out hit, 7, myLayerMask))
			{
				if(hit.transform.tag != "Water")
				{
					bloodStain.NewDecal(hit);
				}
			}
		}
		
		if(DecalType.ZombieStain.Equals(type)) {
			int myLayerMask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Water"));
			if(Physics.Raycast(pos+new Vector3(0,2,0), Vector3.down, out hit, 7, myLayerMask))
			{
				if(hit.transform.tag != "Water")
				{
					zombieStain.NewDecal(hit);
				}
			}
		}
		
		if(DecalType.Footstep.Equals(type)) {
			// Footsteps test ground only, from 1 unit above pos down to 5 units below it.
			int myLayerMask = (1 << LayerMask.NameToLayer("Ground"));
			if(Physics.Raycast(pos+new Vector3(0,1,0), Vector3.down, out hit, 6, myLayerMask))
			{
				foodStep.NewDecal(hit);
			}
		}
	}
	
	public void ResetDecals()
	{
		explosion.Reset();
		bloodStain.Reset();
		if(MenuProperties.nextMissionIsZombie)
		{
			zombieStain.Reset();
		}
	}

	/// <summary>
	/// A ring-buffer pool of MAX_AMOUNT instances. counter is the slot the next NewDecal reuses,
	/// which is the oldest placed mark once the pool has filled.
	/// </summary>
	public class Decal {
		public int MAX_AMOUNT;
		public Transform objectPrefab;
		int counter;
		Transform[] prefabArray;
		
		float fade;
		bool fadeIn;
		
		public Decal() {}
		
		public void Start(Transform prefab, int max, bool FadeIn)
		{
			fadeIn = FadeIn;
			MAX_AMOUNT = max;
			objectPrefab = prefab;
			prefabArray = new Transform[MAX_AMOUNT];
			for (int i=0; i<MAX_AMOUNT; i++) {
				// Every instance starts at the origin with the prefab's rotation, and Reset puts
				// them back there.
				prefabArray[i] = (Transform) Instantiate(objectPrefab, Vector3.zero, objectPrefab.rotation);
			}
			fade = 1;
		}
		
		public void Reset()
		{
			// Reset moves every instance back but leaves counter and each colour's alpha
			// unchanged.
			for (int i=0; i<MAX_AMOUNT; i++) 
			{
				prefabArray[i].position = Vector3.zero;
				prefabArray[i].rotation = objectPrefab.rotation;
			}
			fade = 1;
		}
		
		public void NewDecal(RaycastHit hit)
		{
			if(MAX_AMOUNT <= 0)
			{
				return;
			}
			
			Color _color = prefabArray[counter].transform.renderer.material.color;
			// Fade-in pools start a new mark transparent so Update can grow it in. Other pools
			// show it at full opacity at once.
			if(fadeIn)
			{
				_color.a = 0;
			}
			else
			{
				_color.a = 1;
			}
			
			prefabArray[counter].transform.renderer.material.color = _color;
			Transform newDecal = prefabArray[counter];
			// The mark is lifted 0.25 above the hit and turned so its up axis follows the surface
			// normal. It is then spun randomly about that axis so repeated marks look different.
			newDecal.position = hit.point + new Vector3(0,0.25f,0);
			newDecal.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			newDecal.Rotate(new Vector3(0,Random.value*360,0), Space.Self);
			counter++;
			// Wraps the slot index, so with MAX_AMOUNT 3 the slots go 0, 1, 2, 0.
			counter = counter%MAX_AMOUNT;
			fade = 1;
		}	
		
		public void Update()
		{
			if(MAX_AMOUNT <= 0)
			{
				return;
			}
			
			if(fadeIn)
			{
				for (int i=0; i<MAX_AMOUNT; i++) 
				{
					int realNumber = i;
					if(i >= MAX_AMOUNT)
					{
						realNumber -= MAX_AMOUNT;
					}
					Color _color = prefabArray[realNumber].transform.renderer.material.color;
					if(_color.a < 1)
					{
						// Alpha rises by 0.25 per second, so a mark takes 4 seconds to appear
						// fully. Its scale grows with the alpha from 0 to 1.
						_color.a += Time.deltaTime*0.25f;
						if(_color.a > 1)
						{
							_color.a = 1;
						}
						prefabArray[realNumber].transform.localScale = new Vector3(_color.a, _color.a, _color.a);
						prefabArray[realNumber].transform.renderer.material.color = _color;
					}
				}
			}
			
			// Fades out the slot one after counter, taking about 0.75 seconds from full to clear.
			// With MAX_AMOUNT 3 and counter 2, that is slot 0.
			int current = counter + 1;
			if(current >= MAX_AMOUNT)
			{
				current = 0;
			}
			Color col = prefabArray[current].transform.renderer.material.color;
			col.a -= Time.deltaTime * (1f/0.75f);
			if(col.a < 0)
			{
				col.a = 0;
			}
			prefabArray[current].transform.renderer.material.color = col;
		}
	}
}
