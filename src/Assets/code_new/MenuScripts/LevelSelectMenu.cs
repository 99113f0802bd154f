/*
 * Draws an immediate-mode level grid every frame, five buttons to a row, and each button loads the
 * briefing for its level as a single mission. With debug mode on, every level up to
 * MAX_LEVEL_COUNT gets a button. With it off, only the current level and those already beaten do.
 * A toggle button flips the mode and a Back button pops the menu stack.
 */
using UnityEngine;

public class LevelSelectMenu : MonoBehaviour {
	
	/// <summary>
	/// Starts true, so the full unlocked grid is shown until the player switches it off.
	/// </summary>
	private bool debugMode = true;
	private int currentProgress = 1;
	
	// Use this for initialization
	void Start () {
		// Progress is read once here, so changes made while this screen is open do not show until
		// it is reloaded.
		currentProgress = MenuProperties.levelProgress;
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
	
	void OnGUI()
	{
		
		GUI.Box( 
			new Rect(
				Screen.width * 0, 
				Screen.height * 0,
				Screen.width,
				Screen.height
			),
			"Level Select"
		);
		
		float xMultiplier = 0.1f;
		float yMultiplier = 0.0f;
		
		for(int i = 0; i < SoldiersGlobalData.MAX_LEVEL_COUNT; i++)
		{
			// Each multiple of five starts a new row 0.11 screen heights lower. The other buttons
			// step right by 0.16, which puts the columns at 0.1, 0.26, 0.42, 0.58 and 0.74 of the
			// width. Each button is 0.14 wide.
			if(i % 5 == 0)
			{
				xMultiplier = 0.1f;
				yMultiplier +=  0.11f;
			}
			else
				xMultiplier = xMultiplier + 0.16f;
			
			if(debugMode == true)
			{
				if(GUI.Button( 						
					new Rect(
					Screen.width * xMultiplier, 
					Screen.height * yMultiplier,
					Screen.width * 0.14f,
					Screen.height * 0.1f
					),
					"" + (i + 1))
				)
				{
					MenuProperties.isSingleMission = true;
					MenuProperties.nextLevel = i+1;
					Application.LoadLevel("Briefing");
				}
			}
			else if(currentProgress == i+1)
			{
				if(GUI.Button( 						
					new Rect(
					Screen.width * xMultiplier, 
					Screen.height * yMultiplier,
					Screen.width * 0.14f,
					Screen.height * 0.115f
					),
					"" + (i + 1))
				)
				{
					MenuProperties.nextLevel = i+1;
					MenuProperties.isSingleMission = true;
					Application.LoadLevel("Briefing");
				}
			}
			else if(currentProgress > i+1)
			{
				if(GUI.Button( 						
					new Rect(
					Screen.width * xMultiplier, 
					Screen.height * yMultiplier,
					Screen.width * 0.14f,
					Screen.height * 0.115f
					),
					"Replay " + (i + 1))
				)
				{
					MenuProperties.nextLevel = i+1;
					MenuProperties.isSingleMission = true;
					Application.LoadLevel("Briefing");
				}
			}
		}
		
		if(GUI.Button( 						
				new Rect(
				Screen.width - 0.22f * Screen.width, 
				Screen.height - 0.2f * Screen.height,
				0.1f * Screen.width,
				0.1f * Screen.height
				),
				"Back")
		)
		{
			MenuProperties.popMenu();
		}
		
		if(debugMode == true)
		{
			if(GUI.Button(new Rect(				
				0.1f * Screen.width, 
				0.8f * Screen.height,
				0.25f * Screen.width,
				0.1f * Screen.height
				),
				"Debug mode is ON")
			)
			{
				debugMode = !debugMode;
			}
		}
		else
		{
			if(GUI.Button(new Rect(				
				0.1f * Screen.width, 
				0.8f * Screen.height,
				0.25f * Screen.width,
				0.1f * Screen.height
				),
				"Debug mode is OFF")
			)
			{
				debugMode = !debugMode;
			}
		}
	}
}
