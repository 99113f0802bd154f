/*
 * Shows the briefing text for the angry chickens level. It offers two choices: start that level or
 * return to the previous menu.
 */
using UnityEngine;

public class MenuAngryChickenBriefing : MonoBehaviour {
	
	string title;
	string body;
	
	// Use this for initialization
	void Start () {
	 	// The texts are looked up once here. OnGUI copies them into the two GUIText objects found
	 	// by name on every frame.
	 	title = TextManager.GetText("LEVEL_ANGRY_CHICKENS_TITLE");		
	 	body = TextManager.GetText("LEVEL_ANGRY_CHICKENS_BRIEFING");		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		GameObject.Find("Text_title").guiText.text = title;
		GameObject.Find("Text_body").guiText.text = body;
		
		if(GUI.Button( 
			new Rect( 
				Screen.width * 0.2f, 
				Screen.height - 0.2f * Screen.height,
				Screen.width * 0.3f, 
				Screen.height * 0.1f
			),
			"Start Angry Chickens")
		)
		{
			Application.LoadLevel("AngryChickens");
		}
		
		if(GUI.Button( 
			new Rect( 
				Screen.width - 0.2f * Screen.width, 
				Screen.height - 0.2f * Screen.height,
				0.1f * Screen.width,
				0.1f * Screen.height
			),
			"Back")
		)
		{
			// popMenu goes back to the menu that pushed itself before opening this one.
			MenuProperties.popMenu(); 
		}		
	}
}
