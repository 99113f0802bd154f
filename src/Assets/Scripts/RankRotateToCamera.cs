/*
 * Resets the world rotation every frame to -90 degrees about X, overriding any rotation inherited
 * from a parent.
 */
using UnityEngine;

public class RankRotateToCamera : MonoBehaviour
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
        transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
	}
}
