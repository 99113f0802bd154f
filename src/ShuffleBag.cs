/*
 * Returns the stored values in random order, each stored copy once per round, then starts a new
 * round over all of them. An empty bag gives 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuffleBag
{
	private List<float> items = new List<float>();
	private int cursor = -1;

	public void Add(float item, int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			items.Add(item);
		}
		// Adding items starts a new round over the whole bag.
		cursor = items.Count - 1;
	}

	public float Next()
	{
		if (items.Count == 0)
		{
			return 0f;
		}
		if (cursor < 0)
		{
			cursor = items.Count - 1;
		}
		// The picked item is swapped behind the cursor, so it is not picked again this round.
		int index = Random.Range(0, cursor + 1);
		float item = items[index];
		items[index] = items[cursor];
		items[cursor] = item;
		cursor--;
		return item;
	}
}
