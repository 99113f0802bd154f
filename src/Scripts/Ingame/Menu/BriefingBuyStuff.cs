/*
 * Runs the briefing screen's store panel: it shows the selected item's title, description and
 * price, sets the buy button's state, performs purchases and keeps the lock, purchased and
 * highlight icons of the store items in step with PlayerPurchasedStuff. Selection comes in through
 * SetSelectedItem, by a store object's material name or by ItemType, and decides from currency and
 * availability whether the button is enabled; when it is not, DisableBuyButton records the popup
 * that BuySelectedItem launches on the next press. Store items are matched to their icons through
 * the material name on the parent of each object tagged Purchased. Update blinks tab lights and
 * newly offered items and applies lock refreshes requested through ReCheckUnlocks.
 */
using UnityEngine;
using ItemType = PlayerPurchasedStuff.ItemType;
using ItemClass = PlayerPurchasedStuff.ItemClass;

public class BriefingBuyStuff : MonoBehaviour
{
    private const string strMachineGunner = "MachineGunner";
    private const string strDeltaForce = "DeltaForceSpecialist";
    private const string strMedic = "Medic";
    private const string strExtraSoldier = "ExtraSoldier";
    private const string strAirborne = "AirborneSpecialist";
    private const string strGrenadier = "Grenadier";

    private const string strMagazine = "Magazine";
    private const string strScope = "Scope";
    private const string strHeavyBarrel = "HeavyBarrel";
    private const string strLightArmor = "LightArmor";
    private const string strHeavyArmor = "HeavyArmor";

    private const string strBootCampTraining = "BootCampTraining";
    private const string strInfantryTraining = "InfantryTraining";
    private const string strMarineTraining = "MarineTraining";
    private const string strRangerTraining = "RangerTraining";
    private const string strSpecOpsTraining = "SpecOpsTraining";
    private const string strAirborneTraining = "AirborneTraining";
    private const string strDeltaForceTraining = "DeltaForceTraining";

    public int selectedItemId = -1;

    ItemType selectedItem;

    public GameObject BuyButtonGO;
    UIActionBtn BuyButtonUIAB;

    public GameObject ItemTopicGO;
    SpriteText itemText;
    public GameObject ItemDescriptionGO;
    SpriteText itemDecription;
    public GameObject ItemPriceGO;
    SpriteText itemPrice;
    public GameObject DTPriceGO;
    SpriteText DTPrice;

    public GameObject TrainingTabLight;
    public GameObject SoldiersTabLight;

    readonly Vector3 nearScreen = new Vector3(0, 0, 1);
    readonly Vector3 awayFromScreen = new Vector3(10000f, 0, 1);

    /// <summary>
    /// Snapshot of PlayerPurchasedStuff availability, refreshed by CheckAvailibilityOfShopItems at
    /// start, on the first frame and on each selection, reset or purchase.
    /// </summary>
    private bool isMachineGunnerAvailable;
    private bool isDeltaForceAvailable;
    private bool isMedicAvailable;
    private bool isExtraSoldierAvailable;
    private bool isAirborneAvailable;
    private bool isGrenadierAvailable;

    private bool isMagazineAvailable;
    private bool isScopeAvailable;
    private bool isHeavyBarrelAvailable;
    private bool isLightArmorAvailable;
    private bool isHeavyArmorAvailable;

    private bool isBootCampTrainingAvailable;
    private bool isInfantryTrainingAvailable;
    private bool isMarineTrainingAvailable;
    private bool isRangerTrainingAvailable;
    private bool isSpecOpsTrainingAvailable;
    private bool isAirborneTrainingAvailable;
    private bool isDeltaForceTrainingAvailable;

    private bool isFirstUpdateDone = false;
    public bool isNewUpgrades = false;
    public bool isNewSoldiers = false;

    /// <summary>
    /// Set true when the buy button is enabled and false only when an available item cannot be
    /// afforded; bought, full or locked items leave it unchanged.
    /// </summary>
    private bool isEnoughPoints = false;
    /// <summary>
    /// Set by ReCheckUnlocks so that UpdateLockIcons runs once on the next frame.
    /// </summary>
    private bool forceLockReCheck = false;


    /// <summary>
    /// Training package currently offered as new; its icon blinks until it is selected, and
    /// ItemType.empty means none.
    /// </summary>
    private ItemType newUpgrade = ItemType.empty;


