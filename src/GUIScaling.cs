/*
 * Lays out an NGUI screen frame for the current screen size: margin strips around the edges, a
 * shadow panel, floating buttons and the main camera's viewport. The tracker's static
 * ScreenChanged event and the preset loaders all lead into ScreenCh. That coroutine waits until
 * GetBackgroundElements has collected the background sprites and converts the size to UI units. It
 * then runs ScaleBackground, SetFloatingButtons and SetCamera in that order before raising its own
 * static ScreenChanged. SetCamera reads the Shadow sprite's corners, so it has to follow
 * ScaleBackground, and CurrentScalingPreset supplies the margins for all three steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GUIScaling : MonoBehaviour
{
	[System.Serializable]
	public class ScalingPreset
	{
		public enum Type
		{
			Desktop,
			Tablet,
			Phone
		}
		public Type ScalingType;
		public int SideMarge = 100;
		public int TopMarge = 100;
		public int BottomMarge = 50;
		public int ShadowSize = 5;
		/// <summary>
		/// Used by SetFloatingButtons only when BottomMarge is zero, and then added to half the
		/// button size.
		/// </summary>
		public int FloatingButtonBottomMarge = 10;
	}
	/// <summary>
	/// Read by every layout step; the Load preset menu commands replace it with an entry from
	/// PresetList.
	/// </summary>
	[SerializeField]
	public ScalingPreset CurrentScalingPreset;

	/// <summary>
	/// Searched by type, so when several presets share a type only the first is ever picked.
	/// </summary>
	[SerializeField]
	private List<ScalingPreset> PresetList;

	[SerializeField]
	private List<FloatingButton> FloatingButtons;
	Lanneza.ScreenTracker screenTracker;

	/// <summary>
	/// Found once under the object named 'UI Root' and kept; its children are the background
	/// strips.
	/// </summary>
	private Transform BackgroundParent;
	private List<UISprite> backgroundSprites = new List<UISprite>();
	public static GUIScaling Instance;//for floating elements

	/// <summary>
	/// Gate for ScreenCh, set only after the sprites are collected; if Background is missing it
	/// stays false and queued ScreenCh coroutines keep waiting.
	/// </summary>
	bool backgroundInitDone = false;

	[SerializeField] UIRoot uiRoot;
	[SerializeField] Camera uicamera;

	/// <summary>
	/// Without a Desktop preset this logs and keeps the current one, otherwise it reapplies the
	/// layout at the current screen size; the Tablet and Phone loaders below work the same way.
	/// </summary>
	[ContextMenu("Load Desktop preset")]
	public void LoadDesktopPreset()
	{
		Debug.Log("Load desktop preset");
		var scalingPreset = PresetList.Where(x => x.ScalingType == ScalingPreset.Type.Desktop).FirstOrDefault();
		if (scalingPreset == null)
		{
			Debug.LogError("No desktop preset found!");
			return;
		}
		CurrentScalingPreset = scalingPreset;
		this.ScreenTracker_ScreenChanged(Screen.width, Screen.height);
	}

	[ContextMenu("Load Tablet preset")]
	public void LoadTabletPreset()
	{
		Debug.LogWarning("Load Tablet preset");
		var scalingPreset = PresetList.Where(x => x.ScalingType == ScalingPreset.Type.Tablet).FirstOrDefault();
		if (scalingPreset == null)
		{
			Debug.LogError("No tablet preset found!");
			return;
		}
		CurrentScalingPreset = scalingPreset;
		this.ScreenTracker_ScreenChanged(Screen.width, Screen.height);
	}

	[ContextMenu("Load Phone preset")]
	public void LoadPhonePreset()
	{
		Debug.Log("Load phone preset");
		var scalingPreset = PresetList.Where(x => x.ScalingType == ScalingPreset.Type.Phone).FirstOrDefault();
		if (scalingPreset == null)
		{
			Debug.LogError("No phone preset found!");
			return;
		}
		CurrentScalingPreset = scalingPreset;
		this.ScreenTracker_ScreenChanged(Screen.width, Screen.height);
			
	}
	public delegate void ScreenChangedHandler();
	/// <summary>
	/// Raised only after the background, buttons and camera are laid out, which lets FloatingButton
	/// resize itself after it has been positioned.
	/// </summary>
	public static event ScreenChangedHandler ScreenChanged;

	void Awake()
	{
		Instance = this;
	}
	/// <summary>
	/// Background sprites are gathered before the tracker starts, so the layout for its first event
	/// does not wait a frame.
	/// </summary>
	private void Start()
	{
		GetBackgroundElements();
		screenTracker = new Lanneza.ScreenTracker(this);
		Lanneza.ScreenTracker.ScreenChanged += ScreenTracker_ScreenChanged;
		screenTracker.Start();
		
	}

	void OnDestroy()
	{
		Lanneza.ScreenTracker.ScreenChanged -= ScreenTracker_ScreenChanged;
	}

	/// <summary>
	/// Each call starts a separate coroutine; several queued ones each run the full layout once the
	/// gate opens.
	/// </summary>
	private void ScreenTracker_ScreenChanged(float width, float height)
	{
		StartCoroutine(ScreenCh(width, height));
		
	}


	IEnumerator ScreenCh(float width, float height)
	{
		while (!backgroundInitDone)
		{
			Debug.Log("Screen changed called - setup bg and  stuff, but waiting for the init");
			yield return null;
		}

		Debug.Log("Screen changed called - setup bg and  stuff");
		//the 2 is there to make it overextend, so it won't look cut off when we rotate fast
		int w = Mathf.RoundToInt(width * uiRoot.pixelSizeAdjustment) + 2;
		int h = Mathf.RoundToInt(height * uiRoot.pixelSizeAdjustment) + 2;
		ScaleBackground(w, h);
		SetFloatingButtons(w, h);
		SetCamera(w, h);

		if (ScreenChanged != null)
		{
			ScreenChanged();
		}
	}


	[ContextMenu("Setup")]
	void SetUp()
	{
		GetBackgroundElements();
		int w = Screen.width;
		int h = Screen.height;
		if (!Application.isPlaying)
		{
			w = 1906;
			h = 1107;
		}
		this.ScreenTracker_ScreenChanged(w, h);		
	}

	void GetBackgroundElements()
	{
		// The list is replaced, not cleared, so a repeat call picks up the current children.
		backgroundSprites = new List<UISprite>();
		if (BackgroundParent == null)
		{
			//find parent
			var uiRoot = GameObject.Find("UI Root");
			BackgroundParent = uiRoot.transform.FindChild("Background");
			if (BackgroundParent == null)
			{
				Debug.LogError("Couldn't find the background objects. Make sure it's a direct parent of UI Root and is called 'Background'");
				return;
			}
		}


		for (int i = 0; i < BackgroundParent.childCount; i++)
		{
			backgroundSprites.Add(BackgroundParent.GetChild(i).GetComponent<UISprite>());
		}

		backgroundInitDone = true;
	}

	void SetFloatingButtons(float w, float h)
	{
		// The cast binds before the division, so 1922.0 becomes 961; positions are centred, with x
		// running from -961 to 961.
		var screenWidth = (int)w / 2;
		var screenHeight = (int)h / 2;
		// Side buttons sit half a side margin in from the edge: with SideMarge 100 and screenWidth
		// 961, a Left button lands at x = -911.
		int marge = CurrentScalingPreset.SideMarge / 2;
		int topMarge = (screenHeight - CurrentScalingPreset.TopMarge * 2);


		foreach (var button in FloatingButtons)
		{
			int x = 0;
			int size = button.size / 2;
			int y = topMarge;

			// BottomMarge, or if it is zero FloatingButtonBottomMarge plus half the size: 10 + 40
			// = 50 for an 80-pixel button.
			int floatingButtonMarge = CurrentScalingPreset.BottomMarge == 0 ? CurrentScalingPreset.FloatingButtonBottomMarge + size : CurrentScalingPreset.BottomMarge;
			switch (button.location)
			{
				case FloatingButton.Location.Left:
					x = -screenWidth + marge;
					break;
				case FloatingButton.Location.Right:
					x = screenWidth - marge;
					break;
				case FloatingButton.Location.Center:
					y = -screenHeight + floatingButtonMarge;
					break;
			}

			// When there are no side strips, side buttons move to the bottom corners, inset by
			// floatingButtonMarge on both axes: screenWidth 961, screenHeight 541 and a margin of
			// 50 put a Left button at (-911, -491).
			if (CurrentScalingPreset.SideMarge == 0 && button.location != FloatingButton.Location.Center)
			{
				y = -screenHeight + floatingButtonMarge;
				x = button.location == FloatingButton.Location.Left ? - screenWidth :screenWidth;
				x += button.location == FloatingButton.Location.Left ? floatingButtonMarge : -floatingButtonMarge;
			}
			button.transform.localPosition = new Vector3(x, y);
		}

	}

	void SetCamera(int w, int h)
	{
		// Requires a collected sprite named Shadow; First throws InvalidOperationException if
		// there is none.
		var shadow = backgroundSprites.Where(x => x.name == "Shadow").First();
		var corners = shadow.localCorners;
		// NGUI orders localCorners bottom-left, top-left, top-right, bottom-right, so 0 and 2 are
		// opposite corners.
		var bottomLeft = corners[0];
		var topRight = corners[2];
		// Local to world, then world to screen through the UI camera, gives the panel's area in
		// screen pixels for the main camera's pixelRect.
		topRight = shadow.transform.TransformPoint(topRight);
		bottomLeft = shadow.transform.TransformPoint(bottomLeft);
		topRight = uicamera.WorldToScreenPoint(topRight);
		bottomLeft = uicamera.WorldToScreenPoint(bottomLeft);

		var cWidth = Mathf.Abs(topRight.x - bottomLeft.x);
		var cHeight = Mathf.Abs(topRight.y - bottomLeft.y);
		Rect cameraRect = new Rect(bottomLeft.x, bottomLeft.y, cWidth, cHeight);
		// The rect comes back inset by 10 pixels on each side.
		cameraRect = TransformHelper.AddMargin(cameraRect, new Vector4(10, 10, 10, 10));
		Camera.main.pixelRect = cameraRect;

	}

	void ScaleBackground(int w, int h)
	{
		Debug.Log("Scale background. Sidemarge: " + CurrentScalingPreset.SideMarge + ", topmarge" + CurrentScalingPreset.TopMarge+", current preset: "+CurrentScalingPreset.ScalingType);

		// Moving the parent to the bottom-left corner makes child coordinates run from (0,0) to
		// (w,h).
		BackgroundParent.transform.localPosition = new Vector3(-w / 2f, -h / 2f);

		foreach (var sprite in backgroundSprites)
		{
			switch (sprite.name)
			{
				// Each strip is 2 pixels larger than its margin and offset by 1 so it overlaps its
				// neighbours; with h = 1082 and TopMarge 100, Left is 884 high and Left_top is 202
				// high.
				case "Left":
					sprite.gameObject.SetActive(CurrentScalingPreset.SideMarge != 0);
					sprite.width = CurrentScalingPreset.SideMarge + 2;
					sprite.height = h - 2 * CurrentScalingPreset.TopMarge + 2;
					sprite.transform.localPosition = new Vector3(-1, h - 2 * CurrentScalingPreset.TopMarge + 1);
					break;
				case "Left_top":
					sprite.gameObject.SetActive(CurrentScalingPreset.SideMarge != 0);
					sprite.width = CurrentScalingPreset.SideMarge + 2;
					sprite.height = 2 * CurrentScalingPreset.TopMarge + 2;
					sprite.transform.localPosition = new Vector3(-1, h + 1);
					break;
				case "Right":
					sprite.gameObject.SetActive(CurrentScalingPreset.SideMarge != 0);
					sprite.width = CurrentScalingPreset.SideMarge + 2;
					sprite.height = h - 2 * CurrentScalingPreset.TopMarge + 2;
					sprite.transform.localPosition = new Vector3(w - CurrentScalingPreset.SideMarge - 1, h - 2 * CurrentScalingPreset.TopMarge + 1);
					break;
				case "Right_top":
					sprite.gameObject.SetActive(CurrentScalingPreset.SideMarge != 0);
					sprite.width = CurrentScalingPreset.SideMarge + 2;
					sprite.height = 2 * CurrentScalingPreset.TopMarge + 2;
					sprite.transform.localPosition = new Vector3(w - CurrentScalingPreset.SideMarge - 1, h + 1);
					break;
				case "Top":
					sprite.gameObject.SetActive(CurrentScalingPreset.TopMarge != 0);
					sprite.width = w - (2 * CurrentScalingPreset.SideMarge) + 2;
					sprite.height = (CurrentScalingPreset.TopMarge) + 2;
					sprite.transform.localPosition = new Vector3(CurrentScalingPreset.SideMarge - 1, h + 1);
					break;
				case "Bottom":
					sprite.gameObject.SetActive(CurrentScalingPreset.BottomMarge != 0);
					sprite.width = w - (2 * CurrentScalingPreset.SideMarge) + 2;
					sprite.height = (CurrentScalingPreset.BottomMarge) + 2;
					sprite.transform.localPosition = new Vector3(CurrentScalingPreset.SideMarge - 1, CurrentScalingPreset.BottomMarge + 1);

					break;
				// The shadow is never hidden; it covers the inner area grown by ShadowSize on each
				// side, for example 1922 - 200 + 10 = 1732 wide.
				case "Shadow":
					sprite.width = w - (2 * CurrentScalingPreset.SideMarge) + (2 * CurrentScalingPreset.ShadowSize);
					sprite.height = (h - CurrentScalingPreset.TopMarge - CurrentScalingPreset.BottomMarge) + (2 * CurrentScalingPreset.ShadowSize);
					sprite.transform.localPosition = new Vector3(CurrentScalingPreset.SideMarge - CurrentScalingPreset.ShadowSize, h - CurrentScalingPreset.TopMarge + CurrentScalingPreset.ShadowSize);
					break;

			}
		}
	}
}
