/*
 * Start fills a list with three labels, and OnGUI draws one button per label. A click pushes the
 * menu, then loads the matching scene; Back pops it.
 */
using UnityEngine;
using System.Collections;

public class MenuStartMission : MonoBehaviour {
	private ArrayList menuItems = new ArrayList();
	// Use this for initialization
	void Start () {
		menuItems.Add("Next Mission");
		menuItems.Add("Cards");
		menuItems.Add("Cemetary");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI()
	{
		for(int c = 0;c<menuItems.Count;c++){
			// Rows sit at 0.12 of screen height times (c+1): 0.12, 0.24 and 0.36.
			if(GUI.Button(new Rect(Screen.width/2,
			                       Screen.height*0.12f*(c+1),
			                       0.3f * Screen.width,0.1f*Screen.height), (string)menuItems[c])){
					MenuProperties.pushMenu();
				if((string)menuItems[c] == "Next Mission"){
					Application.LoadLevel("Briefing");
				}else{

					// The scene name is the label with a "Menu" prefix, so "Cards" loads
					// "MenuCards"; renaming a label changes the scene it needs.
					Application.LoadLevel("Menu"+(string)menuItems[c]);
				}
			}
		}
		if(GUI.Button(new Rect(Screen.width-0.2f*Screen.width,Screen.height -0.2f*Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Back")){
			MenuProperties.popMenu();
		}
	}
}
