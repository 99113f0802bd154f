/*
 * Holds only the index of the selected briefing store tab.
 */
using UnityEngine;

public class BriefingStore : MonoBehaviour
{
	public int selectedTab;
}
