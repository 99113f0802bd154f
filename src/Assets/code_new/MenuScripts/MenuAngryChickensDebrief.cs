/*
 * Draws the angry chickens results: survival time, chickens killed and special chickens killed, on
 * labels stacked at 0.2, 0.3 and 0.4 of the screen height. A Menu button leads out.
 */
using UnityEngine;

public class MenuAngryChickensDebrief : MonoBehaviour {
	
	/// <summary>
	/// Nothing in this class changes these values, so the labels show these initial numbers.
	/// </summary>
	float surviveTime = 12.34f;
	int killedChickens = 1;
	int killedSpecialChickens = 1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		GUI.Label(
			new Rect( 
				0.2f * Screen.width, 
				0.2f * Screen.height,
				0.3f * Screen.width, 
				0.1f * Screen.height
			),
			"You survived for " + surviveTime.ToString() + " seconds"
		);
		
		GUI.Label(
			new Rect( 
				0.2f * Screen.width, 
				0.3f * Screen.height,
				0.3f * Screen.width, 
				0.1f * Screen.height
			),
			"You killed " + killedChickens.ToString() + " chickens"
		);
		
		GUI.Label(
			new Rect( 
				0.2f * Screen.width, 
				0.4f * Screen.height,
				0.3f * Screen.width, 
				0.1f * Screen.height
			),
			"You killed " + killedSpecialChickens.ToString() + " special chickens"
		);
		
		if(GUI.Button( 
			new Rect( 
				Screen.width - 0.2f * Screen.width, 
				Screen.height - 0.2f * Screen.height,
				0.1f * Screen.width,
				0.1f * Screen.height
			),
			"Menu")
		)
		{
			// This loads the main menu scene directly and leaves the menu stack untouched.
			Application.LoadLevel("MenuMain");
		}		
	}
}
