/*
 * Draws a full-screen level select with one numbered button per unlocked level; choosing one
 * stores it in MenuProperties and loads Briefing.
 */
using UnityEngine;

public class MenuSingleMission : MonoBehaviour {

    private int currentProgress = 1;

    private void Start() {
        currentProgress = MenuProperties.levelProgress;
    }

    private void Update() {

    }

    private void OnGUI() {

        GUI.Box(new Rect(Screen.width * 0, Screen.height * 0, Screen.width, Screen.height), "Single Missions - Level Select");


        float buttonPosX = 0.1f;
        float buttonPosY = 0.00f;
        for (int i = 0; i < currentProgress; i++) {
            // Rows hold five buttons: i=0 sits at (0.1, 0.11), i=4 at (0.74, 0.11), and i=5 wraps
            // to (0.1, 0.22).
            if (i % 5 == 0) {
                buttonPosX = 0.1f;
                buttonPosY += 0.11f;
            } else {
                buttonPosX += 0.16f;
            }

            if (GUI.Button(new Rect(Screen.width * buttonPosX, Screen.height * buttonPosY, Screen.width * 0.14f, Screen.height * 0.1f), ("" + (i + 1)))) {
                // Button labels and stored levels are 1-based, so index i maps to level i+1.
                MenuProperties.nextLevel = (i + 1);
                MenuProperties.isSingleMission = true;
                Application.LoadLevel("Briefing");
            }
        }

        if (GUI.Button(new Rect(Screen.width - (0.22f * Screen.width), Screen.height - (0.2f * Screen.height), 0.1f * Screen.width, 0.1f * Screen.height), "Back")) {
            MenuProperties.popMenu();
        }
    }
}
