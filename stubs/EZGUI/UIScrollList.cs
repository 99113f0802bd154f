// Stand-in for the EZ GUI kit: scroll lists.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;

	private List<UIListItemContainer> items = new List<UIListItemContainer>();

	public int Count
	{
		get { return items.Count; }
	}

	public UIListItemContainer GetItem(int index)
	{
		return items[index];
	}

	public void AddItem(UIListItemContainer item)
	{
		// This stub only reparents the item, while EZ GUI's list also positions it in the list.
		item.transform.parent = transform;
		items.Add(item);
	}

	public void ClearList(bool destroy)
	{
		foreach (UIListItemContainer item in items)
		{
			if (item == null)
			{
				continue;
			}
			if (destroy)
			{
				Destroy(item.gameObject);
			}
			else
			{
				item.transform.parent = null;
			}
		}
		items.Clear();
	}
}
