/*
 * Spawns one copy of the buttons prefab when the scene starts, at (999, 999, 999) with the
 * prefab's own rotation.
 */
using UnityEngine;

public class InGameButtonsInit : MonoBehaviour {

	public GameObject buttons;
	
	// Init
	void Start () 
	{
		Instantiate (buttons, new Vector3 (999, 999, 999), buttons.transform.rotation);
	}
	
	void Update()
	{
	}
}
