using UnityEngine;
 
// this script is attached to the back button on the main menu screens
 
public class BackButton : MonoBehaviour
{
    enum sceneType {
        Briefing = 0,
        ChapterSelect,
        Extras,
        Credits
    };
 
    private sceneType currentScene;
 
    // when the back button is clicked something is going to have
    // to happen according to which scene we are in - figure this
    // out in Start()
 
    void Start()
    {
        string lln = Application.loadedLevelName;
        if(lln == "Briefing")
        {
            currentScene = sceneType.Briefing;
        }
        else if (lln == "ChapterSelect") {
            currentScene = sceneType.ChapterSelect;
        }
        else if (lln == "MenuExtras") {
            currentScene = sceneType.Extras;
        }
        else if(lln == "Credits") {
            currentScene = sceneType.Credits;
        }
    }

    void Update() {
        if (Input.GetKeyDown (KeyCode.Escape)) {
            GameObject realMoneyStore = GameObject.Find("BuyCommandPoints(Clone)");
            if(realMoneyStore != null) {
                realMoneyStore.GetComponent<MenuRealMoneyStoreHide>().Hide();
            }
            else
            {
                switch (currentScene)
                {
                    case sceneType.Briefing:
                        OnExitBriefing();
                        break;
                    case sceneType.ChapterSelect:
                        OnExitChapterSelect();
                        break;
                    case sceneType.Extras:
                        OnExitExtras();
                        break;
                    case sceneType.Credits:
                        OnExitCredits();
                        break;
                }
            }
        }
    }

    // when clicked, we pop the menu to make it roll on to the screen,
    // then we do the necessary actions
    
    void OnClick()
    {
        MenuProperties.popMenu();
    }
   
    void OnExitBriefing()
    {
        if (!MenuProperties.isSingleMission)
        {
            SoldierStorage.MoveActiveSoldiersToLiving();
            MenuProperties.popMenu(-115.0f);
        }
        else
        {
            SingleMissionFaceIds.ResetSingleMissionFaceIds();
            SoldierStorage.EmptyActiveSoldiers();
            MenuProperties.isSingleMission = false;
            GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("ChapterSelect", -115.0f);
        }
        // remove specialist
        if (transform.parent != null && transform.parent.parent != null && transform.parent.parent.parent != null)
        {
            LevelSoldiersBriefing levelSoldiersBriefing = transform.parent.parent.parent.GetComponentInChildren<LevelSoldiersBriefing>();
            if(levelSoldiersBriefing != null)
            {
                levelSoldiersBriefing.ClearFreeSpecialist();
            }
        }

        PlayerPurchasedStuff.RefundSpendablesPurchases();

        SaveSystem.Save();
        SaveSystem.SaveSoldiers();

    }
 
    void OnExitCredits()
    {
        MenuProperties.popMenu(+30.0f);
    }
   
    void OnExitExtras()
    {
        MenuProperties.popMenu(-70.0f);
    }
   
    void OnExitChapterSelect()
    {
        // when in chapter select, we actually change scene to the
        // menu main scene
        GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("MenuMain", -115.0f);
    }
}
