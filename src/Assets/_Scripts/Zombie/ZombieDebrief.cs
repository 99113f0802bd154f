/*
 * Runs the zombie-mode end-of-run screen. The screen is parked off-screen until Launch brings it
 * into view, fills in the score, high score and wave number, and picks a rating message. It also
 * offers sharing the score after a native confirmation alert, opening the leaderboards, and
 * Replay, which restarts through ZombieEndCheck and hides the screen again. The share buttons
 * record which service was pressed, and the alert callback subscribed in OnEnable posts to that
 * service when the answer is YES.
 */
using UnityEngine;

public class ZombieDebrief : MonoBehaviour
{
    private const string facebookImageURL = "http://studio.example/game/images/screenshot_2.jpg";
    private const string tinyTroopersURL = "http://studio.example/game/";

	public Transform score;
	public Transform highScore;
	public Transform newHighScoreText;
    public Transform newHighScoreImage;
    public Transform scoreText;
    public Transform waveText;
    public Transform objectRoot;

	private float startTime;
    /// <summary>
    /// False until LateUpdate parks the screen off-screen; Replay clears it so the screen is parked
    /// again on the next LateUpdate.
    /// </summary>
    private bool isMoved = false;
    /// <summary>
    /// Set by the share buttons and read by the alert callback to pick Facebook or Twitter.
    /// </summary>
    private bool wasFacebookClicked = false;

    /// <summary>
    /// The button label renderers start hidden; Launch enables them again.
    /// </summary>
    void Awake()
    {
        objectRoot.FindChild("ButtonMainMenu").GetChild(0).renderer.enabled = false;
        objectRoot.FindChild("ButtonReplay").GetChild(0).renderer.enabled = false;
    }
    
    private void Start()
	{
		startTime = Time.time;
	}

    private void LateUpdate()
    {
        if (!isMoved)
        {
            // Moving the parent far away hides the screen while it stays active, so OnDisable does
            // not run and the alert subscription stays in place.
            base.transform.parent.transform.localPosition = new Vector3(99999, 99999, 99999);
            isMoved = true;
        }
    }

