// Stand-in for the EZ GUI kit: screen placement of UI objects (EZScreenPlacement).
using UnityEngine;

public class KukScreenPlacement : MonoBehaviour
{
	public Camera renderCamera;

	private bool started;

	void Start()
	{
		if (renderCamera == null)
		{
			renderCamera = Camera.main;
		}
		started = true;
	}

	public bool IsStarted()
	{
		return started;
	}

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	// The placements under this one are placed with its camera.
	public void UpdateDependents()
	{
		foreach (KukScreenPlacement dependent in GetComponentsInChildren<KukScreenPlacement>())
		{
			if (dependent != this)
			{
				dependent.SetCamera(renderCamera);
			}
		}
	}
}
