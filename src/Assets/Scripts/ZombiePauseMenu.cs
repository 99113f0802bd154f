/*
 * Pauses the game on Start and fills the score, high-score and wave labels. Close shows the hidden
 * in-game buttons again, tells SoldierMove to skip its next touch, unpauses and destroys the menu.
 * The abort and replay actions instantiate their dialogs at the position and rotation of the
 * "InGameButtons" object.
 */
using UnityEngine;

public class ZombiePauseMenu : MonoBehaviour
{
    public GameObject abortDialog;
    public GameObject replayDialog;

    public GameObject scoreTextGO;
    public GameObject highScoreTextGo;
    public GameObject waveTextGO;

    private float firstPossibleHotkeyClose = 0.5f;

	void Start ()
    {
        PauseGame.Pause();
        scoreTextGO.GetComponent<SpriteText>().Text = ZombieScore.GetScore().ToString();
        highScoreTextGo.GetComponent<SpriteText>().Text = ZombieScore.GetHighScore().ToString();
        // Needs an object tagged "LevelEnd" with a ZombieEndCheck; if no such object is found, the
        // .transform access throws a NullReferenceException.
        waveTextGO.GetComponent<SpriteText>().Text = TextManager.GetText("ZOMBIE_WAVE") + ": " + GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<ZombieEndCheck>().GetZombieWaveNumber();
        firstPossibleHotkeyClose += Time.realtimeSinceStartup;
	}

    public void Close()
    {
        InGameButtons inGameScript = GameObject.FindGameObjectWithTag("InGameButtons").transform.GetComponentInChildren<InGameButtons>();

        inGameScript.ShowHiddenedButtons();

        GameObject.FindGameObjectWithTag("Features").GetComponent<SoldierMove>().DoNotTakeNextTouch();

        // Unpausing comes after the buttons and touch handling are restored, and the menu is
        // destroyed last.
        PauseGame.Unpause();

        Destroy(gameObject);
    }

    public void ShowAbortDialog()
    {
        Instantiate(abortDialog, GameObject.FindWithTag("InGameButtons").transform.position, GameObject.FindWithTag("InGameButtons").transform.rotation);
    }

    public void Replay()
    {
        Instantiate(replayDialog, GameObject.FindWithTag("InGameButtons").transform.position, GameObject.FindWithTag("InGameButtons").transform.rotation);
    }
}
