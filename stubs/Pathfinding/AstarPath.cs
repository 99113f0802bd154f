// Stand-in for the A* Pathfinding Project: the scene's path finder, which records graph updates.
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	private List<Bounds> graphUpdates = new List<Bounds>();

	public List<Bounds> GraphUpdates
	{
		get { return graphUpdates; }
	}

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this)
		{
			active = null;
		}
	}

	public void UpdateGraphs(Bounds bounds)
	{
		graphUpdates.Add(bounds);
	}
}
