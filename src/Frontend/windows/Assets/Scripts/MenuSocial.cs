/*
 * Shows a test screen for the social networking calls. Update refreshes one service's state text
 * per frame, alternating between Twitter and Facebook. OnGUI prints both texts and draws buttons
 * that log in, post, log out, take a screenshot or go back one menu. Every rectangle is a fraction
 * of the screen size, so the layout scales with resolution.
 */
using UnityEngine;

public class MenuSocial : MonoBehaviour {
	private bool swapServices = false;
	private string tText = "empty";
	private string fText = "empty";
	private string sshot = "not taken";
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Flipping swapServices each frame means each service's state is read every other frame;
		// both texts show "empty" until their first read.
		if(swapServices)
		tText = SocialNetworking.GetTwitterState();
		else
		fText = SocialNetworking.GetFacebookState();
		swapServices = !swapServices;
	}
	void OnGUI()
	{
		GUI.TextArea(new Rect(Screen.width*0.25f,0.3f*Screen.height,0.5f*Screen.width,0.2f*Screen.height),
		             "Twitter state: "+tText+" Facebook state: "+fText);
		
		// The Back button sits at 80% of width and height, 10% square: on 1920x1080 that is x
		// 1536, y 864, 192 by 108 pixels.
		if(GUI.Button(new Rect(Screen.width-0.2f*Screen.width,Screen.height -0.2f*Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Back")){
			MenuProperties.popMenu();
		}
		
		//twitter buttons
		if(GUI.Button(new Rect(0.2f*Screen.width,0.1f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Login T")){
			SocialNetworking.LoginTwitter();
		}
		if(GUI.Button(new Rect(0.45f*Screen.width,0.1f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Tweet")){
			SocialNetworking.PostMessageTwitter("testiviesti");
		}
		if(GUI.Button(new Rect(0.6f*Screen.width,0.1f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Logout")){
			SocialNetworking.LogoutTwitter();
		}
		
		//facebook buttons
		if(GUI.Button(new Rect(0.2f*Screen.width,0.8f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"LoginF")){
			SocialNetworking.LoginFacebook();
		}
		if(GUI.Button(new Rect(0.45f*Screen.width,0.8f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Fabo it")){
			SocialNetworking.PostMessageFacebook("testiviesti");
		}
		
		if(GUI.Button(new Rect(0.2f*Screen.width,0.6f * Screen.height,0.15f * Screen.width,0.1f*Screen.height),"Take shot")){
			// The file written here is not used by the post below, which sends a remote image link
			// instead.
			Application.CaptureScreenshot("faboshot.png");
		}
		if(GUI.Button(new Rect(0.45f*Screen.width,0.6f * Screen.height,0.15f * Screen.width,0.1f*Screen.height),"Fabo fancy")){
			SocialNetworking.PostMessageWithLinkAndLinkToImageFacebook("testiviesti","http://www.jalvovik.example/","Jalvovik","http://www.jalvovik.example/images/soldiers_shot_1_s.jpg","screenshot");
		}
		
		if(GUI.Button(new Rect(0.6f*Screen.width,0.8f * Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Logout")){
			SocialNetworking.LogoutFacebook();
		}
		
	}
}
