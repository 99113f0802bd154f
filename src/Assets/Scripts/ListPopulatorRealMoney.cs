/*
 * Populates a UIScrollList with real-money store entries, two per row container. An even counter
 * instantiates a row from listItem and fills slot "A"; the next odd counter fills "B" and adds the
 * row. Each entry's labels come from its name: FindAmount maps the trailing digit to a
 * GameSettings quantity, and FindAppStorePrice asks the IAPAgent on "StoreKitManager" for a price
 * string or falls back to a fixed one. The purchased marker follows PlayerPurchasedStuff.
 * ClearList resets the shared counter and must precede each new pass.
 */
using System;
using UnityEngine;

public class ListPopulatorRealMoney : MonoBehaviour
{
    /// <summary>
    /// Position of the next entry in the current pass; even values start a new row and odd values
    /// fill the B slot of the row begun by the previous call.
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
    /// Matches the material name by substring, testing "CPx2" first, then "XPx2", then "Unlock", so
    /// the first match decides. A name containing none of them counts as not bought.
    /// </summary>
    private bool isBought(string name)
    {
        if (name.Contains("CPx2"))
        {
            if (PlayerPurchasedStuff.IsCPx2Bought())
            {
                return true;
            }
            return false;
        }
        else if (name.Contains("XPx2"))
        {
            if (PlayerPurchasedStuff.IsXPx2Bought())
            {
                return true;
            }
            return false;
        }
        else if (name.Contains("Unlock"))
        {
            if (PlayerPurchasedStuff.IsUnlockSpecialistsBought())
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Shortens round numbers for display by cutting six or three trailing zeros: 5000000 gives
    /// "5M", 250000 gives "250k", and 1500 stays "1500".
    /// </summary>
    private string ConvertIntToMk(int number)
    {
        string numberString = number.ToString();

        if (numberString.EndsWith("000000"))
        {
            numberString = numberString.Substring(0, numberString.Length - 6) + "M";
        }
        else if (numberString.EndsWith("000"))
        {
            numberString = numberString.Substring(0, numberString.Length - 3) + "k";
        }
        return numberString;
    }

    /// <summary>
    /// Resolves the price label for an entry. With an IAPAgent present, it returns that agent's
    /// string for a product key chosen from the name. Without one, Android gets an empty label and
    /// other platforms get a fixed fallback. A name matching no case keeps the initial "0.99" on
    /// every platform.
    /// </summary>
    private string FindAppStorePrice(string inputName)
    {
        string priceText = "0.99";
        // The agent is looked up by object name on each call; if the object or its component is
        // absent, ag stays null and the fallback branches apply.
        GameObject go = GameObject.Find("StoreKitManager");
        IAPAgent ag = null;

        if (go != null) { ag = go.GetComponent<IAPAgent>(); }

        if (inputName.Contains("Unlock"))
        {
            if (ag != null)
            {
                priceText = ag.GetProductPriceInRealCurrency("specialist");
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    priceText = String.Empty;
                }
                else
                {
                    priceText = "0.99";
                }
            }
        }
        else
        {
            // The last character must be a digit or Convert.ToInt32 throws a FormatException. This
            // runs before the "CPx2" and "XPx2" checks, so those names need a trailing digit too.
            int number = Convert.ToInt32(inputName.Substring(inputName.Length - 1, 1));
            // "Command" names have prices for digits 1 to 5; any other digit leaves the initial
            // label.
            if (inputName.Contains("Command"))
            {
                switch (number)
                {
                    case 1:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cp100"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "0.99"; }
                        break;
                    case 2:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cp250"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "1.99"; }
                        break;
                    case 3:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cp500"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "2.99"; }
                        break;
                    case 4:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cp1000"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "4.99"; }
                        break;
                    case 5:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cp5000"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "22.99"; }
                        break;
                }
            }
            else if (inputName.Contains("Dogtags"))
            {
                // "Dogtags" names have prices for digits 1 to 4; any other digit keeps the initial
                // "0.99".
                switch (number)
                {
                    case 1:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("medal7"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "1.99"; }
                        break;
                    case 2:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("medal15"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "3.99"; }
                        break;
                    case 3:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("medal24"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "5.99"; }
                        break;
                    case 4:
                        if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("medal50"); }
                        else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                        else { priceText = "9.99"; }
                        break;
                }
            }

            else if (inputName.Contains("CPx2"))
            {
                if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("cpx2"); }
                else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                else { priceText = "0.99"; }
            }
            else if (inputName.Contains("XPx2"))
            {
                if (ag != null) { priceText = ag.GetProductPriceInRealCurrency("xpx2"); }
                else if (Application.platform == RuntimePlatform.Android) { priceText = String.Empty; }
                else { priceText = "0.99"; }
            }
        }

