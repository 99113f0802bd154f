/*
 * Shows the bar for visibleTime seconds after each ShowHealthBar call and hides it when Update's
 * countdown runs out, while its x scale carries the health fraction. Once DeathHealthBar has run
 * the bar stays hidden, because nothing clears the death flag.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	public Transform bar;
	public float visibleTime = 2f;

	private float visibleCounter;
	private bool isDeath;

	void Update()
	{
		if (visibleCounter > 0f)
		{
			visibleCounter -= Time.deltaTime;
			if (visibleCounter <= 0f)
			{
				ShowBar(false);
			}
		}
	}

	public void UpdateHealthBar(float fraction)
	{
		if (bar != null)
		{
			Vector3 scale = bar.localScale;
			// Out-of-range fractions are clamped: 1.3 shows a full bar and -0.2 an empty one.
			scale.x = Mathf.Clamp01(fraction);
			bar.localScale = scale;
		}
	}

	public void ShowHealthBar()
	{
		if (!isDeath)
		{
			visibleCounter = visibleTime;
			ShowBar(true);
		}
	}

	public void DeathHealthBar()
	{
		isDeath = true;
		visibleCounter = 0f;
		ShowBar(false);
	}

	public bool IsHealthBarActive()
	{
		return visibleCounter > 0f;
	}

	private void ShowBar(bool show)
	{
		if (bar != null)
		{
			bar.gameObject.SetActiveRecursively(show);
		}
	}
}
