/*
 * Fetches the UIScrollList component on its own object when it starts.
 */
using UnityEngine;

public class ScrollListItems : MonoBehaviour
{
    public GameObject itemObj;

    void Start ()
    {
        UIScrollList scrollList = transform.GetComponent<UIScrollList>();
	}
	
	void Update ()
    {
	
	}
}
