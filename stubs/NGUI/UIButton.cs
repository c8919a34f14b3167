// Stand-in for NGUI (asset-store UI library): UIButton, EventDelegate and UICamera's static click state.
// Own code written from the project's callers. There is no input camera: the host sets UICamera's fields and sends OnClick.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A callback run by buttons and tweens.
/// </summary>
public class EventDelegate
{
	public delegate void Callback ();

	Callback mCallback;

	public EventDelegate (Callback call)
	{
		mCallback = call;
	}

	public void Execute ()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>
	/// Runs each delegate of the list in order (over a copy, so a callback may change the list).
	/// </summary>
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d != null) d.Execute();
		}
	}
}

/// <summary>
/// Runs onClick when it gets the OnClick message, while enabled.
/// </summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField] bool mIsEnabled = true;
	bool mDefaultSet;
	Color mDefaultColor;

	/// <summary>
	/// The object whose widget shows the button's state: the button's own object.
	/// </summary>
	public GameObject tweenTarget
	{
		get { return gameObject; }
	}

	/// <summary>
	/// The target widget's colour when first asked, unless set.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mDefaultSet)
			{
				UIWidget w = tweenTarget.GetComponent<UIWidget>();
				mDefaultColor = w != null ? w.color : Color.white;
				mDefaultSet = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mDefaultSet = true;
		}
	}

	/// <summary>
	/// A change recolours the target widget with defaultColor or disabledColor. A disabled button
	/// ignores clicks.
	/// </summary>
	public bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			if (mIsEnabled == value) return;
			Color c = defaultColor; // remembered before the first change
			if (!value) c = disabledColor;
			mIsEnabled = value;
			UIWidget w = tweenTarget.GetComponent<UIWidget>();
			if (w != null) w.color = c;
		}
	}

	void OnClick ()
	{
		if (enabled && mIsEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// NGUI's input camera, reduced to the state it publishes while it delivers an event. The host sets it.
/// </summary>
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		/// <summary>
		/// Screen position in pixels.
		/// </summary>
		public Vector2 pos;
	}

	/// <summary>
	/// The camera that saw the current event.
	/// </summary>
	public static Camera currentCamera;

	/// <summary>
	/// The first UI camera.
	/// </summary>
	public static Camera mainCamera;

	/// <summary>
	/// The touch or mouse of the current event.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
