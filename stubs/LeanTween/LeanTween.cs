// Stand-in for the LeanTween plug-in: LeanTween.value and cancel, and the LTDescr setters the game
// calls. Tweens run for real: after each frame's Update (Engine.Tick) every live tween moves on by
// Time.deltaTime, or Time.unscaledDeltaTime after setIgnoreTimeScale(true), and calls onUpdate with
// the eased value; at the end it calls onComplete and is dropped. A ping-pong tween runs until
// cancelled. A tween whose GameObject is destroyed is dropped without onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal GameObject gameObject;
	internal Action<float> onUpdate;
	internal Action onComplete;
	internal float from;
	internal float to;
	internal float time;
	internal float passed;
	internal bool ignoreTimeScale;
	internal bool pingPong;
	internal bool forward = true;
	internal bool dead;
	internal Func<float, float> ease = t => t;

	public LTDescr setIgnoreTimeScale(bool useUnscaledTime)
	{
		ignoreTimeScale = useUnscaledTime;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	public LTDescr setEaseInOutSine()
	{
		ease = t => -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
		return this;
	}

	public LTDescr setEaseOutBack()
	{
		ease = t =>
		{
			const float c1 = 1.70158f;
			var u = t - 1f;
			return 1f + (c1 + 1f) * u * u * u + c1 * u * u;
		};
		return this;
	}

	public LTDescr setEaseInOutCubic()
	{
		ease = t => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
		return this;
	}

	public LTDescr setEaseInOutQuart()
	{
		ease = t => t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
		return this;
	}

	internal float Value(float ratio)
	{
		return from + (to - from) * ease(ratio);
	}

	// Moves the tween on by dt and gives the value to show; finished is set at the end (never for ping-pong).
	internal float Step(float dt, out bool finished)
	{
		finished = false;
		if (time <= 0f)
		{
			finished = !pingPong;
			return to;
		}
		passed += dt;
		while (passed >= time)
		{
			if (!pingPong)
			{
				finished = true;
				return to;
			}
			passed -= time;
			forward = !forward;
		}
		var ratio = passed / time;
		return Value(forward ? ratio : 1f - ratio);
	}
}

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Engine.Tick += Update;
		Engine.Resetting += () => tweens.Clear();
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		var tween = new LTDescr { gameObject = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		cancel(gameObject, false);
	}

	// callOnComplete: the cancelled tweens call their onComplete, after all of them are dropped.
	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		var cancelled = tweens.FindAll(t => ReferenceEquals(t.gameObject, gameObject));
		foreach (var t in cancelled)
		{
			t.dead = true;
			tweens.Remove(t);
		}
		if (callOnComplete)
			foreach (var t in cancelled)
				t.onComplete?.Invoke();
	}

	private static void Update()
	{
		foreach (var t in tweens.ToArray())
		{
			if (t.dead)
				continue;
			if (t.gameObject == null)
			{
				Drop(t);
				continue;
			}
			var value = t.Step(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime, out var finished);
			if (finished)
				Drop(t);
			Guard(() => t.onUpdate?.Invoke(value));
			if (finished)
				Guard(t.onComplete);
		}
	}

	private static void Guard(Action action)
	{
		try
		{
			action?.Invoke();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	private static void Drop(LTDescr t)
	{
		t.dead = true;
		tweens.Remove(t);
	}
}
