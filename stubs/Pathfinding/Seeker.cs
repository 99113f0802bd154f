// Stand-in for the A* Pathfinding Project: the seeker that asks for paths (straight lines here).
using System.Collections;
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	// The path is handed to the callback on the next frame, as the real seeker's threaded search does.
	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		Path p = new Path();
		p.vectorPath = new Vector3[] { start, end };
		p.error = false;
		StartCoroutine(Deliver(p, callback));
		return p;
	}

	private IEnumerator Deliver(Path p, OnPathDelegate callback)
	{
		yield return null;
		if (callback != null)
		{
			callback(p);
		}
	}
}