        return priceText;
    }

    /// <summary>
    /// Returns the quantity shown for an entry. It returns -1 for "Unlock" names, for names that
    /// are neither "Command" nor "Dogtags", and for digits without a case. AddNewItem treats any
    /// value not above zero as no amount.
    /// </summary>
    private int FindAmount(string inputName)
    {
        string name = inputName;
        if (name.Contains("Unlock"))
        {
            return -1;
        }

        // Same trailing-digit rule as the price lookup, so a non-digit last character throws. For
        // example, a "Dogtags" name ending in 3 yields GameSettings.realMoneyMenuDogTags3.
        int number = Convert.ToInt32(name.Substring(name.Length - 1, 1));
        int amount = -1;

        if (inputName.Contains("Command"))
        {
            switch (number)
            {
                case 1:
                    amount = GameSettings.realMoneyMenuCommandPoints1;
                    break;
                case 2:
                    amount = GameSettings.realMoneyMenuCommandPoints2;
                    break;
                case 3:
                    amount = GameSettings.realMoneyMenuCommandPoints3;
                    break;
                case 4:
                    amount = GameSettings.realMoneyMenuCommandPoints4;
                    break;
                case 5:
                    amount = GameSettings.realMoneyMenuCommandPoints5;
                    break;
            }
        }
        else if (inputName.Contains("Dogtags"))
        {
            switch (number)
            {
                case 1:
                    amount = GameSettings.realMoneyMenuDogTags1;
                    break;
                case 2:
                    amount = GameSettings.realMoneyMenuDogTags2;
                    break;
                case 3:
                    amount = GameSettings.realMoneyMenuDogTags3;
                    break;
                case 4:
                    amount = GameSettings.realMoneyMenuDogTags4;
                    break;
                case 5:
                    amount = GameSettings.realMoneyMenuDogTags5;
                    break;
            }
        }

        return amount;
    }

    public void AddNewItem(UIScrollList list, string name, Material mat, int totalCount)
    {
        if (counter % 2 == 0)
        {
            // If the last item lands on an even index, it gets listItem[1] and its row's B slot
            // stays unfilled; for example, totalCount 3 gives index 2 a row of its own.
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

        // Removes the slot's BriefingStoreButton and SpriteTextLocalization before a
        // RealMoneyMenuItemButton is attached; Unity carries out these Destroy calls at the end of
        // the frame.
        Destroy(transformToChange.FindChild("BtnLogic").GetComponent<BriefingStoreButton>());
        Destroy(transformToChange.FindChild("Name").GetComponent<SpriteTextLocalization>());

        transformToChange.FindChild("BtnLogic").gameObject.AddComponent<RealMoneyMenuItemButton>();
        // The id is the entry's index in this pass; RealMoneyMenuItemButton compares it with its
        // static selectedId to decide which entry to highlight.
        transformToChange.FindChild("BtnLogic").GetComponent<RealMoneyMenuItemButton>().id = counter;

        // The material name also identifies the entry later: isBought reads it, and the button's
        // OnClick passes it on when the entry is selected.
        transformToChange.renderer.material = mat;

        int amount = FindAmount(name);
        // "Unlock" entries and unmatched names yield -1, so the label is blanked instead of
        // showing a negative number.
        if (amount > 0)
        {
            transformToChange.FindChild("Name").GetComponent<SpriteText>().Text = ConvertIntToMk(amount);
        }
        else
        {
            transformToChange.FindChild("Name").GetComponent<SpriteText>().Text = string.Empty;
        }

        // Moves the amount label 35.8 units up in local space; each slot is set up only once, so
        // the shift does not accumulate.
        transformToChange.FindChild("Name").localPosition = transformToChange.FindChild("Name").localPosition + new Vector3(0.0f, 35.8f, 0.0f);
        transformToChange.FindChild("NameDG").GetComponent<SpriteText>().Text = FindAppStorePrice(name);
        transformToChange.GetComponent<UIActionBtn>().scriptWithMethodToInvoke = transformToChange.FindChild("BtnLogic").GetComponent<RealMoneyMenuItemButton>();

        // The purchased marker is shown at full scale or shrunk to 0.001 rather than deactivated;
        // the "Purchased" tag is set in both cases.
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

        // An odd index completes and adds the row; an even index adds its row only when it is the
        // last item, so totalCount 4 adds rows after indices 1 and 3.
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
