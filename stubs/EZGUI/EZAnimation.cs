// Stand-in for the EZ GUI kit: timed animations and their easing.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE
	{
		To
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);

	protected float duration;
	protected float delay;
	protected float elapsed;
	protected Interpolator interpolator;
	private bool running = true;

	// Robert Penner's elastic-out easing, as EZ GUI has it.
	public static float elasticOut(float t, float b, float c, float d)
	{
		if (t == 0f)
		{
			return b;
		}
		if ((t /= d) == 1f)
		{
			return b + c;
		}
		float p = d * 0.3f;
		float s = p / 4f;
		return (float)(c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b);
	}

	public void Stop()
	{
		running = false;
	}

	// Advances the animation by dt; false once it is over.
	internal bool Step(float dt)
	{
		if (!running)
		{
			return false;
		}
		elapsed += dt;
		if (elapsed < delay)
		{
			return true;
		}
		float t = elapsed - delay;
		if (t >= duration)
		{
			Finish();
			running = false;
			return false;
		}
		Apply(t);
		return true;
	}

	protected abstract void Apply(float t);

	protected abstract void Finish();
}

public class AnimateScale : EZAnimation
{
	private Transform subject;
	private Vector3 start;
	private Vector3 delta;
	private Vector3 dest;

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay)
	{
		AnimateScale anim = new AnimateScale();
		anim.subject = sub.transform;
		anim.start = sub.transform.localScale;
		anim.dest = dest;
		anim.delta = dest - anim.start;
		anim.interpolator = interp;
		anim.duration = dur;
		anim.delay = delay;
		EZAnimationPlayer player = sub.GetComponent<EZAnimationPlayer>();
		if (player == null)
		{
			player = sub.AddComponent<EZAnimationPlayer>();
		}
		player.Add(anim);
		return anim;
	}

	protected override void Apply(float t)
	{
		subject.localScale = new Vector3(interpolator(t, start.x, delta.x, duration), interpolator(t, start.y, delta.y, duration), interpolator(t, start.z, delta.z, duration));
	}

	protected override void Finish()
	{
		subject.localScale = dest;
	}
}

// Runs the animations of its GameObject over the frames.
internal class EZAnimationPlayer : MonoBehaviour
{
	private List<EZAnimation> animations = new List<EZAnimation>();

	public void Add(EZAnimation anim)
	{
		animations.Add(anim);
	}

	void Update()
	{
		foreach (EZAnimation anim in animations.ToArray())
		{
			if (!anim.Step(Time.deltaTime))
			{
				animations.Remove(anim);
			}
		}
	}
}
