/*
 * After StartFade, fades the material from transparent up to about 0.85 alpha, adding 0.01 each
 * frame, which takes roughly 85 frames.
 */
using UnityEngine;

public class InGameCurtainFade : MonoBehaviour
{
	bool fading = false;
	float fadeLevel = 0;
	Color originalColor;
	Color tempColor;

	void Start ()
	{
		// The colour is captured once, so each StartFade restarts from the same base colour.
		originalColor = renderer.material.color;
	}
	
	void OnEnable()
	{

	}
	
	public void StartFade()
	{
		fading = true;
		fadeLevel = 0.0f;
		tempColor = originalColor;
	}

	void Update ()
	{
		if (fading) {

			if (fadeLevel < 0.85f)
			{
				fadeLevel += 0.01f;
				tempColor.a = fadeLevel;
				renderer.material.color = tempColor;
			} else {
				fading = false;
			}
		}
		


	}

}
