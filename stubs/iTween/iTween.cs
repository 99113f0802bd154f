// Stand-in for iTween: scale and fade tweens run by a component over the frames, and per-frame rotation steps.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		spring,
		easeOutBounce
	}

	private const float UpdateTimePercentage = 0.05f;

	private bool scaling;
	private Vector3 scaleFrom;
	private Vector3 scaleTo;
	private Renderer[] fadeRenderers;
	private float[] fadeFrom;
	private float fadeTo;
	private float time = 1f;
	private object easeType;
	private float runningTime;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// Scales the target from the given "x" and "y" scale back to its current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		iTween tween = target.AddComponent<iTween>();
		tween.scaling = true;
		tween.scaleTo = target.transform.localScale;
		tween.scaleFrom = tween.scaleTo;
		if (args.Contains("x"))
		{
			tween.scaleFrom.x = Convert.ToSingle(args["x"]);
		}
		if (args.Contains("y"))
		{
			tween.scaleFrom.y = Convert.ToSingle(args["y"]);
		}
		tween.Configure(args);
	}

	// Fades the alpha of the target's renderers (its children's too) to alpha over time.
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.fadeRenderers = target.GetComponentsInChildren<Renderer>();
		tween.fadeTo = alpha;
		tween.Configure(Hash("time", time));
	}

	// One step of the target's rotation toward the given euler angles, smoothed over a share of time.
	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		Vector3 current = target.transform.eulerAngles;
		float smoothTime = time * UpdateTimePercentage;
		target.transform.eulerAngles = new Vector3(SmoothDampAngle(current.x, rotation.x, smoothTime), SmoothDampAngle(current.y, rotation.y, smoothTime), SmoothDampAngle(current.z, rotation.z, smoothTime));
	}

	private static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			clean[entry.Key.ToString().ToLower()] = entry.Value;
		}
		return clean;
	}

	private void Configure(Hashtable args)
	{
		if (args.Contains("time"))
		{
			time = Convert.ToSingle(args["time"]);
		}
		if (args.Contains("easetype"))
		{
			easeType = args["easetype"];
		}
		if (scaling)
		{
			transform.localScale = scaleFrom;
		}
		if (fadeRenderers != null)
		{
			fadeFrom = new float[fadeRenderers.Length];
			for (int i = 0; i < fadeRenderers.Length; i++)
			{
				fadeFrom[i] = fadeRenderers[i].material.color.a;
			}
		}
	}

	void Update()
	{
		runningTime += Time.deltaTime;
		float percentage = time > 0f ? Math.Min(runningTime / time, 1f) : 1f;
		Apply(percentage >= 1f ? 1f : Ease(percentage));
		if (percentage >= 1f)
		{
			Destroy(this);
		}
	}

	private void Apply(float value)
	{
		if (scaling)
		{
			transform.localScale = scaleFrom + (scaleTo - scaleFrom) * value;
		}
		if (fadeRenderers != null)
		{
			for (int i = 0; i < fadeRenderers.Length; i++)
			{
				if (fadeRenderers[i] == null)
				{
					continue;
				}
				Color color = fadeRenderers[i].material.color;
				color.a = fadeFrom[i] + (fadeTo - fadeFrom[i]) * value;
				fadeRenderers[i].material.color = color;
			}
		}
	}

	// The share of the way done at percentage p, by iTween's easing curves (easeOutExpo when none is given).
	private float Ease(float p)
	{
		if (easeType is EaseType.spring)
		{
			return (MathF.Sin(p * MathF.PI * (0.2f + 2.5f * p * p * p)) * MathF.Pow(1f - p, 2.2f) + p) * (1f + (1.2f * (1f - p)));
		}
		if (easeType is EaseType.easeOutBounce)
		{
			if (p < 1f / 2.75f)
			{
				return 7.5625f * p * p;
			}
			if (p < 2f / 2.75f)
			{
				p -= 1.5f / 2.75f;
				return 7.5625f * p * p + 0.75f;
			}
			if (p < 2.5f / 2.75f)
			{
				p -= 2.25f / 2.75f;
				return 7.5625f * p * p + 0.9375f;
			}
			p -= 2.625f / 2.75f;
			return 7.5625f * p * p + 0.984375f;
		}
		return 1f - MathF.Pow(2f, -10f * p);
	}

	// Unity's Mathf.SmoothDampAngle starting from rest, over one frame.
	private static float SmoothDampAngle(float current, float target, float smoothTime)
	{
		float delta = (target - current) % 360f;
		if (delta > 180f)
		{
			delta -= 360f;
		}
		else if (delta < -180f)
		{
			delta += 360f;
		}
		target = current + delta;
		smoothTime = Math.Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float x = omega * Time.deltaTime;
		float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
		float change = current - target;
		float output = target + (change + omega * change * Time.deltaTime) * exp;
		if (target - current > 0f == output > target)
		{
			output = target;
		}
		return output;
	}
}
