using UnityEngine;

public class SimpleNGUIIDontControlCamera : MonoBehaviour, IDontControlCamera {
	[SerializeField]
	UIWidget widget;
	Camera c;
	/// <summary>
	/// Disables this component when no widget is found; Hovering still reaches GetRect and then
	/// fails on the null widget.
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
			}
			var rect = GetRect();
			bool hovered = rect.Contains(Lanneza.InputTracker.pos);
			return hovered;
		}
	}

	private Rect GetRect()
	{
		var corners = widget.worldCorners;
		if (c == null)
		{
			c = UICamera.mainCamera;
		}
		
		// Only the bottom-left corner is projected; width and height stay in widget units, so the
		// rect matches the screen only at a pixel-size adjustment of 1.
		var min = c.WorldToScreenPoint(corners[0]);
		return new Rect(min.x, min.y, widget.width, widget.height);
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
