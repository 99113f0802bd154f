using UnityEngine;
using System.Collections.Generic;

public static class NamePool
{
	private static string[] names;
	private static List<string> pool = new List<string>();

	public static void init()
	{
		names = TextManager.GetText("SOLDIER_NAMES").Split(' ');
		pool.Clear();
	}

	// Names come in random order and repeat only after all of them have been given
	public static string getName()
	{
		if (pool.Count == 0)
		{
			pool.AddRange(names);
		}
		int index = Random.Range(0, pool.Count);
		string name = pool[index];
		pool.RemoveAt(index);
		return name;
	}
}
