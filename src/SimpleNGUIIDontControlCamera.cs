using UnityEngine;

public class SimpleNGUIIDontControlCamera : MonoBehaviour, IDontControlCamera {
	[SerializeField]
	UIWidget widget;
	Camera c;
	/// <summary>
	/// Disables this component when no widget is found; Hovering is then false.
	/// </summary>
	private void GetWidget()
	{
		widget = this.GetComponent<UIWidget>();
		c = UICamera.mainCamera;
		if (widget == null)
		{
			this.enabled = false;
		}
	}
	
	public bool Hovering
	{
		get
		{
			// Inactive widgets never count as hovered.
			if (!gameObject.activeInHierarchy) return false;
			if (widget == null)
			{
				GetWidget();
				if (widget == null) return false;
			}
			return GetRect().Contains(Lanneza.InputTracker.pos);
		}
	}

	private Rect GetRect()
	{
		var corners = widget.worldCorners;
		if (c == null)
		{
			c = UICamera.mainCamera;
		}
		
		// The bottom-left and top-right corners are projected, so the rect is in screen pixels
		// whatever the UI root's scale.
		var min = c.WorldToScreenPoint(corners[0]);
		var max = c.WorldToScreenPoint(corners[2]);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
	string IDontControlCamera.name
	{
		get { return name; }
	}
	GameObject IDontControlCamera.gameObject
	{
		get { return gameObject; }
	}
}