    /// <summary>
    /// Scans itemTypes in order and stops at the first training package that is both affordable
    /// with dog tags and available, so only that one is flagged. With no match, both the flag and
    /// newUpgrade are cleared.
    /// </summary>
    public void checkNewUpgrades() {
        for (int i=0; i < PlayerPurchasedStuff.itemTypes.Count; i++) {
            ItemType itm = (ItemType) PlayerPurchasedStuff.itemTypes[i];
            if (PlayerPurchasedStuff.GetItemClass(itm) == ItemClass.trainingPackage) {
                if (UseDogTags.EnougDT(PlayerPurchasedStuff.GetItemName(itm))) {
                    if (PlayerPurchasedStuff.isUpgradeAvailable(itm)) {
                        isNewUpgrades = true;
                        newUpgrade = itm;
                        return;
                    }
                }
            }
        }
        newUpgrade = ItemType.empty;
        isNewUpgrades = false;
    }

    void Start()
    {
        CheckAvailibilityOfShopItems();

        BuyButtonUIAB = BuyButtonGO.GetComponent<UIActionBtn>();

        // The button stays hidden until an item is selected.
        HideBuyButton();

        itemText = ItemTopicGO.GetComponent<SpriteText>();
        itemDecription = ItemDescriptionGO.GetComponent<SpriteText>();
        itemPrice = ItemPriceGO.GetComponentInChildren<SpriteText>();
        DTPrice = DTPriceGO.GetComponentInChildren<SpriteText>();

        // Neither price is shown until a selection picks the currency.
        HideBothCPandDT();

        checkNewUpgrades();

    }

    /// <summary>
    /// Finds a store item's highlight material by stripping the instance suffix from the parent's
    /// material name and matching its ending: an instance name such as StoreMedic (Instance)
    /// becomes StoreMedic and matches Medic. Returns null when no tagged object matches.
    /// </summary>
    Material GetMaterialToItem(string itemName) {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Purchased");
        for (int i=0; i < objs.Length; i++) {

            string name = objs[i].transform.parent.renderer.material.name;
            // Removing from one before the '(' also drops the space in front of it.
            name = name.Remove(name.IndexOf('(') - 1);

            if (name.EndsWith(itemName)) {
                return objs[i].transform.parent.FindChild("Hilight").renderer.material;
            }
        }
        return null;
    }