	public void Launch()
	{
		base.transform.parent.transform.localPosition = Vector3.zero;
        InGameButtons inGameButtons = objectRoot.parent.GetComponentInChildren<InGameButtons>();
        inGameButtons.HideAllButtons();

        //enable scorefield objects and buttons
        int childCount = objectRoot.GetChildCount();
        for (int i = 0; i < childCount; i++)
        {
            if (objectRoot.GetChild(i).renderer != null)
            {
                objectRoot.GetChild(i).renderer.enabled = true;
            }
        }
        objectRoot.FindChild("ButtonMainMenu").GetChild(0).renderer.enabled = true;
        objectRoot.FindChild("ButtonReplay").GetChild(0).renderer.enabled = true;

		if (ZombieScore.DidWeGetNewHighScore())
		{
            // The new high score is stored and saved before display, so the high score text below
            // shows the new value.
            ZombieScore.SetHighScore(ZombieScore.GetScore());
            SaveSystem.Save();

            newHighScoreText.renderer.enabled = true;
            newHighScoreImage.renderer.enabled = true;
            newHighScoreImage.localScale = Vector3.one;
            newHighScoreText.localScale = Vector3.one;
            iTween.ScaleFrom(newHighScoreImage.gameObject, iTween.Hash("x", 0, "y", 0, "time", 1.2, "easeType", iTween.EaseType.spring));
            iTween.ScaleFrom(newHighScoreText.gameObject, iTween.Hash("x", 0, "y", 0, "time", 1.4, "easeType", iTween.EaseType.easeOutBounce));

            scoreText.GetComponent<SpriteText>().Text = TextManager.GetText("ZOMBIE_SCORE_MESSAGE_HIGH");
		}
		else
		{
            //no high score do not make images and texts visible
            long zombieScore = ZombieScore.GetScore();
            int textIndex = 4;
            // Scale 0 on x and y hides the high score visuals without disabling them.
            newHighScoreImage.localScale = new Vector3(0, 0, 1);
            newHighScoreText.localScale = new Vector3(0, 0, 1);
            // Picks the message by score band: below 40000 gives 1, below 100000 gives 2, below
            // 200000 gives 3, otherwise 4; e.g. 150000 shows "ZOMBIE_SCORE_MESSAGE3".
            if (zombieScore < 40000)
            {
                textIndex = 1;
            }
            else if (zombieScore < 100000)
            {
                textIndex = 2;
            }
            else if (zombieScore < 200000)
            {
                textIndex = 3;
            }

            scoreText.GetComponent<SpriteText>().Text = TextManager.GetText("ZOMBIE_SCORE_MESSAGE" + textIndex);
		}

        score.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ZombieScore.GetScore().ToString());
        highScore.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ZombieScore.GetHighScore().ToString());
        // The wave number comes from the ZombieEndCheck on the object tagged "LevelEnd".
        waveText.GetComponent<SpriteText>().Text = GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<ZombieEndCheck>().GetZombieWaveNumber().ToString();

		int time = Mathf.FloorToInt(Time.time - startTime);
	}

    public void ZombieTwitter()
    {
        wasFacebookClicked = false;
        EtceteraAndroid.showAlert("Twitter", TextManager.GetText("TWITTER_QUESTION"), TextManager.GetText("NO"), TextManager.GetText("YES"));
    }

    public void ZombieFacebook()
    {
        wasFacebookClicked = true;
        EtceteraAndroid.showAlert("Facebook", TextManager.GetText("FACEBOOK_QUESTION"), TextManager.GetText("NO"), TextManager.GetText("YES"));
    }

	public void ZombieGameCenter()
	{
		AchievementAgent.ShowZombieLeaderboards();
	}
    private void OnEnable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }
    
    private void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }

    /// <summary>
    /// Compares the pressed button's text with the localized YES, so it matches the button labels
    /// passed to showAlert.
    /// </summary>
    private void alertButtonClickedEvent(string text)
    {
        if (text == TextManager.GetText("YES"))
        {
            if (wasFacebookClicked)
            {
                SocialNetworking.PostMessageWithLinkAndLinkToImageFacebook(string.Format(TextManager.GetText("ZOMBIE_FACEBOOK_MESSAGE"), ZombieScore.GetScore()), tinyTroopersURL, TextManager.GetText("GAME_NAME"), facebookImageURL, TextManager.GetText("FACEBOOK_CAPTION"));
            }
            else
            {
                SocialNetworking.PostMessageTwitter(string.Format(TextManager.GetText("ZOMBIE_TWITTER_MESSAGE"), ZombieScore.GetScore()));
            }
        }
    }

	private void ExitToMain()
	{
		GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("MenuMain");
	}

	/// <summary>
	/// Restores the in-game buttons, closes the pause menu, restarts the run through
	/// ZombieEndCheck, removes the end-of-level music and restarts the timer.
	/// </summary>
	public void Replay()
	{
        InGameButtons inGameButtons = objectRoot.parent.GetComponentInChildren<InGameButtons>();
        inGameButtons.ShowHiddenedButtons();

		GameObject.FindGameObjectWithTag("Features").GetComponent<SoldierMove>().DoNotTakeNextTouch();
        // Clearing isMoved makes LateUpdate park the screen off-screen again.
        isMoved = false;
        //First close
        GameObject g = GameObject.FindGameObjectWithTag("ZombiePauseMenu");
        if (g != null)
        {
            g.GetComponent<ZombiePauseMenu>().Close();
        }
        GameObject zombieEndGameObject = GameObject.FindGameObjectWithTag("LevelEnd");
        if (zombieEndGameObject != null)
        {
            ZombieEndCheck zombieEndCheck = zombieEndGameObject.transform.GetComponent<ZombieEndCheck>();
            if (zombieEndCheck != null)
            {
                zombieEndCheck.Replay();
            }
        }
        GameObject levelEndMusicGameObject = GameObject.FindGameObjectWithTag("LevelEndMusic");
        if (levelEndMusicGameObject != null)
        {
            LevelEndAudioAgent levelEndAudioAgent = levelEndMusicGameObject.transform.GetComponent<LevelEndAudioAgent>();
            if (levelEndAudioAgent != null)
            {
                levelEndAudioAgent.DestroyLevelEndAudio();
            }
        }
		startTime = Time.time;
	}
}
