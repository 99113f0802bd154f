using UnityEngine;

public class MenuTemplate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI()
	{
		GUI.TextArea(new Rect(Screen.width*0.25f,0.3f*Screen.height,0.5f*Screen.width,0.2f*Screen.height),Application.loadedLevelName);
		if(GUI.Button(new Rect(Screen.width-0.2f*Screen.width,Screen.height -0.2f*Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Back")){
			MenuProperties.popMenu();
		}
	}
}
