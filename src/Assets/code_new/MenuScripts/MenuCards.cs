/*
 * Lists the names of the cards the player owns on an immediate-mode screen, with the current scene
 * name in a text area above them. A Back button pops the menu stack.
 */
using UnityEngine;

public class MenuCards : MonoBehaviour {

	bool [] cards;
	
	// Use this for initialization
	void Start () {
	
		// Each index is a card id, and true means the card is owned. The name lookup in OnGUI uses
		// the same index.
		cards = Cards.GetAllCards();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI(){
		GUI.TextArea(
			new Rect(
				Screen.width * 0.25f,
				0.3f * Screen.height,
				0.5f * Screen.width,
				0.2f * Screen.height),
				Application.loadedLevelName);
		// The list is rebuilt every frame. A line break follows every tenth owned card, and the
		// trailing comma after the last name is kept.
		string text = string.Empty;
		int row = 0;
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i])
			{
				text += Cards.GetCardName(i)+", ";
				row++;
				if(row % 10 == 0)
					text += "\n";
			}
		}
		
		GUI.Label(
			new Rect(
				Screen.width * 0.3f,
				Screen.height * 0.35f,
				Screen.width * 0.3f,
				Screen.height * 0.1f),
				text);
		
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
			MenuProperties.popMenu(); 
		}
	}
}