    /// <summary>
    /// Blinks the given item's highlight only when it equals the current one; all other items are
    /// left untouched.
    /// </summary>
    void BlinkNewItem(ItemType selected, ItemType current) {
        Material hilight = null;
        if (current == selected)
        {
            hilight = GetMaterialToItem(PlayerPurchasedStuff.GetItemName(selected));
        }

        if (hilight != null)
        {
            // Alpha follows sin(6t) mapped from -1..1 to 0..1, so one blink cycle lasts about 1.05
            // seconds.
            hilight.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, Mathf.Sin(Time.time * 6.0f) * 0.5f + 0.5f));
        }
    }

    void Update() {
        // Repeats the availability check once on the first frame, after every object's Start has
        // run.
        if (!isFirstUpdateDone) {
            isFirstUpdateDone = true;
            CheckAvailibilityOfShopItems();
        }

        if (isNewUpgrades) {
            TrainingTabLight.transform.renderer.material.SetColor("_Color", new Color(1, 1, 1, Mathf.Sin(Time.time * 6.0f) * 0.5f + 0.5f));
        }
        if (isNewSoldiers) {
            SoldiersTabLight.transform.renderer.material.SetColor("_Color", new Color(1, 1, 1, Mathf.Sin(Time.time * 6.0f) * 0.5f + 0.5f));
        }

        // The item whose popup BriefingMenu is showing; only that specialist's icon blinks.
        ItemType currentId = transform.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>().showedPopup;
        BlinkNewItem(ItemType.machineGunner, currentId);
        BlinkNewItem(ItemType.deltaForce, currentId);
        BlinkNewItem(ItemType.medic, currentId);
        BlinkNewItem(ItemType.airborne, currentId);
        BlinkNewItem(ItemType.grenadier, currentId);

 

        // Only the training package picked by checkNewUpgrades blinks, because BlinkNewItem
        // matches each training item against it.
        if (newUpgrade != ItemType.empty)
        {
            for (int i = 0; i < PlayerPurchasedStuff.itemTypes.Count; i++)
            {
                ItemType itm = (ItemType)PlayerPurchasedStuff.itemTypes[i];
                if (PlayerPurchasedStuff.GetItemClass(itm) == ItemClass.trainingPackage)
                {
                    BlinkNewItem(itm, newUpgrade);
                }
            }
        }

        if (forceLockReCheck) {
            UpdateLockIcons();
            forceLockReCheck = false;
        }
    }

    void HideBuyButton() {
        // Hidden by zero scale while the object stays active, so it can be restored by scale
        // alone.
        BuyButtonGO.transform.localScale = Vector3.zero;
    }

    void ShowBuyButton() {
        BuyButtonGO.transform.localScale = Vector3.one;
    }

    void EnableBuyButton()
    {
        BuyButtonUIAB.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        if (DTPrice != null && itemPrice != null)
        {
            DTPrice.SetColor(Color.white);
            itemPrice.SetColor(Color.white);
        }
        isEnoughPoints = true;
    }

    void DisableBuyButton() {
        if (DTPrice != null && itemPrice != null)
        {
            DTPrice.SetColor(Color.grey);
            itemPrice.SetColor(Color.grey);
        }

        // The button is disabled only for items already bought, or for specialists when the
        // specialist slots are full. Locked or unaffordable items keep it pressable so that
        // BuySelectedItem can launch the popup chosen here.
        bool disableButton = false;

        if(PlayerPurchasedStuff.IsItemBought(selectedItem)) {
            disableButton = true;
        } else if(PlayerPurchasedStuff.GetItemClass(selectedItem) == PlayerPurchasedStuff.ItemClass.specialist && PlayerPurchasedStuff.IsSpecialistsFull()) {
            disableButton = true;
        } else if(!PlayerPurchasedStuff.isAvailable(selectedItem)) {
			// Locked items set a popup only for specialists and training packages; other classes
			// keep whichever popup was stored before.
			if(PlayerPurchasedStuff.GetItemClass(selectedItem) == PlayerPurchasedStuff.ItemClass.specialist) {
				PopupNotificationStoreManager.currentPopup = PopupNotificationStoreManager.PopupType.SpecialistLocked;
				Debug.Log("Specialist locked");
			} else if(PlayerPurchasedStuff.GetItemClass(selectedItem) == PlayerPurchasedStuff.ItemClass.trainingPackage) {
				PopupNotificationStoreManager.currentPopup = PopupNotificationStoreManager.PopupType.TrainingLocked;
				Debug.Log("Training locked");
			}
        } else {
            isEnoughPoints = false;
            if(PlayerPurchasedStuff.IsCPItem(selectedItem)) {
                PopupNotificationStoreManager.currentPopup = PopupNotificationStoreManager.PopupType.NoCP;
                Debug.Log("Not enough CP");
            }
            else {
                PopupNotificationStoreManager.currentPopup = PopupNotificationStoreManager.PopupType.NoMedals;
                Debug.Log("Not enough medals");
            }
            
        }

        if (disableButton) {
            BuyButtonUIAB.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        else {
            BuyButtonUIAB.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    void HideBothCPandDT() {
        // Loops over ItemPriceGO's children and indexes DTPriceGO with the same index, so
        // DTPriceGO needs at least as many children.
        for (int i = 0; i < ItemPriceGO.transform.GetChildCount(); i++) {
            ItemPriceGO.transform.GetChild(i).renderer.enabled = false;
            DTPriceGO.transform.GetChild(i).renderer.enabled = false;
        }
    }

    void ShowCPPrice() {
        for (int i = 0; i < ItemPriceGO.transform.GetChildCount(); i++) {
            DTPriceGO.transform.GetChild(i).renderer.enabled = false;
            ItemPriceGO.transform.GetChild(i).renderer.enabled = true;
        }
    }

    void ShowDTPrice() {
        for (int i = 0; i < ItemPriceGO.transform.GetChildCount(); i++) {
            ItemPriceGO.transform.GetChild(i).renderer.enabled = false;
            DTPriceGO.transform.GetChild(i).renderer.enabled = true;
        }
    }

    void CheckAvailibilityOfShopItems()
    {
        isMachineGunnerAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.machineGunner);
        isDeltaForceAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.deltaForce);
        isMedicAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.medic);
        isExtraSoldierAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.extraSoldier);
        isAirborneAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.airborne);
        isGrenadierAvailable = PlayerPurchasedStuff.isSpecialistAvailable(ItemType.grenadier);

        isMagazineAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.magazine);
        isScopeAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.scope);
        isHeavyBarrelAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.heavyBarrel);
        isLightArmorAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.lightArmor);
        isHeavyArmorAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.heavyArmor);

        isBootCampTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.bootCampTraining);
        isInfantryTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.infantryTraining);
        isMarineTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.marineTraining);
        isRangerTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.rangerTraining);
        isSpecOpsTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.specOpsTraining);
        isAirborneTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.airborneTraining);
        isDeltaForceTrainingAvailable = PlayerPurchasedStuff.isUpgradeAvailable(ItemType.deltaForceTraining);
    }

    /// <summary>
    /// Shows the purchased marker of every tagged object whose parent material name ends with the
    /// item name; UpdateLockIcons reads that scale to hide the lock.
    /// </summary>
    void SetPurchasedIconOn(string name)
    {
        GameObject[] purchasedIcons = GameObject.FindGameObjectsWithTag("Purchased");
        foreach (GameObject obj in purchasedIcons)
        {
            string materialName = obj.transform.parent.renderer.material.name;
            materialName = materialName.Remove(materialName.IndexOf('(') - 1);

            if (materialName.EndsWith(name))
            {
                obj.transform.localScale = Vector3.one;
            }
        }
    }

    void UpdateLockIcons() {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Purchased");
        for (int i = 0; i < objs.Length; i++) {
            string string1 = objs[i].transform.parent.renderer.material.name;
            // Store is removed as well, so the name passed to isUnlocked is the bare item name.
            string string2 = string1.Replace("Store", string.Empty);
			string2 = string2.Remove(string2.IndexOf('(') - 1);
			

            // A lock is hidden when the item is unlocked or its purchased marker is shown (scale
            // above 0.5, as set by SetPurchasedIconOn); otherwise it gets its fixed visible size.
            if (PlayerPurchasedStuff.isUnlocked(string2) || objs[i].transform.localScale.x > 0.5f) {
                objs[i].transform.parent.transform.Find("Lock").transform.localScale = Vector3.zero;
            }
            else {
                objs[i].transform.parent.transform.Find("Lock").transform.localScale = new Vector3(0.65f, 1.0f, 1.0f);
            }
        }
    }

    public void BuySelectedItem()
    {
        // ranks system: reset ranks to the previous values
        transform.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>().SetOldRanks();


        string name = PlayerPurchasedStuff.GetItemName(selectedItem);

        // Repeats the check from SetSelectedItem; on failure the popup stored by DisableBuyButton
        // during that selection is launched, so an item must be selected before buying.
        if(PlayerPurchasedStuff.EnoughCurrency(selectedItem) && PlayerPurchasedStuff.isAvailable(selectedItem))
        {
            PlayerPurchasedStuff.BuyWithCurrency(selectedItem);
            PlayerPurchasedStuff.AddItem(selectedItem);

            SetPurchasedIconOn(name);
        }
        else
        {
            PopupNotificationStoreManager.Launch(PopupNotificationStoreManager.currentPopup);
            return;
        }
        
        // After a purchase, availability and locks are refreshed and the item is selected again,
        // so the button and prices reflect its bought state.
        CheckAvailibilityOfShopItems();
        UpdateLockIcons();
        SetSelectedItem(selectedItem);

        // In the campaign active soldiers move back to living; in a single mission their face ids
        // are saved and the active list is emptied, before BriefingMenu rebuilds the soldier list.
        if (!MenuProperties.isSingleMission)
        {
            SoldierStorage.MoveActiveSoldiersToLiving();
        }
        else
        {
            SingleMissionFaceIds.SaveSingleMissionFaceIds(SoldierStorage.activeSoldiers);
            SoldierStorage.EmptyActiveSoldiers();
        }

        transform.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>().UpdateSoldiers(false);

    }

    /// <summary>
    /// Returns the panel to its no-selection state: button and prices hidden, and the default store
    /// text shown.
    /// </summary>
    public void ResetSelection()
    {
        selectedItemId = -1;

        HideBuyButton();
        HideBothCPandDT();
        itemText.Text = TextManager.GetText("BRIEFING_STORE_ITEM_TOPIC_DEFAULT_ITEMS");
        CheckAvailibilityOfShopItems();
        // The newline is passed as the localized text's first format argument.
        itemDecription.Text = string.Format(TextManager.GetText("BRIEFING_STORE_ITEM_DESCRIPTION_DEFAULT_ITEMS"), System.Environment.NewLine);
    }

    public void ReCheckUnlocks() {
        forceLockReCheck = true;
    }

    /// <summary>
    /// Id 1 shows the specialist defaults and id 2 the training defaults; any other id keeps the
    /// general text set by ResetSelection().
    /// </summary>
    public void ResetSelection(int id)
    {
        ResetSelection();
        if(id == 1)
        {
            itemText.Text = TextManager.GetText("BRIEFING_STORE_ITEM_TOPIC_DEFAULT_SPECIALIST");
            itemDecription.Text = string.Format(TextManager.GetText("BRIEFING_STORE_ITEM_DESCRIPTION_DEFAULT_SPECIALIST"), System.Environment.NewLine);
        }
        if(id == 2)
        {
            itemText.Text = TextManager.GetText("BRIEFING_STORE_ITEM_TOPIC_DEFAULT_TRAINING");
            itemDecription.Text = string.Format(TextManager.GetText("BRIEFING_STORE_ITEM_DESCRIPTION_DEFAULT_TRAINING"), System.Environment.NewLine);
        }
    }

    /// <summary>
    /// Takes a store object's material name and removes Store and the instance suffix before the
    /// ItemType is looked up.
    /// </summary>
    public void SetSelectedItem(string byName)
    {
        ShowBuyButton();
        
        byName = byName.Replace("Store", string.Empty);
        
        int end_index = byName.IndexOf('(') - 1;
        // A name without '(' gives an index of -2, and a name starting with '(' gives -1; both are
        // kept whole.
        if (end_index > 0) {
            byName = byName.Remove(end_index);
        }

        SetSelectedItem(PlayerPurchasedStuff.GetItemTypeByName(byName));

        // Ranks system change for items
        if (PlayerPurchasedStuff.GetItemTypeByName(byName) == transform.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>().showedPopup) {
            GetMaterialToItem(byName).SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
            transform.parent.parent.FindChild("BriefingInit").GetComponent<BriefingMenu>().showedPopup = ItemType.empty;
        }

        // Likewise for the new training package: selecting it ends its blink until
        // checkNewUpgrades picks one again.
        if (PlayerPurchasedStuff.GetItemTypeByName(byName) == newUpgrade)
        {
            GetMaterialToItem(byName).SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
            newUpgrade = ItemType.empty;
        }
    }

    /// <summary>
    /// Builds a text key from an item name: the first character is kept as is, every later
    /// character is upper-cased, and an underscore is inserted before each one that was not lower
    /// case. MachineGunner gives MACHINE_GUNNER and thus BRIEFING_STORE_ITEM_TOPIC_MACHINE_GUNNER.
    /// </summary>
    string GetLocalizationName(string name, bool topic)
    {
        string newName = name[0].ToString();
        for (int i = 1; i < name.Length; i++)
        {
            char c = name[i];
            if (!System.Char.IsLower(c))
            {
                newName += "_" + System.Char.ToUpper(c).ToString();
            }
            else
            {
                newName += System.Char.ToUpper(c).ToString();
            }
        }
        if(topic == true)
        {
            return "BRIEFING_STORE_ITEM_TOPIC_" + newName;
        }
        else
        {
            return "BRIEFING_STORE_ITEM_DESCRIPTION_" + newName;
        }
    }

    public void SetSelectedItem(ItemType newSelection) {


        selectedItem = newSelection;

        CheckAvailibilityOfShopItems();

        // Enabled only when the item is both affordable and available; otherwise DisableBuyButton
        // greys the prices and picks the popup.
        if( PlayerPurchasedStuff.EnoughCurrency(selectedItem) && PlayerPurchasedStuff.isAvailable(selectedItem) ) {
            EnableBuyButton();
        }
        else {
            DisableBuyButton();
        }

        itemText.Text = TextManager.GetText( GetLocalizationName(PlayerPurchasedStuff.GetItemName(selectedItem), true) );
        itemDecription.Text = string.Format(TextManager.GetText(GetLocalizationName(PlayerPurchasedStuff.GetItemName(selectedItem), false)), System.Environment.NewLine);
        
        
        // Command-point items show the CP price, spaced by Functions; every other item shows its
        // dog-tag price.
        if (PlayerPurchasedStuff.IsCPItem(selectedItem)) {
            ShowCPPrice();
            itemPrice.Text = Functions.GetSpaceToCPAmount(UseCommandPoints.getPrice(PlayerPurchasedStuff.GetItemName(selectedItem)).ToString());
        }
        else {
            ShowDTPrice();
            DTPrice.Text = UseDogTags.GetPrice(PlayerPurchasedStuff.GetItemName(selectedItem)).ToString();
        }
    }
}
