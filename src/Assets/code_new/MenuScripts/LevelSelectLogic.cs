/*
 * Fills the chapter's ten level slots when the screen starts. It sets the chapter title, then for
 * each slot clones the star prefab that matches the saved star count and parents it under that
 * slot. It locks levels the player has not reached, puts the level number texture on the clone and
 * gives its button the slot id. LevelSelectButton later uses that id.
 */
using UnityEngine;

public class LevelSelectLogic : MonoBehaviour {

	public Transform Star0;
	public Transform Star1;
	public Transform Star2;
	public Transform Star3;	
	
	// Use this for initialization
	void Start () {
		int currentChapter = MenuProperties.selectedChapter;
		transform.parent.parent.FindChild("Title").GetComponent<SpriteText>().Text = TextManager.GetText("CHAPTER_" + (currentChapter+1));
		for(int i = 0; i < 10; i++)
		{
			int levelNr = 10 * currentChapter + i;
			int star =  MenuProperties.levelStars[levelNr];
			int lastLevel = MenuProperties.levelProgress - 1;
			// Levels past the last reached one show no stars. With chapter 0 and levelProgress 4,
			// lastLevel is 3, so slots 0 to 3 are open and slots 4 to 9 are locked.
			if(i > lastLevel - 10*currentChapter)
			{
				star = 0;
			}
			// Star0 is the default, so any star count other than 1, 2 or 3 shows the empty prefab.
			Transform child = Star0;
			switch(star)
			{
			case 1:
				child = Star1;
				break;
			case 2:
				child = Star2;
				break;
			case 3:
				child = Star3;
				break;
			}
			Transform starLvl = (Transform)Instantiate(child, new Vector3(0, 0, 0), Quaternion.identity);
			starLvl.parent = transform.parent.FindChild("Place" + i);
			// Position is reset after parenting, so the clone sits exactly on its slot's origin.
			starLvl.localPosition = new Vector3(0, 0, 0);

			if(i > lastLevel - 10*currentChapter)
			{
				starLvl.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);

			}
			
			// Textures are named lvl1 to lvl10 for every chapter, because the number shown is the
			// slot number.
			Texture2D LevelNumberTexture = (Texture2D) Resources.Load ("LevelNumbers/lvl" + (i + 1), typeof(Texture2D));
			starLvl.FindChild("Number").renderer.material.SetTexture("_MainTex", LevelNumberTexture);
			
			
			starLvl.GetComponentInChildren<LevelSelectButton>().id = i;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
