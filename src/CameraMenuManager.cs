/*
 * Opens and closes a camera-mode menu through three NGUI tweens: a scale tween on the toggle
 * button and position and scale tweens on the menu. Each call sets from and to, copies to into
 * from when animation is off, resets the tweens and plays them only when animating, so an instant
 * call just leaves every value at its target. Start caches the tweens, which Open and Close need,
 * and leaves the menu closed. The class also greys out the button for the current camera mode and
 * resizes the menu background to its table.
 */
using UnityEngine;

public class CameraMenuManager : MonoBehaviour
{
	public GameObject Menu;
	public GameObject Button;

	TweenPosition menuPosTween;
	TweenScale menuScaleTween;
	TweenScale buttonScaleTween;

	public UIButton OrbitBtn;
	public UIButton TopBtn;
	public UIButton LoopBtn;
	public GameObject LayerButton;

	public static CameraMenuManager Instance;

	void Awake ()
	{
		Instance = this;
	}

	public void OpenMenu (bool animation = true)
	{
		buttonScaleTween.from = Vector3.one;
		buttonScaleTween.to = Vector3.zero;
		if (!animation) buttonScaleTween.from = buttonScaleTween.to;
		buttonScaleTween.ResetToBeginning ();
		
		// The menu grows out of the button's position toward the local origin while the button
		// shrinks to nothing.
		menuPosTween.from = Button.transform.localPosition;
		menuPosTween.to = menuOpenPosition;
		if (!animation) menuPosTween.from = menuPosTween.to;
		menuPosTween.ResetToBeginning ();
		
		menuScaleTween.from = Vector3.zero;
		menuScaleTween.to = Vector3.one;
		if (!animation) menuScaleTween.from = menuScaleTween.to;
		menuScaleTween.ResetToBeginning ();
		
		if (animation) {
			buttonScaleTween.PlayForward ();
			menuPosTween.PlayForward ();
			menuScaleTween.PlayForward ();
		}
	}

	public void CloseMenu (bool animation = true)
	{
		buttonScaleTween.from = Vector3.zero;
		buttonScaleTween.to = Vector3.one;

		// Starts from the menu's current position, so a close started partway through opening
		// continues from there.
		menuPosTween.from = Menu.transform.localPosition;
		menuPosTween.to = Button.transform.localPosition;

		menuScaleTween.from = Vector3.one;
		menuScaleTween.to = Vector3.zero;
		
		if (!animation) {
			menuScaleTween.from = menuScaleTween.to;
			menuPosTween.from = menuPosTween.to;
			buttonScaleTween.from = buttonScaleTween.to;
		}
		
		menuScaleTween.ResetToBeginning ();
		buttonScaleTween.ResetToBeginning ();
		menuPosTween.ResetToBeginning ();
		
		if (animation) {
			buttonScaleTween.PlayForward ();
			menuPosTween.PlayForward ();
			menuScaleTween.PlayForward ();
		}
	}
	
	public void Disable ()
	{
		CloseMenu (false);
		Menu.SetActive (false);
		Button.SetActive (false);
	}
	
	public void Enable ()
	{
		Menu.SetActive (true);
		Button.SetActive (true);
		// Activating first and then snapping closed means the menu always reappears collapsed with
		// the button visible.
		CloseMenu (false);
	}
	
	void Start ()
	{	
		menuPosTween = Menu.GetComponent<TweenPosition> ();
		menuScaleTween = Menu.GetComponent<TweenScale> ();
		buttonScaleTween = Button.GetComponent<TweenScale> ();

		UpdateMenuButtons ();

		CloseMenu (false);
		Enable();	
	}

	Vector2 menuOpenPosition { get { return Vector2.zero; } }

	[SerializeField]
	public void UpdateMenuButtons ()
	{
		OrbitBtn.isEnabled = SimpleCamera.Instance.func != SimpleCamera.Func.Orbit;
		TopBtn.isEnabled = SimpleCamera.Instance.func != SimpleCamera.Func.Top;
		LoopBtn.isEnabled = SimpleCamera.Instance.func != SimpleCamera.Func.Walk;
	}
	
	public UITable Table;
	public UIWidget Background;
	float height;

	Vector3 old;
	/// <summary>
	/// Sets the menu to full scale so the table lays out at real size, keeping the previous scale
	/// in old; UpdateSize, handed to Lanneza.General.NextFrame, reads the height and restores it.
	/// </summary>
	public void RegenTable ()
	{
		old = Menu.transform.localScale;
		Menu.transform.localScale = Vector3.one;
		Table.Reposition ();
		Lanneza.General.NextFrame(this, UpdateSize);

	}
	
	void UpdateSize ()
	{
		// Background is 50 units taller than the table, e.g. a table 300 high gives 350; the int
		// cast drops any fraction.
		height = Table.height + 50f;
		Background.height = (int)height;
		Menu.transform.localScale = old;
	}
}
