/*
 * On every OnGUI call, fetches top soldiers from SoldierStorage, passing MAX_SOLDIERS, and draws
 * one row each: a rank icon from textures loaded once in Start, then a stats line.
 */
using UnityEngine;

public class MenuTopSoldiers : MonoBehaviour {
	const int MAX_SOLDIERS = 100;
		private Texture2D[] rankTextures;
	// Use this for initialization
	void Start () {
		rankTextures = RankTextureFetcher.GetTextures(true); 
	}
	
	// Update is called once per frame
	void Update () {
	}
	void OnGUI()
	{
		SoldierStorage.SoldierData[] topSoldiers;
		float roll = 0.05f;
		topSoldiers = SoldierStorage.GetTopSoldiers(MAX_SOLDIERS);
		for(int c =0; c<topSoldiers.Length;c++){
			// roll grows before each row is drawn, so rows start at 0.1 of screen height and step
			// by 0.05.
			roll = roll+0.05f;
			// The rank is cast to int and used as an index, so rankTextures needs an entry for
			// every rank GetRank can return.
			GUI.Box(new Rect(Screen.width*0.15f,Screen.height*roll,Screen.width*0.05f,Screen.height*0.05f),rankTextures[(int)(SoldierStorage.GetRank(topSoldiers[c].xp))]);
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*roll,Screen.width,Screen.height),topSoldiers[c].name+": "+topSoldiers[c].xp+" xp, Rank:"+SoldierStorage.GetRank(topSoldiers[c].xp)+", Kills: "+topSoldiers[c].killCount+", ID: "+topSoldiers[c].id+", isDead: "+topSoldiers[c].isDead);
		}
		if(GUI.Button(new Rect(Screen.width-0.2f*Screen.width,Screen.height -0.2f*Screen.height,0.1f * Screen.width,0.1f*Screen.height),"Back")){
			MenuProperties.popMenu();
		}
	}
}
