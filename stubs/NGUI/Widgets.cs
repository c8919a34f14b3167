// Stand-in for NGUI (asset-store UI library): widgets (UIWidget, UISprite, UILabel, UITexture), UIPanel, UIRoot, UIInput, UISlider, UIToggle, UITable.
// Own code written from the project's callers. Nothing is drawn; sizes, colours, pivots and corners are real.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rectangle of width x height units placed on its transform by its pivot.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;

	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public Pivot pivot { set { mPivot = value; } }

	public float alpha
	{
		get { return mColor.a; }
	}

	/// <summary>
	/// Where the transform sits inside the rectangle: (0,0) bottom-left .. (1,1) top-right.
	/// </summary>
	Vector2 PivotOffset ()
	{
		float x = 0.5f, y = 0.5f;
		switch (mPivot)
		{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: x = 0f; break;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x = 1f; break;
		}
		switch (mPivot)
		{
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: y = 1f; break;
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y = 0f; break;
		}
		return new Vector2(x, y);
	}

	/// <summary>
	/// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = PivotOffset();
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] {
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	/// <summary>
	/// localCorners through the transform, in world space.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++)
				c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}
}

public class UISprite : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>
/// Holds its clip size only.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float width;
	public float height;
}

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Pixels to UI units; 1 unless the host sets it.
	/// </summary>
	public float pixelSizeAdjustment = 1f;

	/// <summary>
	/// Keeps the root scaled so that one UI unit is one pixel (times pixelSizeAdjustment) under
	/// an orthographic UI camera of size 1, whatever the screen height.
	/// </summary>
	void Update ()
	{
		transform.localScale = Vector3.one * (2f / (Screen.height * pixelSizeAdjustment));
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public Color selectionColor = new Color(1f, 0.875f, 0.55f, 0.5f);
}

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// Run when the value changes.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	/// <summary>
	/// 0..1, clamped.
	/// </summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// Run when the value changes.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// Lays its child widgets out in one column.
/// </summary>
public class UITable : MonoBehaviour
{
	int mHeight;

	/// <summary>
	/// Height of the column at the last Reposition.
	/// </summary>
	public int height { get { return mHeight; } }

	/// <summary>
	/// Active direct children with a UIWidget, in child order, top down from y = 0: each child's
	/// top edge sits on the previous one's bottom edge and its left edge on x = 0.
	/// </summary>
	public void Reposition ()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			UIWidget w = child.GetComponent<UIWidget>();
			if (w == null) continue;
			Vector3[] c = w.localCorners;
			Vector3 p = child.localPosition;
			child.localPosition = new Vector3(-c[0].x, y - c[1].y, p.z);
			y -= w.height;
		}
		mHeight = Mathf.RoundToInt(-y);
	}
}
