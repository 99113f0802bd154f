// Stand-in for the A* Pathfinding Project: a computed path and its callback.
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public bool error;
		public Vector3[] vectorPath;
	}

	public delegate void OnPathDelegate(Path p);
}
