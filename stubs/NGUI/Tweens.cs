// Stand-in for NGUI (asset-store UI library): tweens (UITweener, TweenScale, TweenPosition, TweenWidth, TweenHeight, TweenColor).
// Own code written from the project's callers. Linear, play-once tweens driven by the frame loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens. A tween runs only while a play started by PlayForward is going on: it is
/// enabled then and disables itself when it reaches its end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Seconds from start to end.
	/// </summary>
	public float duration = 1f;

	/// <summary>
	/// Run once each time a play reaches its end.
	/// </summary>
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mPlaying;

	/// <summary>
	/// Back to the start: applies from. A play that is going on goes on from there.
	/// </summary>
	public void ResetToBeginning ()
	{
		mFactor = 0f;
		Apply(0f);
	}

	/// <summary>
	/// Plays from where the tween stands (from the start again if it stands at its end) to its end,
	/// over duration, through Update.
	/// </summary>
	public void PlayForward ()
	{
		if (mFactor >= 1f) mFactor = 0f;
		mPlaying = true;
		enabled = true;
	}

	void Update ()
	{
		if (!mPlaying) return;
		mFactor = duration > 0f ? mFactor + Time.deltaTime / duration : 1f;
		// Float steps can land a hair short of the end.
		if (mFactor >= 1f - 1e-5f) mFactor = 1f;
		Apply(mFactor);
		if (mFactor < 1f) return;
		mPlaying = false;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>
	/// Sets the target to the value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void Apply (float factor);
}

/// <summary>
/// Tweens localScale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply (float factor)
	{
		transform.localScale = factor >= 1f ? to : Vector3.Lerp(from, to, factor);
	}
}

/// <summary>
/// Tweens localPosition.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply (float factor)
	{
		transform.localPosition = factor >= 1f ? to : Vector3.Lerp(from, to, factor);
	}
}

/// <summary>
/// Tweens the width of the UIWidget on the same object.
/// </summary>
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void Apply (float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}

/// <summary>
/// Tweens the height of the UIWidget on the same object.
/// </summary>
public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void Apply (float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}

/// <summary>
/// Tweens the colour of the UIWidget on the same object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply (float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		if (factor >= 1f)
			w.color = to;
		else
			w.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor),
				Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
	}
}
