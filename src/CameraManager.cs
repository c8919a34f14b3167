/*
 * Switches a SimpleCamera between three preset views (orbit, top and walk), each taken from a
 * serialized Transform, and tracks whether the pointer is over UI. Each Set method records the
 * current mode, switches mode, resets the look-at point, then moves and zooms either animated or
 * instantly, refreshes the camera menu's buttons and raises CameraChanged with the old and new
 * modes. Awake publishes the static Instance and gathers the IDontControlCamera elements from
 * uiRoot once; Update recomputes the static mouseInGUI flag from them every frame.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	[SerializeField]
	private Transform Orbit;
	[SerializeField]
	private Transform Top;
	[SerializeField]
	private Transform Loop;
	[SerializeField]
	private SimpleCamera Cam;
	public static CameraManager Instance;
	[SerializeField]
	private Transform LookatBasePosition;
	public float AnimationTime = 0.5f;
	public float baseZoom = 35f;
	public static bool mouseInGUI;


	public delegate void CameraChangedHandler(SimpleCamera.Func from, SimpleCamera.Func to);
	public event CameraChangedHandler CameraChanged;
	public Transform uiRoot;

	System.Collections.Generic.List<IDontControlCamera> UIElements = new System.Collections.Generic.List<IDontControlCamera>();

	public void SetOrbit (bool animated = true)
	{
		// Captured before SetFunc so the event reports the mode being left, not the one entered.
		var old = Cam.func;

		Cam.SetFunc (SimpleCamera.Func.Orbit, false);
		var p = GetPosition (Orbit);
		if (animated) {
			Cam.AnimateTo (p, Orbit.eulerAngles, AnimationTime);
			Cam.ZoomTo (baseZoom, AnimationTime);
		} else {
			Cam.SetPosition (p, Orbit.eulerAngles);
			Cam.SetZoom (baseZoom);
		}
		// Must follow SetFunc, because the menu disables whichever button matches
		// SimpleCamera.Instance.func.
		CameraMenuManager.Instance.UpdateMenuButtons ();

		if (CameraChanged != null) {
			CameraChanged (old, Cam.func);
		}
	}

	/// <summary>
	/// Returns the preset's world position unchanged; as a side effect it moves Cam.Lookat to
	/// LookatBasePosition, so every preset aims at the same point.
	/// </summary>
	Vector3 GetPosition (Transform TargetCamPosition, bool loop = false)
	{
		Cam.Lookat.position = LookatBasePosition.position;

		return TargetCamPosition.position;
	}

	public void SetLoop (bool animated = true)
	{
		var old = Cam.func;
		// The Loop preset runs in Walk mode, which is also the mode UpdateMenuButtons checks for
		// the loop button.
		Cam.SetFunc (SimpleCamera.Func.Walk, false);
		var p = GetPosition (Loop, true);
		if (animated) {
			Cam.AnimateTo (p, Loop.eulerAngles, AnimationTime);
			Cam.ZoomTo (baseZoom, AnimationTime);
		} else {
			Cam.SetPosition (p, Loop.eulerAngles);
			Cam.SetZoom (baseZoom);
		}
		CameraMenuManager.Instance.UpdateMenuButtons ();
		if (CameraChanged != null) {
			CameraChanged (old, Cam.func);
		}
	}

	public void SetTop (bool animated = true)
	{
		var old = Cam.func;

		Cam.SetFunc (SimpleCamera.Func.Top, false);
		var p = GetPosition (Top);
		if (animated) {
			Cam.AnimateTo (p, Top.eulerAngles, AnimationTime);
			Cam.ZoomTo (baseZoom, AnimationTime);
		} else {
			Cam.SetPosition (p, Top.eulerAngles);
			Cam.SetZoom (baseZoom);
		}
		CameraMenuManager.Instance.UpdateMenuButtons ();

		if (CameraChanged != null) {
			CameraChanged (old, Cam.func);
		}
	}
	
	void Awake ()
	{
		Instance = this;

		UIElements = Lanneza.General.GetAllClassesInChilds<IDontControlCamera>(uiRoot);
	}

	void Update() {
		// Reset each frame and stopped at the first hovering element; with an empty list it stays
		// false.
		mouseInGUI = false;
		for (int i = 0; !mouseInGUI && i < UIElements.Count; i++) {
			mouseInGUI = mouseInGUI || UIElements[i].Hovering;
		}
	}
}
