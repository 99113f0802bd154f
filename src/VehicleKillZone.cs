/*
 * A trigger that, while isActive is set, hits any CharacterBase entering it.
 */
using UnityEngine;

public class VehicleKillZone : MonoBehaviour {

    private Transform myTransform;

	public bool isActive;
	
	void Start ()
	{
		myTransform = transform;
	}
	
	void Update ()
	{
	
	}
    
    void OnTriggerEnter(Collider other)
    {
		if (isActive)
		{
	        CharacterBase tempCharacter = other.transform.GetComponent<CharacterBase>();
	        if (tempCharacter != null)
	        {
	            // The hit uses 100 damage, this zone as source and the VehicleKillZone damage
	            // type.
	            tempCharacter.HitCharacter(100,myTransform,true, myTransform.position,0f,0f,false,CountAreaDamage.DamageType.VehicleKillZone);
	        }
		}
    }
}
