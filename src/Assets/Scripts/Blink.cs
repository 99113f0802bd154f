/*
 * Flashes every child renderer's material in the blink color when hit. FixedUpdate counts
 * blinkTime down and then restores the colors saved at Start. HitBlink relies on Start having
 * filled both arrays.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
	protected Transform myTransform;

	public float blinkTime = 0.1f;

	private float blinkCounter;
	private Material[] blinkMaterials;
	private Color[] originalColors;

	void Awake()
	{
		myTransform = transform;
	}

	protected virtual void Start()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		blinkMaterials = new Material[renderers.Length];
		originalColors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
		{
			blinkMaterials[i] = renderers[i].material;
			originalColors[i] = blinkMaterials[i].color;
		}
	}

	protected virtual void FixedUpdate()
	{
		if (blinkCounter > 0f)
		{
			blinkCounter -= Time.deltaTime;
			if (blinkCounter <= 0f)
			{
				for (int i = 0; i < blinkMaterials.Length; i++)
				{
					blinkMaterials[i].color = originalColors[i];
				}
			}
		}
	}

	public void HitBlink()
	{
		// A hit during a blink restarts the full blinkTime. The colors saved at Start stay
		// untouched, so the restore still brings back the real originals.
		blinkCounter = blinkTime;
		for (int i = 0; i < blinkMaterials.Length; i++)
		{
			blinkMaterials[i].color = GameSettings.blinkColor;
		}
	}
}
