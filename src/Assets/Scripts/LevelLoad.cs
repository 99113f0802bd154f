/*
 * Slides the object along x by the given offset over slideTime seconds, then loads the named
 * scene. Timing uses real time, so the slide still runs while Time.timeScale is 0.
 */
using UnityEngine;

// On the object tagged "LevelLoader": slides it by the offset, then loads the scene
public class LevelLoad : MonoBehaviour
{
	public float slideTime = 0.25f;

	private string levelToLoad;
	private float offset;
	private float slideStartTime;
	private Vector3 startPosition;
	private bool isLoading = false;

	public void Load(string levelName)
	{
		Load(levelName, 0f);
	}

	public void Load(string levelName, float offset)
	{
		levelToLoad = levelName;
		this.offset = offset;
		slideStartTime = Time.realtimeSinceStartup;
		startPosition = transform.position;
		isLoading = true;
	}

	void Update()
	{
		if (!isLoading)
		{
			return;
		}
		// With offset 10 and slideTime 0.25, 0.125 s in gives t = 0.5 and a shift of 5; an offset
		// of 0 just waits slideTime before loading.
		float t = Mathf.Clamp01((Time.realtimeSinceStartup - slideStartTime) / slideTime);
		transform.position = startPosition + new Vector3(offset * t, 0f, 0f);
		if (t >= 1f)
		{
			isLoading = false;
			Application.LoadLevel(levelToLoad);
		}
	}
}
