/*
 * Drives the real-money store screen. Awake points its child UI pieces at the scene's UI camera,
 * and Start checks network and billing availability, loads pack amounts from GameSettings and
 * fills the starter-pack labels. Item buttons call SetSelected, which maps a name to a numeric id
 * and shows that item's text; BuySelected hands the selected string and id to IABAndroidAgent, and
 * AddBought grants goods using the same id scheme. Ids 0–9 alternate command-point and dog-tag
 * packs, 10 and 11 are the doublers, 12 is the starter pack and 13 is the unlock.
 * SetDefaultSelection queues a name that Update keeps trying to select until a matching list item
 * exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuRealMoneyStoreHide : MonoBehaviour{

    //Real money menu variables
    public GameObject BuyButtonGO;

    public GameObject RealMoneyTopicGO;
    public GameObject RealMoneyDescriptionGO;
    /// <summary>
    /// Numeric id of the current selection, -1 until something is chosen. It shares the id scheme
    /// used by SetSelection and AddBought.
    /// </summary>
    private int buyItemSelected = -1;
    private GameObject itemTopicText;
    private GameObject itemDescriptionText;
    /// <summary>
    /// Set by Start when the device has no connection or purchases are not allowed.
    /// </summary>
    private bool noNetwork = false;
    private IAPAgent buyAgent;
    /// <summary>
    /// While true, Update keeps calling FindAndActivateBuySelection with selectThisItem until it
    /// reports a match.
    /// </summary>
    private bool setSelection = false;
	private bool isRookiePackUpdated = false;
    /// <summary>
    /// String id passed to IABAndroidAgent.PurchaseItem alongside buyItemSelected; it is a single
    /// space until a selection is made.
    /// </summary>
    private string buyItemSelectedString = " ";
	/// <summary>
	/// These are placeholder amounts. LoadDefaultCPandDT replaces all ten from GameSettings in
	/// Start, and GetPriceBasedOnId reads them by id.
	/// </summary>
	private int smallCPPack = 1;
	private int mediumCPPack = 2;
	private int largeCPPack = 3;
	private int xtralargeCPPack = 4;
	private int uberCPPack = 5;
	
	private int smalldogtagPack = 1;
	private int mediumdogtagPack = 2;
	private int largedogtagPack = 3;
	private int xtralargedogtagPack = 4;
	private int uberdogtagPack = 5;


    private string selectThisItem = string.Empty;
    void Awake(){
        // Without a tagged UI camera, nothing is rebound and the child controls keep whatever
        // camera they had.
        if( GameObject.FindGameObjectWithTag("UICamera") == null )return;

        UIActionBtn[] actionBtn = transform.GetComponentsInChildren<UIActionBtn>();
        SpriteText[] sprTxts = transform.GetComponentsInChildren<SpriteText>();
        EZScreenPlacement[] screenPlacements = transform.GetComponentsInChildren<EZScreenPlacement>();
        Camera cam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

        // Each button, text and screen placement under this object is given the UI camera, and the
        // placements then refresh their dependents.
        for( int i = 0; i < actionBtn.Length; i++ ){
            actionBtn[i].SetCamera( cam );
            actionBtn[i].UpdateCamera();
        }
        for( int i = 0; i < sprTxts.Length; i++ ){
            sprTxts[i].SetCamera( cam );
            sprTxts[i].UpdateCamera();
        }


        for( int i = 0; i < screenPlacements.Length; i++ ){
            screenPlacements[i].SetCamera( cam );
            screenPlacements[i].UpdateDependents();
        }

    }
    void Start(){
        // Reachability is checked first, so only one alert shows when both conditions would fail.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            EtceteraAndroid.showAlert(TextManager.GetText("NO_NETWORK_TITLE"),
                                      TextManager.GetText("NO_NETWORK_DESCRIPTION"),
                                      TextManager.GetText("NO_NETWORK_BUTTON"));
            noNetwork = true;
        }else if(!IABAndroidAgent.ArePuchasesAllowed()){
            EtceteraAndroid.showAlert(TextManager.GetText("IAP_PURCHASE_ERROR"),
                                      TextManager.GetText("IAP_PURCHASE_NOT_ALLOWED"),
                                      TextManager.GetText("NO_NETWORK_BUTTON"));
            noNetwork = true;
        }
        // The buy button starts disabled; SetSelection enables it once an item is chosen.
        BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);

       
        // Amounts are loaded before the starter-pack label is built. This way ids 2 and 6 return
        // the configured medium command-point and small dog-tag amounts, the same two that
        // BuyStarterPack grants.
        LoadDefaultCPandDT();
        // The topic and description objects must be set before any SetSelected call, because every
        // UpdateShown method writes through them.
        itemTopicText = RealMoneyTopicGO;
        itemDescriptionText = RealMoneyDescriptionGO;

        UpdateStarterPackText(GetPriceBasedOnId(2), GetPriceBasedOnId(6));
    }

    public void Hide() {
		// While a purchase is in progress on Android, the store refuses to close and shows an
		// alert instead.
		if (Application.platform == RuntimePlatform.Android) {
			if (IABAndroidAgent.IsPurchaseHappening()) {
				EtceteraAndroid.showAlert(TextManager.GetText("IAP_PURCHASE_ERROR"),
										  TextManager.GetText("IAP_PURCHASE_UNDER_PROCESSING"),
										  TextManager.GetText("NO_NETWORK_BUTTON"));
				return;
			}
		}
        // In the Briefing scene, the BuyStuff object rechecks its unlocks so that purchases made
        // here show up there.
        if (Application.loadedLevelName == "Briefing") {

            GameObject.Find("BuyStuff").GetComponent<BriefingBuyStuff>().ReCheckUnlocks();
        }

        // Unity destroys the object at the end of the frame, so the map reactivation below still
        // runs.
        DestroyObject(transform.gameObject);

        GameObject a = GameObject.FindGameObjectWithTag("Features");
        if (a != null) {
            a.transform.GetComponent<Map>().SetMapActive();
        }
    }

	private void LoadDefaultCPandDT(){
		smallCPPack = GameSettings.realMoneyMenuCommandPoints1;
		mediumCPPack = GameSettings.realMoneyMenuCommandPoints2;
		largeCPPack = GameSettings.realMoneyMenuCommandPoints3;
		xtralargeCPPack = GameSettings.realMoneyMenuCommandPoints4;
		uberCPPack = GameSettings.realMoneyMenuCommandPoints5;
		
		smalldogtagPack = GameSettings.realMoneyMenuDogTags1;
		mediumdogtagPack = GameSettings.realMoneyMenuDogTags2;
		largedogtagPack = GameSettings.realMoneyMenuDogTags3;
		xtralargedogtagPack = GameSettings.realMoneyMenuDogTags4;
		uberdogtagPack = GameSettings.realMoneyMenuDogTags5;
		
	}

    //Real money menu functions
    private void UpdateShownDogTags(int amount) {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_DOG_TAGS");
		itemDescriptionText.GetComponent<SpriteText>().Text = string.Format(TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_DOG_TAGS"), amount);
    }
    private void UpdateShownCommandPoints(int amount) {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_COMMAND_POINTS");
		// The amount is turned into a string and passed through Functions.GetSpaceToCPAmount
		// before it goes into the localized description.
		itemDescriptionText.GetComponent<SpriteText>().Text = string.Format(TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_COMMAND_POINTS"), 
			Functions.GetSpaceToCPAmount(amount.ToString()));
    }
    private void UpdateShownExpX2() {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_EXP_DOUBLER");
		itemDescriptionText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_EXP_DOUBLER");
    }
    private void UpdateShownCPx2() {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_CP_DOUBLER");
		itemDescriptionText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_CP_DOUBLER");
    }
	
	private void UpdateShownStarterPack(int cpAmount, int dtAmount) {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_STARTER_PACK");
		itemDescriptionText.GetComponent<SpriteText>().Text = string.Format(TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_STARTER_PACK"), cpAmount, dtAmount);
    }

	/// <summary>
	/// Fills the two starter-pack labels only if both exist. The command-point amount loses its
	/// last three digits and gains "k", so 25000 shows as "25k"; the dog-tag amount is written in
	/// full. cpAmount needs at least three digits for the Substring call.
	/// </summary>
	private void UpdateStarterPackText(int cpAmount, int dtAmount){
		GameObject a = GameObject.Find("StarterPackText2");
		GameObject b = GameObject.Find("StarterPackText3");

		if (a != null && b != null) {
			string cpAmonutString = cpAmount.ToString();
			cpAmonutString = cpAmonutString.Substring(0, cpAmonutString.Length - 3) + "k";
			a.GetComponent<SpriteText>().Text = cpAmonutString + " " + TextManager.GetText("REAL_MONEY_MENU_TOPIC_COMMAND_POINTS") 
				+ " + " + dtAmount + " " + TextManager.GetText("REAL_MONEY_MENU_TOPIC_DOG_TAGS");
			b.GetComponent<SpriteText>().Text = " ";
		}
	}
	
	/// <summary>
	/// Keeps the label's existing text and appends the price, each behind its own inline color tag.
	/// </summary>
	private void UpdateStarterPackPrice(string price){
		GameObject a = GameObject.Find("StarterPackText1");
		if (a != null) {
			a.GetComponent<SpriteText>().Text = "[#FCC211]" + a.GetComponent<SpriteText>().Text + " [#FEFEFE]" + price;
		}
	}
	
    private void UpdateShownUnlock() {
		itemTopicText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_TOPIC_UNLOCK");
		itemDescriptionText.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MENU_DESCRIPTION_UNLOCK");
    }
    /// <summary>
    /// Returns the pack amount for ids 1–5 (command points, smallest to largest) and 6–10 (dog
    /// tags, same order), or 0 for any other id. Callers map selection ids into this range; for
    /// example, selection 4 becomes 1 + 4/2 = 3.
    /// </summary>
    private int GetPriceBasedOnId(int id) {
        int price = 0;
        switch (id) {
            case 1:
				price = smallCPPack;
                break;
            case 2:
				price = mediumCPPack;
                break;
            case 3:
				price = largeCPPack;
                break;
            case 4:
				price = xtralargeCPPack;
                break;
            case 5:
				price = uberCPPack;
                break;

            case 6:
				price = smalldogtagPack;
                break;
            case 7:
				price = mediumdogtagPack;
                break;
            case 8:
				price = largedogtagPack;
                break;
            case 9:
				price = xtralargedogtagPack;
                break;
            case 10:
				price = uberdogtagPack;
                break;
        }
        return price;
    }

	/// <summary>
	/// Builds the event parameters. For "CP" and "Medals" the item value carries the amount, so 500
	/// dog tags log as "Medals_500"; other items log their name alone. The current scene and next
	/// level are added before the "IAP_buys" event is logged.
	/// </summary>
	private void LogIAPtoFlurry(string itemBought, int amount){
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		string valueN = string.Empty;
		if(itemBought == "CP" || itemBought == "Medals"){
			valueN = itemBought + "_" + amount;
		}else{
			valueN = itemBought;
		}
		flurryParams.Add("IAP_item", valueN);
		flurryParams.Add("Current_scene", Application.loadedLevelName);
		flurryParams.Add("Next_level", MenuProperties.nextLevel.ToString());
		FlurryAndroid.logEvent("IAP_buys", flurryParams, false);
	}
	/// <summary>
	/// Adds to both the current and the permanent command-point totals, then saves before logging.
	/// </summary>
	private void BuyCommandPoints(int amount) {
		CommandPoints.AddCommandPoints(amount);
        CommandPoints.AddPermanentCommandPoints(amount);
        SaveSystem.Save();
		
		LogIAPtoFlurry("CP", amount);
    }
    private void BuyDogTags(int amount) {
        DogTags.AddDogTags(amount);
        DogTags.AddPermanentDogTags(amount);
        SaveSystem.Save();
		
		LogIAPtoFlurry("Medals", amount);
    }
    /// <summary>
    /// Material names of rendered instances end in " (Instance)". Removing from one character
    /// before "(" leaves a name such as "StoreXPx2", which is matched by suffix. Each matching
    /// item's "Purchased" marker is then scaled to one.
    /// </summary>
    private void SetPurchasedIconOn(string name) {
        GameObject[] purchasedObjects = GameObject.FindGameObjectsWithTag("Purchased");
        foreach (GameObject purchasedObject in purchasedObjects) {
            string gotName = purchasedObject.transform.parent.renderer.material.name;
            gotName = gotName.Remove(gotName.IndexOf('(') - 1);
            if (gotName.EndsWith(name)) {
                purchasedObject.transform.localScale = Vector3.one;
            }
        }
    }
    private void BuyExpDoubler() {
        PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.xp2);
        SaveSystem.Save();
		LogIAPtoFlurry("EXP_doubler", 0);
    }
    private void BuyCPDoubler() {
        PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.cp2);
        SaveSystem.Save();
		LogIAPtoFlurry("CP_doubler", 0);
    }


    /// <summary>
    /// Grants the medium command-point and small dog-tag amounts, the two that Start shows through
    /// UpdateStarterPackText.
    /// </summary>
    private void BuyStarterPack() {
        CommandPoints.AddCommandPoints(mediumCPPack);
        CommandPoints.AddPermanentCommandPoints(mediumCPPack);

        DogTags.AddDogTags(smalldogtagPack);
        DogTags.AddPermanentDogTags(smalldogtagPack);

        SaveSystem.Save();
		LogIAPtoFlurry("Rookie_pack", 0);
    }

    private void BuyUnlock() {
        PlayerPurchasedStuff.AddItem(PlayerPurchasedStuff.ItemType.unlockSpecialists);
        SaveSystem.Save();
		LogIAPtoFlurry("Unlock", 0);
    }

    /// <summary>
    /// Id 12 makes SetSelection return right after storing the selection, without changing the text
    /// or the buy button.
    /// </summary>
    public void SelectStarterPack() {
        SetSelection(12, "Starter");
    }
    /// <summary>
    /// Matches by substring in a fixed order and leaves the selection unchanged if no name matches.
    /// Command packs take even ids 0–8 and dog-tag packs odd ids 1–9, so "Dogtags3" becomes id 5.
    /// </summary>
    public void SetSelected(String byName) {
        if(byName.Contains("Command1")){
            SetSelection(0,"Command1");
        }else if(byName.Contains("Command2")){
            SetSelection(2,"Command2");
        }else if(byName.Contains("Command3")){
            SetSelection(4,"Command3");
        }else if(byName.Contains("Command4")){
            SetSelection(6,"Command4");
        }else if(byName.Contains("Command5")){
            SetSelection(8,"Command5");
        }else if(byName.Contains("Dogtags1")){
            SetSelection(1,"Dogtags1");
        }else if(byName.Contains("Dogtags2")){
            SetSelection(3,"Dogtags2");
        }else if(byName.Contains("Dogtags3")){
            SetSelection(5,"Dogtags3");
        }else if(byName.Contains("Dogtags4")){
            SetSelection(7,"Dogtags4");
        }else if(byName.Contains("Dogtags5")){
            SetSelection(9,"Dogtags5");
        }else if(byName.Contains("XPx2")){
            SetSelection(11,"XPx2");
        }else if(byName.Contains("CPx2")){
            SetSelection(10,"CPx2");
        }else if(byName.Contains("Unlock")){
            SetSelection(13,"Unlock");
        }
    }
    private void SetSelection(int id, string stringID) {
        buyItemSelected = id;
        buyItemSelectedString = stringID;
        // Pack ids are split by parity: even id 6 shows command-point amount 1 + 6/2 = 4, and odd
        // id 7 shows dog-tag amount 6 + 7/2 = 9. Pack ids then fall through to the final branch,
        // which enables the buy button.
        if (id < 10) {
            if ((id % 2) == 0) {
                UpdateShownCommandPoints(GetPriceBasedOnId(1 + (id/2)));
            }else{
                UpdateShownDogTags(GetPriceBasedOnId(6 + (id/2)));
            }
        }else if ( id == 12){
			return;
		}

        // The one-time items keep the buy button disabled when PlayerPurchasedStuff already
        // reports them as bought.
        if (id == 11) {
            UpdateShownExpX2();
            if (PlayerPurchasedStuff.IsXPx2Bought()) {
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }else{
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        } else if (id == 10) {
            UpdateShownCPx2();
            if (PlayerPurchasedStuff.IsCPx2Bought()) {
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
            } else {
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        } else if (id == 13){
            UpdateShownUnlock();
            if (PlayerPurchasedStuff.IsUnlockSpecialistsBought()) {
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
            } else {
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        } else {
            BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }
	
	public void RestorePurchases(){
		// A restore is requested only when billing reports that purchases are allowed; otherwise
		// nothing happens.
		if(IABAndroidAgent.ArePuchasesAllowed())IABAndroidAgent.RestoreTransactions();
	}

    /// <summary>
    /// Selects id 12 and buys it straight away, without going through the list selection.
    /// </summary>
    public void StarterPackBuyButton() {
        SelectStarterPack();
        BuySelected();
    }

	/// <summary>
	/// Shows the success alert first, then grants goods by id using the same scheme as
	/// SetSelection. Negative ids and ids above 13 only show the alert.
	/// </summary>
	public void AddBought(int itemId){
		EtceteraAndroid.showAlert(TextManager.GetText("IAP_PURCHASE_STORE"),
								  TextManager.GetText("IAP_PURCHASE_SUCCESSFUL"),
								  TextManager.GetText("NO_NETWORK_BUTTON"));
		if(itemId > -1){
			if (itemId < 10) {
            	if ((itemId % 2) == 0) {
                	BuyCommandPoints(GetPriceBasedOnId(1 + (itemId/2)));
            	}else{
                	BuyDogTags(GetPriceBasedOnId(6 + (itemId/2)));
            	}
        	}else if ( itemId == 11){
				BuyExpDoubler();
				// The doublers and the unlock also mark their list item as purchased and disable
				// the buy button, which stops a second purchase from this screen.
				SetPurchasedIconOn("XPx2");
				BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
        	}else if (itemId == 10){
				BuyCPDoubler();
				SetPurchasedIconOn("CPx2");
				BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
        	}else if ( itemId == 12){
			    BuyStarterPack();
			}else if (itemId == 13){
                BuyUnlock();
                SetPurchasedIconOn("Unlock");
                BuyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);

				// If a BuyStuff object exists, its isNewSoldiers flag is raised after the unlock.
				if(GameObject.Find("BuyStuff") != null){
					BriefingBuyStuff bbs = GameObject.Find("BuyStuff").GetComponent<BriefingBuyStuff>();
					bbs.isNewSoldiers = true;
				}
            }
		}
	}
    public void BuySelected() {
		// The in-progress and allowed checks apply only on Android. Other platforms go straight to
		// PurchaseItem with whatever selection is stored, which is -1 and " " if nothing was
		// chosen.
		if (Application.platform == RuntimePlatform.Android) {
			if (IABAndroidAgent.IsPurchaseHappening()) {
				EtceteraAndroid.showAlert(TextManager.GetText("IAP_PURCHASE_ERROR"),
										  TextManager.GetText("IAP_PURCHASE_UNDER_PROCESSING"),
										  TextManager.GetText("NO_NETWORK_BUTTON"));
				return;
			}
		
			if(!IABAndroidAgent.ArePuchasesAllowed()){
            EtceteraAndroid.showAlert(TextManager.GetText("IAP_PURCHASE_ERROR"),
                                      TextManager.GetText("IAP_PURCHASE_NOT_ALLOWED"),
                                      TextManager.GetText("NO_NETWORK_BUTTON"));
			return;
        	}
		}
		IABAndroidAgent.PurchaseItem(buyItemSelectedString, buyItemSelected);
       
    }

   

    private void Update() {
        // Retried every frame because the list items may not exist yet when SetDefaultSelection is
        // called. Once a match is clicked, the request is cleared.
        if (setSelection) {
            if (FindAndActivateBuySelection(selectThisItem)) {
                setSelection = false;
                selectThisItem =" ";
            }
        }
		if(!isRookiePackUpdated){
			
			isRookiePackUpdated = true;
		}
    }

    /// <summary>
    /// Only stores the request; Update performs the selection on a later frame.
    /// </summary>
    public void SetDefaultSelection(string itemName) {
        setSelection = true;
        selectThisItem = itemName;
    }
    /// <summary>
    /// Clicks the BtnLogic button under every "Purchased" marker whose parent material name
    /// contains name, so more than one item can be triggered if several match. Returns whether any
    /// matched.
    /// </summary>
    private bool FindAndActivateBuySelection(string name) {
        GameObject[] purchasedObjects = GameObject.FindGameObjectsWithTag("Purchased");
        bool l_bFound = false;
        foreach (GameObject purchasedObject in purchasedObjects) {
            if (purchasedObject.transform.parent.renderer.material.name.Contains(name)) {
				purchasedObject.transform.parent.transform.Find("BtnLogic").GetComponent<RealMoneyMenuItemButton>().OnClick();
                l_bFound = true;
            }
           
        }
        return l_bFound;
    }

}
