/*
 * Sets the UIScrollList's viewable area from the screen size at start.
 */
using UnityEngine;

public class ScrollListSize : MonoBehaviour
{

	void Start ()
    {
        // E.g. a 1024x768 screen gives a viewable area of 936.96 by 691.2.
        transform.GetComponent<UIScrollList>().viewableArea = new Vector2(Screen.width * 0.915f, Screen.height * 0.9f);
	}
	
	void Update ()
    {
	
	}
}
