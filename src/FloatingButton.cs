using UnityEngine;

public class FloatingButton : MonoBehaviour {

	private UIWidget thisWidget;
	public int size;
	public enum Location
	{
		Left,Right,Center
	}
	public Location location;
	/// <summary>
	/// Subscribes to the static event; OnDestroy unsubscribes, so a destroyed button is released.
	/// </summary>
	void Awake () {
		GUIScaling.ScreenChanged += GUIScaling_ScreenChanged;
	}

	void OnDestroy () {
		GUIScaling.ScreenChanged -= GUIScaling_ScreenChanged;
	}

	void GUIScaling_ScreenChanged()
	{
		if (thisWidget == null)
		{
			thisWidget = GetComponent<UIWidget>();
		}

		// Applies the square size on every screen change.
		thisWidget.width = size;
		thisWidget.height = size;
	}
	
}
