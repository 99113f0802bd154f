/*
 * Builds the pre-mission briefing screen. Start fills in the title, briefing text, map image and
 * dog tag count, then builds the soldier line-up through UpdateSoldiers. It also shows one-time
 * popups, grants any pending referral reward and may show an ad. UpdateSoldiers destroys the
 * line-up and spawns it again; when called with false, it shows the ranks saved by SetOldRanks and
 * starts a coroutine chain that plays the attention animation, swaps the rank texture, spawns a
 * particle and plays sounds for each promoted soldier. Update keeps rewriting the two labels until
 * they read back. The private button methods save state, then change the scene or the menu.
 */
using UnityEngine;
using System.Collections;

public class BriefingMenu : MonoBehaviour {
	private const string rateURL = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID";
	public Transform levelStartSoldier;
	public Transform deltaForce;
	public Transform machineGunner;
	public Transform medic;
	public Transform airborne;
	public Transform grenadier;
    public Transform rank;	
	private string title;
	private string body;
	
	private bool storeHidden = true;
	
	public GameObject randomIdleAnimation;
	private RandomIdleAnimation randomIdleAnimationScript;	
	public SoldierStorage.SoldierRanks[] oldRanks;
	public Transform promoteRankParticle;
	private float waitTimeToPromote = 0.5f;
	private float waitTimeToChangeRank = 0.5f;
	private bool isPromotionAudioSetToPlay;
	public AudioClip promotionAudio;
	public AudioClip promotionEffectAudio;
	public float promotionEffectAudioDelay = 0.25f;
	
	public int selectedDifficultyLevel;
	public PlayerPurchasedStuff.ItemType showedPopup;
	
	bool showNotificationAboutFriendCodeUsed;
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start () {
		// Shows how many dog tags have been collected as original minus remaining over original;
		// for example, 5 original with 2 remaining reads "3/5".
		transform.parent.FindChild("Briefing").FindChild("ListItemsPos").FindChild("CollectableDG").GetComponent<SpriteText>().Text = 
				(DogTags.GetDogTagsOriginalCountInLevel(MenuProperties.nextLevel) - DogTags.GetRemainingDogTagsInLevel(MenuProperties.nextLevel)) + "/" +
				DogTags.GetDogTagsOriginalCountInLevel(MenuProperties.nextLevel);
		
		Transform background = transform.parent.FindChild("Background").transform;
		// Widens the background in step with the screen aspect ratio; for example, 1920x1080 gives
		// an x scale of about 35.6 against a depth of 20.
		background.localScale = new Vector3(((float)Screen.width / Screen.height) * 20f, 1, 20);
		
		title = MenuProperties.nextLevel + ". " + TextManager.GetText("LEVEL_" + MenuProperties.nextLevel + "_TITLE");
		body = TextManager.GetText("LEVEL_" + MenuProperties.nextLevel + "_BRIEFING");
		// Takes the text after the last space as the objective key; if the body has no space,
		// LastIndexOf gives -1 and the whole body becomes the key.
		string objectiveKey = body.Substring( body.LastIndexOf(" ") + 1 );
		string objective = "\n" +
			TextManager.GetText("LEVEL_BRIEFING_OBJECTIVE") + 
			" " + TextManager.GetText( objectiveKey );
		// Replace swaps every occurrence of the key text in the body, so a word earlier in the
		// body that equals the key would also be replaced.
		body = body.Replace(objectiveKey, objective ); //last word is a key for the general objective text

		transform.parent.FindChild("TopBar").FindChild("TitlePos").FindChild("LabelTitle").GetComponent<SpriteText>().Text = title;			
		transform.parent.FindChild("Briefing").FindChild("DescriptionPos").FindChild("LabelBriefing").GetComponent<SpriteText>().Text = body;
		
		Texture2D missionImage = (Texture2D)Resources.Load("Maps/map_level" + MenuProperties.nextLevel, typeof(Texture2D));
		transform.parent.FindChild("Briefing").FindChild("ListItemsPos").FindChild("ImageMap").renderer.material.SetTexture("_MainTex",missionImage);			

		// SetOldRanks and UpdateSoldiers index this array by active soldier position, so more than
		// 10 active soldiers would go past its end.
		oldRanks = new SoldierStorage.SoldierRanks[10]; // Maximum soldierdata
		UpdateSoldiers(true);
		
		
		// Shown once; the flag is saved straight away so the popup does not come back on later
		// visits.
		if (PopupProperties.isDifficultyShown == false) {
			PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_DIFFICULTY"),
				PopupNotificationEZ.imageType.Difficulty);
			PopupProperties.isDifficultyShown = true;
			SaveSystem.Save();
		}
		
