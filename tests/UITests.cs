// Theming, layout scaling, sky time, popup window, click ripple, viewport camera.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using MC = MaterialColors;

/// <summary>
/// Tests of theming, layout and widgets in the built scene; private fields are reached by
/// reflection.
/// </summary>
public class UITests : SceneTest
{
	static T Get<T> (object o, string f)
	{
		// Instance fields are read by name whether public or not; a missing name fails with a null
		// reference.
		return (T)o.GetType ().GetField (f, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue (o);
	}

	static void Same (Color a, Color b)
	{
		// Colours are compared through their text form, so they match to the precision that is
		// printed.
		Assert.Equal (a.ToString (), b.ToString ());
	}

	static Color C (MC.MainColors m, MC.SubColors s)
	{
		// Each lookup uses a new MaterialColors, so no state carries over from the scene.
		return new MC ().GetColor (m, s);
	}

	static void Near (Rect e, Rect a)
	{
		// The rects match when the summed absolute differences of position and size are below
		// 0.01.
		Assert.True (Mathf.Abs (e.x - a.x) + Mathf.Abs (e.y - a.y) + Mathf.Abs (e.width - a.width) + Mathf.Abs (e.height - a.height) < 0.01f, a.ToString ());
	}

	UISprite Bg (string n)
	{
		return GameObject.Find ("UI Root").transform.FindChild ("Background").FindChild (n).GetComponent<UISprite> ();
	}

	[Fact]
	public void Theming ()
	{
		Build ();
		var cm = scene.colorManager;
		// The default theme uses Indigo 500 as the main colour and Pink 500 as the accent.
		Color main = C (MC.MainColors.Indigo, MC.SubColors._500), acc = C (MC.MainColors.Pink, MC.SubColors._500);
		Same (main, Bg ("Left").color);
		Same (C (MC.MainColors.Grey, MC.SubColors._200), Bg ("Shadow").color);
		Same (acc, scene.popupButton.GetComponent<UISprite> ().color);
		Same (Color.white, scene.popupWindow.GetComponent<UISprite> ().color);
		var grid = (Texture2D)scene.grid.renderer.sharedMaterial.mainTexture;
		// Pixels near the grid texture's left and bottom edges take the main colour, and its
		// inside takes Blue_grey 50.
		Same (main, grid.GetPixel (5, 100));
		Same (main, grid.GetPixel (100, 5));
		Same (C (MC.MainColors.Blue_grey, MC.SubColors._50), grid.GetPixel (100, 100));
		var ruler = (Texture2D)cm.Ruler.mainTexture;
		Same (acc, ruler.GetPixel (0, 0));
		Same (main, ruler.GetPixel (42, 40));
		Assert.Contains ("Application.ExternalCall ColorGUI(\"63, 81, 181\", \"233, 30, 99\")", log.ToString ());

		// AddItem on Start, RemoveItem on destroy.
		var go = new GameObject ("Extra");
		go.AddComponent<UISprite> ();
		var m = go.AddComponent<SimpleIMaterial> ();
		m._colorType = MaterialTheme.ColorType.BackgroundAccent;
		Player.RunFrame ();
		Same (acc, go.GetComponent<UISprite> ().color);
		// The manager's private item list shows the registration directly.
		var items = Get<List<IMaterial>> (cm, "materialItems");
		Assert.Contains (m, items);
		Object.Destroy (go);
		Player.RunFrame ();
		Assert.DoesNotContain (m, items);

		// Ctrl+T: a random theme at once and another each SecondsPerTheme; Ctrl+T again restores.
		MaterialTheme before = cm.Theme;
		Input.SetKey (KeyCode.LeftControl, true);
		Input.PressKey (KeyCode.T);
		Player.RunFrame ();
		MaterialTheme first = cm.Theme;
		Assert.NotSame (before, first);
		// The random theme holds for 30 frames and has changed by 70; the second Ctrl+T brings
		// back the very theme object used before.
		Player.RunFrames (30);
		Assert.Same (first, cm.Theme);
		Player.RunFrames (40);
		Assert.NotSame (first, cm.Theme);
		Input.PressKey (KeyCode.T);
		Player.RunFrame ();
		Assert.Same (before, cm.Theme);
		Same (main, Bg ("Left").color);
		// The Dark theme type: white backgrounds and the grid's background turn 26/255 grey. The
		// debug Test material may be left unassigned.
		cm.Theme.themeType = MaterialTheme.ThemeType.Dark;
		cm.Test = null;
		cm.ReloadTheme ();
		Color dark = new Color (26f / 255, 26f / 255, 26f / 255);
		Same (dark, scene.popupWindow.GetComponent<UISprite> ().color);
		Same (dark, ((Texture2D)scene.grid.renderer.sharedMaterial.mainTexture).GetPixel (100, 100));
		Assert.DoesNotContain ("Exception", log.ToString ());

		// The palette reads the same under a comma-decimal culture.
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo ("nl-NL");
		try {
			Same (main, C (MC.MainColors.Indigo, MC.SubColors._500));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>
	/// The background's parent sits at minus half the width and height; the buttons are checked by
	/// their index in the scaling's list.
	/// </summary>
	void Layout (int w, int h, int left, int sh, Vector3 shPos, Vector3 btnL, Vector3 btnC)
	{
		Assert.Equal (new Vector3 (-w / 2f, -h / 2f), Bg ("Left").transform.parent.localPosition);
		Assert.Equal (left, Bg ("Left").width);
		Assert.Equal (sh, Bg ("Shadow").width);
		Assert.Equal (shPos, Bg ("Shadow").transform.localPosition);
		var b = Get<List<FloatingButton>> (scene.scaling, "FloatingButtons");
		Assert.Equal (btnL, b [0].transform.localPosition);
		Assert.Equal (btnC, b [1].transform.localPosition);
		Assert.Equal (64, b [1].GetComponent<UIWidget> ().height);
	}

	[Fact]
	public void LayoutScaling ()
	{
		Build ();
		// Desktop on 1024x768 (+2 overextension): shadow 1026-200+10 wide at (95, 770-100+5).
		Layout (1026, 770, 102, 836, new Vector3 (95, 675), new Vector3 (-463, 185), new Vector3 (0, -335));
		// The camera rect keeps 104 px on the left and right (1024 - 208 = 816) and 54 px below
		// and 104 px above (768 - 158 = 610).
		Near (new Rect (104, 54, 816, 610), scene.mainCamera.pixelRect);
		Screen.width = 800;
		Screen.height = 600;
		Player.RunFrame ();
		// At 802 by 602 the same rules hold: shadow 802 - 200 + 10 = 612 at (95, 602 - 100 + 5).
		// In both cases the first button is at (-w / 2 + 50, h / 2 - 200) and the centre one at
		// (0, -h / 2 + 50).
		Layout (802, 602, 102, 612, new Vector3 (95, 507), new Vector3 (-351, 101), new Vector3 (0, -251));
		Near (new Rect (104, 54, 592, 442), scene.mainCamera.pixelRect);
		scene.scaling.LoadPhonePreset ();
		Assert.False (Bg ("Left").gameObject.activeSelf);
		// The phone preset hides the left panel and narrows it to 2, and the shadow moves to (-5,
		// 567) at 812 wide.
		Layout (802, 602, 2, 812, new Vector3 (-5, 567), new Vector3 (-359, -259), new Vector3 (0, -259));
		scene.scaling.LoadTabletPreset ();
		Assert.Equal (42, Bg ("Left").width);
		scene.scaling.LoadDesktopPreset ();
		Assert.True (Bg ("Left").gameObject.activeSelf);
		Assert.Equal (102, Bg ("Left").width);

		// Destroyed, a floating button and then the scaling leave the screen events.
		var buttons = Get<List<FloatingButton>> (scene.scaling, "FloatingButtons");
		Object.Destroy (buttons [0].gameObject);
		buttons.RemoveAt (0);
		Screen.width = 1024;
		Player.RunFrames (2);
		// The button left in the list still follows the screen change; the height is unchanged, so
		// it stays at y -251.
		Assert.Equal (new Vector3 (0, -251), buttons [0].transform.localPosition);
		Object.Destroy (scene.scaling.gameObject);
		Player.RunFrame ();
		// Once the scaling is destroyed, ScreenChanged has no handlers left.
		Assert.Null (typeof(Lanneza.ScreenTracker).GetField ("ScreenChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null));
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void MissingPresetChangesNothing ()
	{
		Build ();
		var presets = Get<List<GUIScaling.ScalingPreset>> (scene.scaling, "PresetList");
		// Index 1 held the tablet preset; loading it then logs an error and keeps the current
		// preset and widths.
		presets.RemoveAt (1);
		GUIScaling.ScalingPreset cur = scene.scaling.CurrentScalingPreset;
		scene.scaling.LoadTabletPreset ();
		Player.RunFrame ();
		Assert.Contains ("[Error] No tablet preset found!", log.ToString ());
		Assert.Same (cur, scene.scaling.CurrentScalingPreset);
		Assert.Equal (102, Bg ("Left").width);
	}

	[Fact]
	public void MissingShadeFallsBackTo500 ()
	{
		// Brown has no A200 shade, so the lookup warns and returns Brown 500.
		Same (C (MC.MainColors.Brown, MC.SubColors._500), C (MC.MainColors.Brown, MC.SubColors.A200));
		Assert.Contains ("[Warning] MaterialColor Brown doesn't have subcolor A200, returning the main 500 color", log.ToString ());
	}

	[Fact]
	public void SkyTime ()
	{
		Build ();
		var c = scene.skyControl;
		SilverLining sl = scene.sky;
		var date = Get<UISlider> (c, "dateSlider");
		var time = Get<UISlider> (c, "timeSlider");
		Assert.Equal ("zondag 21 juni 2015 12:00:00", Get<UILabel> (c, "dateLabel").text);
		Assert.Equal (0.5f, time.value, 4);
		date.value = 0.2f;
		// A time value of 0.6 is 0.6 · 24 = 14.4 hours, which is 14:24; the sky takes the new date
		// and time at once, and the label follows on the next frame.
		time.value = 0.6f;
		Assert.Equal (new[] { 2015, 3, 15, 14, 24 }, new[] { sl.year, sl.month, sl.day, sl.hour, sl.minutes });
		Player.RunFrame ();
		Assert.Equal ("zondag 15 maart 2015 14:24:00", Get<UILabel> (c, "dateLabel").text);

		// Advance at the rate slider's rate (0.5: a day in 40 s), wind stilled, then restored.
		var toggle = Get<UIToggle> (c, "timeAdvancementToggle");
		toggle.value = true;
		Assert.Equal (Vector3.zero, sl.windVelocity);
		Get<UISlider> (c, "timeAdvancementRateSlider").value = 0.5f;
		Assert.Equal (2160f, sl.continuousTimeAdvanceRate, 2);
		Player.RunFrame ();
		// One frame adds 36 s, which is 2160 times a 1/60 s frame, so the hour and minute stay the
		// same.
		Assert.Equal (new[] { 14, 24 }, new[] { sl.hour, sl.minutes });
		Assert.Equal (36.0, sl.seconds, 2);
		toggle.value = false;
		Assert.False (sl.continuousTimeAdvance);
		Assert.Equal (new Vector3 (3, 0, 1), sl.windVelocity);

		// The button opens the menu: sliders on only after the open tween's duration (0.5 s), off
		// on closing.
		GameObject menu = Get<GameObject> (c, "timeControlContainer"), button = Get<GameObject> (c, "timeControlButton");
		Assert.False (date.enabled);
		button.SendMessage ("OnClick");
		// The sliders are still off 25 frames after the click and on 35 frames after it; the menu
		// ends at scale 1 at (62, 234).
		Player.RunFrames (25);
		Assert.False (date.enabled);
		Player.RunFrames (10);
		Assert.True (date.enabled && time.enabled);
		Player.RunFrames (30);
		Assert.Equal (Vector3.one, menu.transform.localScale);
		Assert.Equal (new Vector3 (62, 234), menu.transform.localPosition);
		// Closing turns the sliders off at once, while the scale-down tween takes up to 65 frames.
		c.CloseMenu ();
		Assert.False (date.enabled);
		Player.RunFrames (65);
		Assert.Equal (Vector3.zero, menu.transform.localScale);
		c.Disable ();
		Assert.False (menu.activeSelf || button.activeSelf);
		c.Enable ();
		Assert.True (menu.activeSelf && button.activeSelf);

		// Opened without animation: open at once.
		c.OpenMenu (false);
		Assert.Equal (Vector3.one, menu.transform.localScale);
		Assert.Equal (new Vector3 (62, 234), menu.transform.localPosition);
		Assert.Equal (Vector3.zero, button.transform.localScale);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void Popup ()
	{
		Build ();
		GameObject w = scene.popupWindow;
		var ww = w.GetComponent<UIWidget> ();
		scene.popup.ToggleWindow ();
		Assert.True (w.activeSelf);
		// For two frames the window keeps its last size; the third frame resets it to (400, 250)
		// at width 0, and over the next 61 frames it grows to 400 by 300 at (-200, 150).
		Player.RunFrames (2);
		Assert.Equal (400, ww.width);
		Player.RunFrame ();
		Assert.Equal (new Vector3 (400, 250), w.transform.localPosition);
		Assert.Equal (0, ww.width);
		Player.RunFrames (61);
		Assert.Equal (new Vector3 (-200, 150), w.transform.localPosition);
		Assert.Equal (new[] { 400, 300 }, new[] { ww.width, ww.height });
		scene.popup.ToggleWindow ();
		// Closing keeps the window active while it shrinks and turns it off by 61 frames, back at
		// its start position with zero size.
		Player.RunFrames (30);
		Assert.True (w.activeSelf);
		Player.RunFrames (31);
		Assert.False (w.activeSelf);
		Assert.Equal (new Vector3 (400, 250), w.transform.localPosition);
		Assert.Equal (new[] { 0, 0 }, new[] { ww.width, ww.height });

		// A press inside the open window keeps it, one outside closes it.
		scene.popup.ToggleWindow ();
		Player.RunFrames (70);
		// The press at the screen centre falls inside the open window; the one at (5, 5) falls
		// outside it.
		Drag (0, new Vector3 (512, 384), new Vector3 (512, 384));
		Player.RunFrames (70);
		Assert.True (w.activeSelf);
		Drag (0, new Vector3 (5, 5), new Vector3 (5, 5));
		Player.RunFrames (70);
		Assert.False (w.activeSelf);

		// Opened without animation: at full size in its place once the three frames have passed.
		scene.popup.StartCoroutine (scene.popup.OpenWindow (false));
		Player.RunFrames (3);
		Assert.Equal (new Vector3 (-200, 150), w.transform.localPosition);
		Assert.Equal (new[] { 400, 300 }, new[] { ww.width, ww.height });
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void ClickRipple ()
	{
		Build ();
		// (542, 604) is (30, 20) in the tab; the panel's far corner (-200, -50) is 240.4 away.
		UICamera.currentTouch.pos = new Vector2 (542, 604);
		scene.tab.gameObject.SendMessage ("OnClick");
		var sprite = scene.ripple.GetComponent<UISprite> ();
		// The ripple is a 601 px square centred on the click point, (30, 20) in the tab; its scale
		// is partway after 30 frames and reaches 1 after 61.
		Assert.Equal (new[] { 601, 601 }, new[] { sprite.width, sprite.height });
		Vector3 at = scene.tab.transform.InverseTransformPoint (scene.ripple.transform.position);
		Near (new Rect (30, 20, 0, 0), new Rect (at.x, at.y, 0, 0));
		Player.RunFrames (30);
		Assert.InRange (scene.ripple.transform.localScale.x, 0.4f, 0.6f);
		Player.RunFrames (31);
		Assert.Equal (Vector3.one, scene.ripple.transform.localScale);
	}

	[Fact]
	public void RippleSetupNeedsPanelAndButton ()
	{
		var a = new GameObject ("A").AddComponent<ClickableElementAnimation> ();
		// With no parent panel, Setup fails and logs the error; with a panel and no UIButton it
		// still fails, and with both it succeeds.
		Assert.False (a.Setup ());
		Assert.Contains ("[Error] No more parents. GetComponentInParents<UIPanel> will return null", log.ToString ());
		Assert.False (a.Setup (false));
		var p = new GameObject ("P");
		p.AddComponent<UIPanel> ();
		a.transform.parent = p.transform;
		Assert.False (a.Setup ());
		p.AddComponent<UIButton> ();
		Assert.True (a.Setup ());
	}

	[Fact]
	public void ViewportCamera ()
	{
		Build ();
		Camera m = scene.mainCamera;
		Vector3 tl = m.WorldToScreenPoint (scene.viewport.topLeft.position), br = m.WorldToScreenPoint (scene.viewport.bottomRight.position);
		// The viewport camera's pixel rect spans the screen projections of the viewport's top-left
		// and bottom-right markers, and its orthographic size equals the height of its normalised
		// rect.
		Near (new Rect (tl.x, br.y, br.x - tl.x, tl.y - br.y), scene.viewportCamera.pixelRect);
		Assert.Equal (scene.viewportCamera.rect.height, scene.viewportCamera.orthographicSize, 5);
		Assert.InRange (scene.viewportCamera.orthographicSize, 0.05f, 0.95f);
	}
}
