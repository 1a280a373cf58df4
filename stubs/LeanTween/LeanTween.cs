// Stands in for LeanTween: tweens of a GameObject's position, local position, rotation and scale, and of a
// value handed to a callback, all linear, advanced each frame by Time.deltaTime from a hidden updater object
// ("~LeanTween", kept across scene loads, made again when missing), after its delay if it has one. A tween of a
// destroyed object is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	static readonly List<LTDescr> mTweens = new List<LTDescr>();
	static GameObject mUpdater;

	static LeanTween()
	{
		EngineHost.OnReset += () =>
		{
			mTweens.Clear();
			mUpdater = null;
		};
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, t.position, to, v => t.position = v);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, t.localPosition, to, v => t.localPosition = v);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, t.localScale, to, v => t.localScale = v);
	}

	/// <summary>Turns the object to the euler angles to, each angle the short way round.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.eulerAngles;
		to = new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
		return Add(gameObject, time, from, to, v => t.rotation = Quaternion.Euler(v));
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), v => callOnUpdate(v.x));
	}

	/// <summary>Stops the object's tweens where they are (no onComplete).</summary>
	public static void cancel(GameObject gameObject)
	{
		mTweens.RemoveAll(d => ReferenceEquals(d.target, gameObject));
	}

	public static bool isTweening(GameObject gameObject)
	{
		return mTweens.Exists(d => ReferenceEquals(d.target, gameObject));
	}

	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	static LTDescr Add(GameObject target, float time, Vector3 from, Vector3 to, Action<Vector3> apply)
	{
		if (mUpdater == null)
		{
			mUpdater = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(mUpdater);
			mUpdater.AddComponent<Updater>();
		}
		LTDescr d = new LTDescr(target, time, from, to, apply);
		mTweens.Add(d);
		return d;
	}

	/// <summary>Advances every tween by one frame; a finished one is removed, then its onComplete runs.</summary>
	static void Step(float dt)
	{
		foreach (LTDescr d in mTweens.ToArray())
		{
			if (!mTweens.Contains(d)) continue;
			if (d.target == null)
			{
				mTweens.Remove(d);
				continue;
			}
			d.passed += dt;
			if (d.passed < 0f) continue;
			float f = d.time > 0f ? Math.Min(d.passed / d.time, 1f) : 1f;
			d.apply(Vector3.Lerp(d.from, d.to, f));
			if (f < 1f) continue;
			mTweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}

	sealed class Updater : MonoBehaviour
	{
		void Update()
		{
			Step(Time.deltaTime);
		}
	}
}

/// <summary>One running tween.</summary>
public class LTDescr
{
	/// <summary>Called once when the tween reaches its end (not when cancelled).</summary>
	public Action onComplete;

	internal readonly GameObject target;
	internal readonly float time;
	internal readonly Vector3 from, to;
	internal readonly Action<Vector3> apply;
	internal float passed;

	/// <summary>The tween starts (first applies) after delay seconds.</summary>
	public LTDescr setDelay(float delay)
	{
		passed = -delay;
		return this;
	}

	internal LTDescr(GameObject target, float time, Vector3 from, Vector3 to, Action<Vector3> apply)
	{
		this.target = target;
		this.time = time;
		this.from = from;
		this.to = to;
		this.apply = apply;
	}
}
