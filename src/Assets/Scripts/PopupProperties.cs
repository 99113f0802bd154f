/*
 * Flags for popups already shown, saved by SaveSystem as a six-entry list in this field order.
 */
using UnityEngine;

public static class PopupProperties
{
	public static bool isDifficultyShown = false;
	public static bool isAirborneShown = false;
	public static bool isDeltaForceShown = false;
	public static bool isGrenadierShown = false;
	public static bool isMedicShown = false;
	public static bool isMachinegunnerShown = false;
}
