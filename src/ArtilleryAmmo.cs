/*
 * A Unity component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class ArtilleryAmmo : MonoBehaviour {
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
	
	}
}
