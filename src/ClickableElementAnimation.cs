/*
 * Plays a scale-tween click animation at the point where a button was pressed. Setup must run
 * first: it finds the tween and sprite here, optionally a clipping UIPanel up the hierarchy, then
 * the UIButton, subscribes OnClick, and returns false when a required parent is missing. Each
 * click sizes the sprite from the distance to the opposite corner of the panel or button.
 */
using UnityEngine;

public class ClickableElementAnimation : MonoBehaviour
{
	[SerializeField] private TweenScale ClickAnimation;
	[SerializeField] private UISprite ClickAnimationSprite;
	[SerializeField] private UIPanel AnimationClipPanel;
	[SerializeField] private UIButton Button;

	public bool Setup (bool searchForPanel = true)
	{
		ClickAnimation = GetComponent<TweenScale> ();
		ClickAnimationSprite = GetComponent<UISprite> ();
		if (searchForPanel) {
			AnimationClipPanel = GetComponentInParents<UIPanel> (transform);
		}
		if (AnimationClipPanel == null && searchForPanel) {
			return false;
		}
		
		Button = GetComponentInParents<UIButton> (transform);
		if (Button == null) {
			return false;
		}
		
		Button.onClick.Add (new EventDelegate (OnClick));
		
		return true;
	}

	/// <summary>
	/// Checks t itself, then each parent in turn; logs an error and returns null after passing the
	/// root.
	/// </summary>
	public static T GetComponentInParents<T> (Transform t) where T : Component
	{
		if (t == null) {
			Debug.LogError ("No more parents. GetComponentInParents<" + typeof(T) + "> will return null");
			return null;
		}
		
		T comp = t.GetComponent<T> ();
		
		if (comp == null) {
			return GetComponentInParents<T> (t.parent);
		}
		
		return comp;
	}

	public void OnClick ()
	{
		ShowTabClickAnimation ();
	}


	
	private void ShowTabClickAnimation ()
	{
		// Touch position is normalised by screen size and clamped to 0..1, then turned into a
		// world point through the current UI camera.
		Vector3 point = UICamera.currentCamera.ViewportToWorldPoint 
				(new Vector3 (Mathf.Clamp01 (UICamera.currentTouch.pos.x / Screen.width), 
					Mathf.Clamp01 (UICamera.currentTouch.pos.y / Screen.height), 0f));
		Vector3 localPoint = transform.parent.InverseTransformPoint (point);

		float PanelWidth, PanelHeight;
		float mouseX, mouseY;
		mouseX = localPoint.x;
		mouseY = localPoint.y;

		if (AnimationClipPanel) {
			PanelWidth = AnimationClipPanel.width;
			PanelHeight = AnimationClipPanel.height;
		} else {
			UIWidget w = Button.GetComponent<UIWidget> ();
			PanelWidth = w.width;
			PanelHeight = w.height;
		}
		float closestWidthX = PanelWidth / 2f;
		float closestHeightY = PanelHeight / 2f;
		// Picks the corner opposite the click: at (10, -5) in a 200x100 panel the corner is (-100,
		// 50), distance about 123, so with a panel the sprite is about 307 wide and high.
		if (mouseX > 0) {
			closestWidthX *= -1;
		}
		if (mouseY > 0) {
			closestHeightY *= -1;
		}
		float closestDistance = Vector2.Distance (new Vector2 (mouseX, mouseY), new Vector2 (closestWidthX, closestHeightY));
		float value = closestDistance;
		if (AnimationClipPanel) {
			value *= 2.5f;
		} else {
			value *= 1.5f;
		}
		ClickAnimationSprite.width = Mathf.RoundToInt (value);
		ClickAnimationSprite.height = Mathf.RoundToInt (value);
		ClickAnimation.transform.position = point;
		ClickAnimation.PlayForward ();
	}
}
