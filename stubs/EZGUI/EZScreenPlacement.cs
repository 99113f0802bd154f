// Stand-in for the EZ GUI kit: screen placement of UI objects.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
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
		foreach (EZScreenPlacement dependent in GetComponentsInChildren<EZScreenPlacement>())
		{
			if (dependent != this)
			{
				dependent.SetCamera(renderCamera);
			}
		}
	}
}
