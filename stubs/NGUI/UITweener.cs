// Stands in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenScale, TweenColor): an enabled tween
// moves its factor towards 1 (forward) or 0 (reverse) by Time.deltaTime / duration each Update, after its delay,
// applies the value linearly, and at the end disables itself and executes onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	float mWait;

	void OnEnable()
	{
		mWait = delay;
	}

	void Update()
	{
		if (mWait > 0f)
		{
			mWait -= Time.deltaTime;
			return;
		}
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		if (finished) mFactor = mDirection > 0f ? 1f : 0f;
		Sample(mFactor);
		if (!finished) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>Plays towards the end value from where the tween is now.</summary>
	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	/// <summary>Plays back towards the start value from where the tween is now.</summary>
	public void PlayReverse()
	{
		mDirection = -1f;
		enabled = true;
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// <summary>Applies the value at that point of the tween (0 = from, 1 = to).</summary>
	protected abstract void Sample(float factor);

	/// <summary>The tween of type T on go (added if missing), restarted forward from the beginning over duration.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mWait = comp.delay;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A tween begun with no duration ends at once on its end value (without onFinished).</summary>
	protected void EndIfInstant()
	{
		if (duration > 0f) return;
		mFactor = 1f;
		Sample(1f);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	protected override void Sample(float factor)
	{
		Vector3 v = Vector3.Lerp(from, to, factor);
		if (worldSpace) transform.position = v;
		else transform.localPosition = v;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = worldSpace ? go.transform.position : go.transform.localPosition;
		comp.to = pos;
		comp.EndIfInstant();
		return comp;
	}
}

/// <summary>Tweens the alpha of the UIWidget or UIPanel on the object (or else the first one below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null)
				{
					UIRect[] rects = GetComponentsInChildren<UIRect>(true);
					if (rects.Length > 0) mRect = rects[0];
				}
			}
			return mRect;
		}
	}

	protected override void Sample(float factor)
	{
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.rect != null ? comp.rect.alpha : 1f;
		comp.to = alpha;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the color of the UIWidget on the object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) return;
		widget.color = Color.Lerp(from, to, factor);
	}
}
