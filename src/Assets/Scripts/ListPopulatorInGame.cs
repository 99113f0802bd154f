/*
 * Fills a UIScrollList with two entries per row container, and the counter field carries that
 * pairing between calls. An even index instantiates a new row from listItem and fills its "A"
 * slot; the following odd index fills "B" in the same container and adds the row to the list. Each
 * slot gets an InGameMenuItemButton carrying its index, a price label from UseCommandPoints and a
 * purchased marker. ClearList must run before a new pass, and items must be added in index order.
 */
using UnityEngine;

public class ListPopulatorInGame : MonoBehaviour
{

    /// <summary>
    /// Index of the next item in the current pass; its parity decides between starting a new row
    /// and filling the B slot of the current one.
    /// </summary>
    private int counter = 0;

    private UIListItemContainer activeContainer;

    public UIListItemContainer[] listItem;

    public void ClearList(UIScrollList list)
    {
        counter = 0;
        list.ClearList(true);
    }

    /// <summary>
    /// Only names containing "Intel" can show as bought, and only while the Map on the
    /// "Features"-tagged object has showAllEnemies set; every other name returns false.
    /// </summary>
    private bool isBought(string name)
    {
        if (name.Contains("Intel"))
        {
            if (GameObject.FindGameObjectWithTag("Features") != null && GameObject.FindGameObjectWithTag("Features").transform.GetComponent<Map>().showAllEnemies)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void AddNewItem(UIScrollList list, string name, Material mat, int totalCount)
    {
        if (counter % 2 == 0)
        {
            // When the last item falls on an even index it gets listItem[1] and its row's B slot
            // stays unfilled; for example, totalCount 5 puts index 4 alone in a row.
            if (counter == (totalCount - 1))
            {
                activeContainer = Instantiate(listItem[1]) as UIListItemContainer;
            }
            else
            {
                activeContainer = Instantiate(listItem[0]) as UIListItemContainer;
            }
        }

        Transform transformToChange;

        if (counter%2 == 0)
        {
            transformToChange = activeContainer.transform.FindChild("A");
        }
        else
        {
            transformToChange = activeContainer.transform.FindChild("B");
        }

        Destroy(transformToChange.FindChild("BtnLogic").GetComponent<BriefingStoreButton>());
        Destroy(transformToChange.FindChild("Name").GetComponent<SpriteTextLocalization>());

        transformToChange.FindChild("BtnLogic").gameObject.AddComponent<InGameMenuItemButton>();
        transformToChange.FindChild("BtnLogic").GetComponent<InGameMenuItemButton>().id = counter;

        transformToChange.renderer.material = mat;

        int amount = UseCommandPoints.getPrice(name);
        transformToChange.FindChild("Name").GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(amount.ToString());

        transformToChange.FindChild("NameDG").GetComponent<SpriteText>().Text = string.Empty;

        transformToChange.GetComponent<UIActionBtn>().scriptWithMethodToInvoke = transformToChange.FindChild("BtnLogic").GetComponent<InGameMenuItemButton>();

        if (isBought(mat.name))
        {
            transformToChange.FindChild("Purchased").transform.localScale = Vector3.one;
        }
        else
        {
            transformToChange.FindChild("Purchased").transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }

        transformToChange.FindChild("Purchased").tag = "Purchased";
        transformToChange.parent = activeContainer.transform;

        // An odd index completes and adds the row; an even index is added only when it is the last
        // item, so totalCount 3 adds rows after indices 1 and 2.
        if (counter % 2 != 0) { list.AddItem(activeContainer); }
        else
        {
            if (counter == (totalCount - 1))
            {
                list.AddItem(activeContainer);
            }
        }

        counter++;
    }
}
