/*
 * Tracks the selected real-money store entry through static ids shared by all instances. OnClick
 * stores the previous and new id and reports the entry's material name to MenuRealMoneyStoreHide.
 * Each Update then sets the matching button ACTIVE and returns the previous one to NORMAL.
 */
using UnityEngine;

public class RealMoneyMenuItemButton : MonoBehaviour
{
    public int id = -1;

    public static int selectedId = -1;
    public static int oldId = -1;

    void Start()
    {
        oldId = selectedId;
        selectedId = -1;
    }

    void Update()
    {
        if (selectedId == id)
        {
            transform.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        }

        if (oldId == id)
        {
            oldId = -1;
            transform.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    public void OnClick()
    {
        oldId = selectedId;
        selectedId = id;

        GameObject.Find("BuyCommandPoints(Clone)").GetComponent<MenuRealMoneyStoreHide>().SetSelected(transform.parent.renderer.material.name);
    }
}