		// Clears the pending flag before granting the points and saving, so the reward is paid
		// only once.
		if( MenuRefererProperties.waitingForReward ) {
			showNotificationAboutFriendCodeUsed = true;
			MenuRefererProperties.waitingForReward = false;			
			PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_REFERER_UNLOCKED"),
				PopupNotificationEZ.imageType.CommandPoints);
			CommandPoints.AddCommandPoints( GameSettings.refererCommandPoints );
			SaveSystem.Save();
		}
		
		// The else-if chain shows at most one specialist popup per visit, checked in the order
		// airborne, delta force, grenadier, medic, machine gunner; the rest wait for later visits.
		if( !PlayerPurchasedStuff.IsUnlockSpecialistsBought() ) {
			bool displayPopups = false;
			if( PlayerPurchasedStuff.isSpecialistAvailable(PlayerPurchasedStuff.ItemType.airborne) &&
				!PopupProperties.isAirborneShown	) {
				PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_AIRBORNE_UNLOCKED"),
					PopupNotificationEZ.imageType.Airborne);
				PopupProperties.isAirborneShown = true;
				displayPopups = true;
				showedPopup = PlayerPurchasedStuff.ItemType.airborne;
			} else if( PlayerPurchasedStuff.isSpecialistAvailable(PlayerPurchasedStuff.ItemType.deltaForce) &&
				!PopupProperties.isDeltaForceShown ) {
				PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_DELTAFORCE_UNLOCKED"),
					PopupNotificationEZ.imageType.DeltaForce);
				PopupProperties.isDeltaForceShown = true;
				displayPopups = true;
				showedPopup = PlayerPurchasedStuff.ItemType.deltaForce;
			} else if( PlayerPurchasedStuff.isSpecialistAvailable(PlayerPurchasedStuff.ItemType.grenadier) &&
				!PopupProperties.isGrenadierShown ) {
				PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_GRENADIER_UNLOCKED"),
					PopupNotificationEZ.imageType.Granadier);
				PopupProperties.isGrenadierShown = true;
				displayPopups = true;
				showedPopup = PlayerPurchasedStuff.ItemType.grenadier;
			} else if( PlayerPurchasedStuff.isSpecialistAvailable(PlayerPurchasedStuff.ItemType.medic) &&
				!PopupProperties.isMedicShown ) {
				PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_MEDIC_UNLOCKED"),
					PopupNotificationEZ.imageType.Medic);
				PopupProperties.isMedicShown = true;
				displayPopups = true;
				showedPopup = PlayerPurchasedStuff.ItemType.medic;
			} else if( PlayerPurchasedStuff.isSpecialistAvailable(PlayerPurchasedStuff.ItemType.machineGunner) &&
				!PopupProperties.isMachinegunnerShown ) {
				PopupNotificationEZ.ShowPopup(TextManager.GetText("POPUP_MACHINEGUNNER_UNLOCKED"),
					PopupNotificationEZ.imageType.MachineGunner);
				PopupProperties.isMachinegunnerShown = true;
				displayPopups = true;
				showedPopup = PlayerPurchasedStuff.ItemType.machineGunner;
			}
			// Marks the store as having new soldiers and saves the shown-popup flag.
			if( displayPopups ) {
				BriefingBuyStuff tempStore = transform.parent.FindChild("Store").FindChild("BuyStuff").GetComponent<BriefingBuyStuff>();
				tempStore.isNewSoldiers = true;
				SaveSystem.Save();
			}
		}
		
		if( MenuProperties.nextLevel > 3 ) {
			// Time.realtimeSinceStartup keeps counting across scene loads, so the 180-second gap
			// holds between briefing visits; it starts from level 4.
			if( IABAndroidAgent.ShouldWeShowAds() && MenuProperties.lastAdShowTime + 180f < Time.realtimeSinceStartup ) {
				//Display ads every 180 seconds
				MenuProperties.lastAdShowTime = Time.realtimeSinceStartup;
				EtceteraAndroid.ShowInterstitialAds();
			}
		}
	}
	
	/// <summary>
	/// isLocalCall true shows each soldier's current rank. isLocalCall false shows the rank stored
	/// in oldRanks, then animates any promotion.
	/// </summary>
	public void UpdateSoldiers(bool isLocalCall) {
		LevelSoldiersBriefing tempLevelBriefingControlScript = transform.GetComponent<LevelSoldiersBriefing>();
		tempLevelBriefingControlScript.UpdateSoldierData( false );
		
		// Clear soldiers
		Transform soldierTransformParent = transform.parent.FindChild("Soldiers");
		// DestroyObject is deferred to the end of the frame, so the child count and indices stay
		// valid while this loop runs.
		int childs = soldierTransformParent.GetChildCount();
		for (int i = 0; i < childs; i++ ) {
			DestroyObject( soldierTransformParent.GetChild(i).gameObject );
		}
		
		if( randomIdleAnimation != null ) {
			randomIdleAnimationScript = randomIdleAnimation.transform.GetComponent<RandomIdleAnimation>();
			randomIdleAnimationScript.ResetRandomIdles();
		}
		
		int i2 = 0;
		
		SoldierStorage.SoldierData[] tempActiveSoldiers = SoldierStorage.activeSoldiers;
		// length is used to centre the row on x = 0; i2 counts only the soldiers that are placed,
		// and the specialist models below carry on from it.
		int length = SoldierStorage.GetTotalSoldierCount(); 
		
		float startPos;
		for (int i = 0; i < tempActiveSoldiers.Length; i++) {
			if (!tempActiveSoldiers[i].isDead) {
				// Slots are 30 units apart around the centre; for example, length 3 gives x = -30,
				// 0 and 30 for the first three living soldiers.
				startPos = 30 * (-(length - 1) / 2f + i2++);
				Transform tempSoldier = (Transform)Instantiate(levelStartSoldier, new Vector3(startPos, -76, 70), Quaternion.identity);
				for (int j = 0; j < tempSoldier.FindChild("Cylinder002").renderer.materials.Length; j++) { //For some soldiers " (Instance)" is added to the name but not all. Using 'Contains' to be safe
				    if (tempSoldier.FindChild("Cylinder002").renderer.materials[j].name.Contains("soldier_face")) {
						// Each soldier's face texture is loaded by its faceId.
						tempSoldier.FindChild("Cylinder002").renderer.materials[j].mainTexture = (Texture2D)Resources.Load("SoldierFace/soldier_face" + tempActiveSoldiers[i].faceId, typeof(Texture2D));
				    }
				}
				tempSoldier.transform.parent = soldierTransformParent;
				// RotateAroundLocal takes radians, so Mathf.PI turns the model half a turn about
				// an almost vertical axis.
				tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
				tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
				// Show Rank
				Transform currentRank = (Transform)Instantiate(rank, new Vector3(startPos, -26.0f, 0f), rank.transform.rotation);
				if( isLocalCall ) {
					currentRank.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture( SoldierStorage.GetRank( tempActiveSoldiers[i].xp ), false ) );
					currentRank.parent = soldierTransformParent;
				} else {
					// Set old rank
					currentRank.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture( oldRanks[i], false ) );
					currentRank.parent = soldierTransformParent;
					
					// Evolve if rank different
					StartCoroutine (WaitToPromote(waitTimeToPromote,tempSoldier,currentRank, oldRanks[i],SoldierStorage.GetRank( tempActiveSoldiers[i].xp )));
					// The promotion sound plays at most once per UpdateSoldiers run; only
					// SetOldRanks clears the flag again. With waitTimeToPromote at 0.5 the delay
					// works out to 0.
					if( isPromotionAudioSetToPlay == false && oldRanks[i] != SoldierStorage.GetRank( tempActiveSoldiers[i].xp ) ) {
						isPromotionAudioSetToPlay = true;
						StartCoroutine (WaitToPlayPromotionAudio( waitTimeToPromote > 0.5f ? waitTimeToPromote - 0.5f : 0) );
					}
				}
				// Zeroes the local z after parenting, so the badge sits on the parent's plane.
				currentRank.localPosition = new Vector3(currentRank.localPosition.x, currentRank.localPosition.y, 0);
				if( !MenuProperties.isSingleMission ) {
					currentRank.GetComponentInChildren<SpriteText>().Text = tempActiveSoldiers[i].name;
				
				} else {
					// Single mission soldiers get an empty name label.
					currentRank.GetComponentInChildren<SpriteText>().Text = "";
				}
				
	            // Random playback speeds keep the idle animations of the soldiers out of step with
	            // one another.
	            foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1f);
				if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
			}
		}
		
		// Each specialist type adds one model when at least one is owned, whatever the count,
		// placed to the right of the soldiers in the order shown.
		int itemCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.deltaForce);
		if (itemCount > 0) {
			Transform tempSoldier = (Transform)Instantiate(deltaForce, new Vector3(30 * (-(length - 1) / 2f + i2++), -76, 70), Quaternion.identity);
			tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
			tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
			foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1.2f);
			tempSoldier.transform.parent = soldierTransformParent;
			if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
		}
		itemCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.machineGunner);
		if (itemCount > 0) {
			Transform tempSoldier = (Transform)Instantiate(machineGunner, new Vector3(30 * (-(length - 1) / 2f + i2++), -76, 70), Quaternion.identity);
			tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
			tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
			foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1f);
			tempSoldier.transform.parent = soldierTransformParent;
			if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
		}
		itemCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.medic);
		if (itemCount > 0) {
			Transform tempSoldier = (Transform)Instantiate(medic, new Vector3(30 * (-(length - 1) / 2f + i2++), -76, 70), Quaternion.identity);
			tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
			tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
			foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1f);
			tempSoldier.transform.parent = soldierTransformParent;
			if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
		}
		itemCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.airborne);
		if (itemCount > 0) {
			Transform tempSoldier = (Transform)Instantiate(airborne, new Vector3(30 * (-(length - 1) / 2f + i2++), -76, 70), Quaternion.identity);
			tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
			tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
			foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1f);
			tempSoldier.transform.parent = soldierTransformParent;
			if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
		}
		itemCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.grenadier);
		if (itemCount > 0) {
			Transform tempSoldier = (Transform)Instantiate(grenadier, new Vector3(30 * (-(length - 1) / 2f + i2++), -76, 70), Quaternion.identity);
			tempSoldier.transform.RotateAroundLocal(new Vector3(0f, 1f, -0.06f), Mathf.PI);
			tempSoldier.transform.localScale = new Vector3(7f, 7f, 7f);
			foreach (AnimationState state in tempSoldier.transform.animation)
	                state.speed = Random.Range(0.4f, 1f);
			tempSoldier.transform.parent = soldierTransformParent;
			if(randomIdleAnimationScript != null) {
					randomIdleAnimationScript.AddSoldier(tempSoldier);
				}
		}
		
		// Called only after every model has been added with AddSoldier.
		if(randomIdleAnimationScript != null) {
			randomIdleAnimationScript.SetRandomIdles();
		}
	}
	
	// Soldier rank effect and animation
	private IEnumerator WaitToPromote( float seconds, Transform soldier, Transform rankTransform, SoldierStorage.SoldierRanks oldRank, SoldierStorage.SoldierRanks newRank ) {
		// Waits first, so the attention pose starts after the line-up has been spawned.
		yield return new WaitForSeconds(seconds);
		if( oldRank != newRank ) {
			if(soldier.transform.animation["attention"] != null) { // NEEDED, IF IDLE GOES SECOND IN LIST WE GET A NULLPOINTER
				soldier.transform.animation["attention"].wrapMode = WrapMode.Once;
				// A high layer lets the one-shot attention clip override the idle animations
				// during the cross-fade.
				soldier.transform.animation["attention"].layer = 200;
				soldier.transform.animation.CrossFade("attention");
			}
			// Only a promoted soldier goes on to the texture swap.
			StartCoroutine( WaitToChangeRank( waitTimeToChangeRank, rankTransform, newRank ) );
		}
	}
	
	private IEnumerator WaitToChangeRank( float seconds, Transform rankTransform, SoldierStorage.SoldierRanks newRank ) {
		yield return new WaitForSeconds(seconds);
		// A later UpdateSoldiers call can destroy the badge while this coroutine waits; the
		// destroyed Transform then compares equal to null, so the step is skipped.
		if( rankTransform != null ) {
			// Spawn promotion particle
			Instantiate(promoteRankParticle, rankTransform.position + new Vector3(0f,0f,-5f), promoteRankParticle.rotation);
			
			rankTransform.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture( newRank, false ) );
			StartCoroutine (WaitToPlayPromotionEffectAudio(promotionEffectAudioDelay));
		}
	}
	
	private IEnumerator WaitToPlayPromotionAudio( float seconds ) {
		yield return new WaitForSeconds(seconds);
		if(promotionAudio != null)AudioSource.PlayClipAtPoint( promotionAudio, Vector3.zero );
	}
	
	private IEnumerator WaitToPlayPromotionEffectAudio( float seconds ) {
		yield return new WaitForSeconds(seconds);
		if(promotionEffectAudio != null)AudioSource.PlayClipAtPoint( promotionEffectAudio, Vector3.zero );
	}

	// Save ranks so no wrong animations are played
	public void SetOldRanks() {
		// Must run before UpdateSoldiers(false) while the soldiers still have their old XP, so
		// that rank changes can be detected afterwards.
		isPromotionAudioSetToPlay = false;
		SoldierStorage.SoldierData[] tempActiveSoldiers = SoldierStorage.activeSoldiers;
		for (int i = 0; i < tempActiveSoldiers.Length; i++) {
			oldRanks[i] = SoldierStorage.GetRank( tempActiveSoldiers[i].xp );
		}				
	}
	
	private bool isTitleSet;
	private bool isBodySet;
	// Update is called once per frame
	void Update () {
		// Writes the label again on each frame until it reads back equal to title; the text set in
		// Start is not relied on alone.
		if( isTitleSet == false ) {
			transform.parent.FindChild("TopBar").FindChild("TitlePos").FindChild("LabelTitle").GetComponent<SpriteText>().Text = title;
			if( transform.parent.FindChild("TopBar").FindChild("TitlePos").FindChild("LabelTitle").GetComponent<SpriteText>().Text == title ) {
				isTitleSet = true;
			}
		}
		if( isBodySet == false ) {
			transform.parent.FindChild("Briefing").FindChild("DescriptionPos").FindChild("LabelBriefing").GetComponent<SpriteText>().Text = body;
			if( transform.parent.FindChild("Briefing").FindChild("DescriptionPos").FindChild("LabelBriefing").GetComponent<SpriteText>().Text == body ) {
				isBodySet = true;
			}
		}
	}
	
	// BUTTON INPUT METHODS
	private void ChangeToShop() {
		// BriefingManager's LateUpdate reads activeMenu and moves the Store into view in place of
		// the Briefing.
		transform.parent.GetComponent<BriefingManager>().activeMenu = 1;
	}
	
	private void StartMission() {
		MenuProperties.briefingState = 0;
		// Save fixed star system
		LevelStatics.SetLevelStars( selectedDifficultyLevel + 1 );
		MenuProperties.lastDifficultSelection = selectedDifficultyLevel;
		
		if( !MenuProperties.isSingleMission ) {
			// The scene index to load is nextLevel plus one in both branches.
			LoadLevelWithLoadScreen.Level( MenuProperties.nextLevel + 1 );
		} else {
			//When starting single missions, we want all soldiers to have a new face
			SingleMissionFaceIds.ResetSingleMissionFaceIds();
			LoadLevelWithLoadScreen.Level( MenuProperties.nextLevel + 1 );
		}		
	}
	
	private void ShowStoreInMenu() {
		GameObject.Find("Store").transform.position = new Vector3(0f, 0f, 0f);
	}
	private void HideStoreInMenu() {
		// Hides the store by moving it 300 units along x.
		GameObject.Find("Store").transform.position = new Vector3(300f, 0f, 0f);
	}
	//Send to store
	private void StoreInMenu() {
		// Campaign soldiers go back to the living list; single mission soldiers have their faces
		// saved and are then cleared.
		if( !MenuProperties.isSingleMission ) {
			//Save soldier hp and stuff
			SoldierStorage.MoveActiveSoldiersToLiving();
		} else {
			SingleMissionFaceIds.SaveSingleMissionFaceIds( SoldierStorage.activeSoldiers );
			SoldierStorage.EmptyActiveSoldiers();
		}
		
		MenuProperties.pushMenu();
		Application.LoadLevel("MenuUpgrades");
	}
	//Back to mission select
	private void BackInMenu() {		
		// Both branches save and pop the menu; single mission also resets its face ids, empties
		// the active soldiers and leaves single mission mode before saving.
		if( !MenuProperties.isSingleMission ) {
			SoldierStorage.MoveActiveSoldiersToLiving();
			SaveSystem.Save();
			SaveSystem.SaveSoldiers();
			MenuProperties.popMenu();
		} else {
			//If we go back, we want the player's soldiers when they return to the game
			SingleMissionFaceIds.ResetSingleMissionFaceIds();
			SoldierStorage.EmptyActiveSoldiers();
			MenuProperties.isSingleMission = false;
			SaveSystem.Save();
			SaveSystem.SaveSoldiers();
			MenuProperties.popMenu();	
		}	
	}

}
