/*
 * Holds static flags and an id code shared across the menu. Reset puts every field back to the
 * same value its initializer gives.
 */
using UnityEngine;

public static class MenuRefererProperties {
    public static bool isRegisted = false;
    public static string idCode = "empty12";
    public static bool isFriendUsed = false;
    public static bool isOwnUsed = false;
    public static bool waitingForReward = false;

    public static void Reset() {
        isRegisted = false;
        idCode = "empty12";
        isFriendUsed = false;
        isOwnUsed = false;
        waitingForReward = false;
    }
}
