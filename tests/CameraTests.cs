// The views, their switching and menu, input tracking and camera fitting.
using System.Collections.Generic;
using System.Linq;
using Lanneza;
using UnityEngine;
using Xunit;
using S = Lanneza.InputTracker.State;

/// <summary>
/// Each test works on the scene built through SceneTest and drives the pointer through Drag, Input
/// and Player frames, then reads the main camera's transform and field of view.
/// </summary>
public class CameraTests : SceneTest
{
	/// <summary>
	/// Clicks counts every IClickable callback it receives, so a test can assert how many times
	/// each pointer event reached the object it sits on.
	/// </summary>
	public class Clicks : MonoBehaviour, IClickable
	{
		public int down, drag, click, up, hoverStart, hover, hoverEnd;
		public void Down () { down++; }
		public void Drag () { drag++; }
		public void Click () { click++; }
		public void Up () { up++; }
		public void HoverStart () { hoverStart++; }
		public void Hover () { hover++; }
		public void HoverEnd () { hoverEnd++; }
	}

	// The centre of the main camera's pixel rect: its ray hits the origin (and the box).
	static readonly Vector3 C = P (512, 359);
	/// <summary>
	/// Both properties read the main camera on every access, so an assert always sees the pose and
	/// field of view of the latest frame.
	/// </summary>
	Transform cam { get { return scene.mainCamera.transform; } }
	float fov { get { return scene.mainCamera.fieldOfView; } }

	static Vector3 P (float x, float y) { return new Vector3 (x, y, 0); }

	/// <summary>
	/// The result is a, a, then n copies of b, so Drag sees two frames at the press point before
	/// the pointer jumps to b and stays there; Rep (a, b, 60) gives 62 positions.
	/// </summary>
	static Vector3[] Rep (Vector3 a, Vector3 b, int n)
	{
		return new[] { a, a }.Concat (Enumerable.Repeat (b, n)).ToArray ();
	}

	/// <summary>
	/// The check passes when the distance is below tol, 0.001 by default; the message prints both
	/// vectors.
	/// </summary>
	static void Near (Vector3 e, Vector3 a, float tol = 1e-3f)
	{
		Assert.True ((e - a).magnitude < tol, e + " != " + a);
	}

	// Left-drag in one step from a to b, then lets the damping settle.
	static void Turn (Vector3 a, Vector3 b)
	{
		Drag (0, a, a, b);
		Player.RunFrames (200);
	}

	/// <summary>
	/// The wheel value is held for 20 frames, set back to 0, and 200 more frames let the field of
	/// view settle before anything is asserted.
	/// </summary>
	static void Scroll (float s)
	{
		Input.scrollWheel = s;
		Player.RunFrames (20);
		Input.scrollWheel = 0;
		Player.RunFrames (200);
	}

	/// <summary>
	/// The object's world position is projected to screen pixels and depth is dropped, which gives
	/// a pointer position over the object.
	/// </summary>
	Vector3 At (GameObject go)
	{
		Vector3 s = scene.mainCamera.WorldToScreenPoint (go.transform.position);
		return P (s.x, s.y);
	}

	[Fact]
	public void Orbit ()
	{
		Build ();
		Transform look = scene.simpleCamera.Lookat;
		// A right-drag 100 px to the right pans: Lookat moves to negative x until the origin shows
		// at x 612, and the camera keeps its offset (0, 10, -20) from Lookat.
		Drag (1, C, P (612, 359));
		Player.RunFrame ();
		Assert.True (look.position.x < -1);
		Assert.Equal (0, look.position.y, 4);
		Assert.Equal (612, scene.mainCamera.WorldToScreenPoint (Vector3.zero).x, 0);
		Near (look.position + new Vector3 (0, 10, -20), cam.position, 0.01f);
		// Leaving the pan puts Lookat back, and the next frames keep it there.
		scene.simpleCamera.SetFunc (SimpleCamera.Func.Orbit, false);
		Player.RunFrame ();
		Near (Vector3.zero, look.position);

		// A left-drag of 100 px turns the yaw by 20 degrees; pitch and distance come from the (0,
		// 10, -20) offset: atan (10 / 20) = 26.57 degrees and sqrt (100 + 400) = 22.36.
		Turn (C, P (612, 359));
		Assert.Equal (20, cam.eulerAngles.y, 1);
		Assert.Equal (26.57f, cam.eulerAngles.x, 1);
		Assert.Equal (22.36f, Vector3.Distance (cam.position, look.position), 2);
		Near (cam.forward, (look.position - cam.position).normalized);

		// After settling, a scroll of 1 leaves the field of view at 5 and a scroll of -1 leaves it
		// at 90.
		Scroll (1);
		Assert.Equal (5, fov, 2);
		Scroll (-1);
		Assert.Equal (90, fov, 2);

		// Outside the pixel rect, or over the opened menu, nothing turns.
		Turn (P (50, 359), P (90, 300));
		scene.cameraMenu.OpenMenu ();
		Player.RunFrames (70);
		// With the menu open, a drag from the centre only sets mouseInGUI; the angles stay at the
		// values asserted after the turn above.
		Turn (C, P (600, 359));
		Assert.True (CameraManager.mouseInGUI);
		Assert.Equal (20, cam.eulerAngles.y, 1);
		Assert.Equal (26.57f, cam.eulerAngles.x, 1);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void GuiHoverInScreenPixels ()
	{
		// A hover element without a widget never counts; at two UI units a pixel, the open menu's
		// 200x100 background covers 100x50 pixels around the centre.
		scene = Scene.Build ();
		// A SimpleNGUIIDontControlCamera with no widget under the UI root must not count as GUI
		// under the pointer.
		new GameObject ("NoWidget").AddComponent<SimpleNGUIIDontControlCamera> ().transform.parent = scene.uiRoot.transform;
		scene.uiRoot.GetComponent<UIRoot> ().pixelSizeAdjustment = 2;
		Player.RunFrame ();
		scene.cameraMenu.OpenMenu (false);
		// On the 1024x768 screen the centre is (512, 384); x 592 is 80 px off, past the 50 px
		// half-width of the background.
		Input.mousePosition = P (592, 384);
		Player.RunFrames (2);
		Assert.False (CameraManager.mouseInGUI);
		// (552, 400) is 40 px right of and 16 px above the centre, within the 50 by 25 px
		// half-size, so the pointer counts as over the GUI.
		Input.mousePosition = P (552, 400);
		Player.RunFrames (2);
		Assert.True (CameraManager.mouseInGUI);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void OrbitPitchLimit ()
	{
		Build ();
		// A 500 px drag stops the pitch at 40 degrees one way and at 5 degrees the other, however
		// far the pointer goes.
		Turn (P (512, 600), P (512, 100));
		Assert.Equal (40, cam.eulerAngles.x, 1);
		Turn (P (512, 100), P (512, 600));
		Assert.Equal (5, cam.eulerAngles.x, 1);
	}

	[Fact]
	public void Walk ()
	{
		Build ();
		// From the Orbit pose, looking down: the pointer held above the press point walks forward
		// at the height from Init.
		scene.simpleCamera.SetFunc (SimpleCamera.Func.Walk);
		Vector3 p = cam.position;
		// A press, then a hold 100 px (0.85 cm) above it: the hold frame walks from the press point,
		// 0.85 / 60 along the view, 0.0126 of it level.
		Drag (0, P (500, 300), P (500, 400));
		// 0.85 / 60 is about 0.0142 along the view; times cos 26.57 degrees (about 0.894) gives
		// the level 0.0126 the camera moves.
		Assert.Equal (0.0126f, Vector3.Distance (p, cam.position), 4);
		Player.RunFrame ();
		// The pointer is held 550 px above the press point for 60 frames: the height stays at 10
		// while z moves from -20 to between -17 and -14.
		Drag (0, Rep (P (512, 100), P (512, 650), 60));
		Assert.Equal (10, cam.position.y, 3);
		Assert.InRange (cam.position.z, -17, -14);

		// Held to the right: turns right, same place.
		p = cam.position;
		Player.RunFrame ();
		// Holding 300 px right of the press point for 60 frames turns the yaw to between 5 and 15
		// degrees and leaves the position unchanged.
		Drag (0, Rep (P (400, 359), P (700, 359), 60));
		Assert.InRange (cam.eulerAngles.y, 5, 15);
		Near (p, cam.position);

		// Right-drag looks around; released, it eases back in half a second.
		Vector3 f = cam.forward;
		Drag (1, C, P (800, 600));
		Assert.True ((f - cam.forward).magnitude > 0.05f);
		// After 9 frames the view still differs from the walking direction by more than 0.01; by
		// 32 frames it is back, with no roll left.
		Player.RunFrames (9);
		Assert.True ((f - cam.forward).magnitude > 0.01f);
		Player.RunFrames (23);
		Near (f, cam.forward);
		Assert.Equal (0, cam.eulerAngles.z, 3);

		// The wall stops the step.
		scene.cameraManager.SetLoop (false);
		// After SetLoop (false) the camera stands at (0, 1.7, -10); 300 frames of forward walking
		// stop it at z 4.8 to 4.9 against the wall, which logs the hit.
		Drag (0, Rep (P (512, 100), P (512, 650), 300));
		Near (new Vector3 (0, 1.7f, cam.position.z), cam.position);
		Assert.InRange (cam.position.z, 4.8f, 4.9f);
		Assert.Contains ("Got hit by", log.ToString ());
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void Top ()
	{
		Build ();
		Transform look = scene.simpleCamera.Lookat;
		// Top view, switched without animation: the camera sits 30 above Lookat, looks straight
		// down, and its up vector points along world forward.
		scene.cameraManager.SetTop (false);
		Player.RunFrame ();
		// The left-drag pans here: Lookat moves along negative x and stays on y 0 and z 0.
		Drag (0, C, C, P (612, 359));
		Assert.True (look.position.x < -1);
		Near (new Vector3 (look.position.x, 0, 0), look.position);
		Near (look.position + new Vector3 (0, 30, 0), cam.position);
		Near (Vector3.down, cam.forward);
		Near (Vector3.forward, cam.up);

		Scroll (1);
		Assert.Equal (5, fov, 2);

		// Going back to Orbit returns Lookat to the origin in the same call.
		scene.simpleCamera.SetFunc (SimpleCamera.Func.Orbit);
		Near (Vector3.zero, look.position);
	}

	/// <summary>
	/// Buttons in the order Orbit, Top, Loop; the button of the active view is the disabled one.
	/// </summary>
	bool[] Enabled ()
	{
		var m = scene.cameraMenu;
		return new[] { m.OrbitBtn.isEnabled, m.TopBtn.isEnabled, m.LoopBtn.isEnabled };
	}

	[Fact]
	public void Switching ()
	{
		Build ();
		var seen = new List<string> ();
		CameraManager m = scene.cameraManager;
		m.CameraChanged += (a, b) => seen.Add (a + ">" + b);
		// Starting from 60 makes the tween visible: 10 frames in, height and field of view lie
		// between their start and end values, and after 40 frames the Top pose and 35 are exact.
		scene.mainCamera.fieldOfView = 60;
		m.SetTop ();
		Player.RunFrames (10);
		Assert.InRange (cam.position.y, 12, 28);
		Assert.InRange (fov, 36, 59);
		Player.RunFrames (30);
		Near (new Vector3 (0, 30, 0), cam.position);
		Near (Vector3.down, cam.forward);
		Assert.Equal (35, fov);
		Assert.Equal (new[] { true, false, true }, Enabled ());

		m.SetLoop (false);
		Near (new Vector3 (0, 1.7f, -10), cam.position);
		Near (Vector3.forward, cam.forward);
		Assert.Equal (new[] { true, true, false }, Enabled ());

		// SetOrbit (false) needs one frame before the camera stands at (0, 10, -20) facing the
		// origin.
		m.SetOrbit (false);
		Player.RunFrame ();
		Near (new Vector3 (0, 10, -20), cam.position);
		Near (new Vector3 (0, -10, 20).normalized, cam.forward);
		Assert.Equal (new[] { false, true, true }, Enabled ());
		// CameraChanged fires once for each switch with the old and new view, in the order the
		// switches were made.
		Assert.Equal (new[] { "Orbit>Top", "Top>Walk", "Walk>Orbit" }, seen);
	}

	[Fact]
	public void Menu ()
	{
		Build ();
		var m = scene.cameraMenu;
		Transform menu = m.Menu.transform, btn = m.Button.transform;
		Vector3 home = btn.localPosition;
		// Closed, the menu sits on the button's position at scale zero.
		Near (home, menu.localPosition);
		Near (Vector3.zero, menu.localScale);

		m.OpenMenu ();
		// 30 frames in, the open animation is partway in both scale and position; by 70 frames the
		// menu is fully open and the button has shrunk to zero.
		Player.RunFrames (30);
		Assert.InRange (menu.localScale.x, 0.3f, 0.7f);
		Assert.InRange (menu.localPosition.x, -300, -100);
		Player.RunFrames (40);
		Near (Vector3.zero, menu.localPosition);
		Near (Vector3.one, menu.localScale);
		Near (Vector3.zero, btn.localScale);

		m.CloseMenu ();
		Player.RunFrames (70);
		Near (home, menu.localPosition);
		Near (Vector3.zero, menu.localScale);
		Near (Vector3.one, btn.localScale);

		m.Disable ();
		Assert.False (m.Menu.activeSelf || m.Button.activeSelf);
		m.Enable ();
		Assert.True (m.Menu.activeSelf && m.Button.activeSelf);

		// Opened without animation: open at once.
		m.OpenMenu (false);
		Near (Vector3.zero, menu.localPosition);
		Near (Vector3.one, menu.localScale);
		Near (Vector3.zero, btn.localScale);

		// RegenTable leaves the background height at 100 until the next frame, which sets it to
		// 170.
		m.RegenTable ();
		Assert.Equal (100, m.Background.height);
		Player.RunFrame ();
		Assert.Equal (3 * 40 + 50, m.Background.height);
		Near (Vector3.one, menu.localScale);
	}

	[Fact]
	public void Tracking ()
	{
		Build ();
		var k = scene.box.AddComponent<Clicks> ();
		Vector3 b = At (scene.box), d = P (5, -3);
		// Resting on the box for two frames gives the Hover state and exactly one Hover call.
		Input.mousePosition = b;
		Player.RunFrames (2);
		Assert.Equal (S.Hover, InputTracker.state);
		Assert.Equal (1, k.hover);
		Input.scrollWheel = 0.1f;
		Player.RunFrame ();
		// A wheel value of 0.1 is reported as a scroll delta of -5.
		Assert.Equal (-5, InputTracker.scrollDelta, 3);

		Input.SetMouseButton (0, true);
		Player.RunFrame ();
		Assert.Equal (S.Start, InputTracker.state);
		Assert.Equal (1, k.down);
		// posGUI flips y against the 768 px screen height, so its origin is the top-left corner.
		Near (P (b.x, 768 - b.y), InputTracker.posGUI);
		Input.mousePosition = b + d;
		Player.RunFrame ();
		Assert.Equal (S.Hold, InputTracker.state);
		Near (d, InputTracker.posDelta);
		Near (b + d, InputTracker.pos);
		Input.SetMouseButton (0, false);
		Player.RunFrame ();
		Assert.Equal (S.End, InputTracker.state);
		// A short press and release is one Click and one Up, with no Drag.
		Assert.Equal (new[] { 1, 0, 1 }, new[] { k.click, k.drag, k.up });

		// Held past 0.3 s: a drag, no click.
		Player.RunFrame ();
		// Rep (b, b, 25) keeps the button down for 27 frames without moving: no new Click, a
		// second Up, and Drag calls.
		Drag (0, Rep (b, b, 25));
		Assert.Equal (new[] { 1, 2 }, new[] { k.click, k.up });
		Assert.True (k.drag > 0);
		Player.RunFrame ();

		// Moving off the box clears the state to None and ends the hover once; the right button
		// gives the Right state.
		Input.mousePosition = P (150, 100);
		Player.RunFrames (2);
		Assert.Equal (S.None, InputTracker.state);
		Assert.Equal (1, k.hoverEnd);
		Input.SetMouseButton (1, true);
		Player.RunFrame ();
		Assert.Equal (S.Right, InputTracker.state);
		Input.SetMouseButton (1, false);

		// Touches go through the same states and callbacks as the mouse; this touch is the box's
		// third Down, after the two mouse presses.
		Input.touchSupported = true;
		Input.SetTouches (new Touch { position = b, phase = TouchPhase.Began });
		Player.RunFrame ();
		Assert.Equal (S.Start, InputTracker.state);
		Assert.Equal (3, k.down);
		Input.SetTouches (new Touch { position = b + d, phase = TouchPhase.Moved });
		Player.RunFrame ();
		Assert.Equal (S.Hold, InputTracker.state);
		Near (d, InputTracker.posDelta);
		Input.SetTouches (new Touch { position = b + d, phase = TouchPhase.Ended });
		Player.RunFrame ();
		Assert.Equal (S.End, InputTracker.state);
		Assert.Equal (new[] { 2, 3 }, new[] { k.click, k.up });
		Input.SetTouches ();
		Player.RunFrame ();
		Assert.Equal (S.None, InputTracker.state);

		// A second finger ends the press: what got Down gets Up, and lifting both ends in None.
		Input.SetTouches (new Touch { position = b, phase = TouchPhase.Began });
		Player.RunFrame ();
		Input.SetTouches (new Touch { position = b, phase = TouchPhase.Stationary }, new Touch { position = b + d, phase = TouchPhase.Began });
		Player.RunFrame ();
		Assert.Equal (S.End, InputTracker.state);
		// The object that got the fourth Down also gets the fourth Up, even though no finger was
		// lifted.
		Assert.Equal (new[] { 4, 4 }, new[] { k.down, k.up });
		Input.SetTouches ();
		Player.RunFrame ();
		Assert.Equal (S.None, InputTracker.state);
	}

	[Fact]
	public void HoverChanges ()
	{
		Build ();
		var k = scene.box.AddComponent<Clicks> ();
		var w = scene.wall.AddComponent<Clicks> ();
		Vector3 b = At (scene.box);
		// Box, wall, empty space, box, empty space: moving straight from the box to the wall ends
		// one hover and starts the other, so the box counts two of each and the wall one.
		foreach (Vector3 p in new[] { b, At (scene.wall), P (150, 100), b, P (150, 100) }) {
			Input.mousePosition = p;
			Player.RunFrame ();
		}
		Assert.Equal (new[] { 2, 2, 1, 1 }, new[] { k.hoverStart, k.hoverEnd, w.hoverStart, w.hoverEnd });
	}

	/// <summary>
	/// A point counts as seen when it is in front of the camera (positive depth) and projects
	/// inside the camera's pixel rect.
	/// </summary>
	static bool Sees (Camera c, Vector3 p)
	{
		Vector3 s = c.WorldToScreenPoint (p);
		return s.z > 0 && c.pixelRect.Contains (s);
	}

	[Fact]
	public void Fitting ()
	{
		var c = new GameObject ().AddComponent<Camera> ();
		var f = new GameObject ().transform;
		f.position = new Vector3 (0, 0, 10);
		// A point o above the focus projects onto the top edge, so o is the view's half-height at
		// distance 10; with the default 60 degrees that is 10 · tan 30 degrees, about 5.77, and
		// converting back gives 60.
		float o = Cam.FOVToOrtho (c, f);
		// o above the focus lies on the view's top edge.
		Assert.Equal (768, c.WorldToScreenPoint (new Vector3 (0, o, 10)).y, 1);
		c.orthographicSize = o;
		Assert.Equal (60, Cam.OrthoToFOV (c, f), 2);

		// An area 8 wide and 2 high at distance 10: its corner (4, 1, 10) lands on the right edge,
		// x 1024, while y stays in the upper half, so at 1024 by 768 the width sets the field of
		// view.
		c.fieldOfView = Cam.GetFovForFit (8, 2, Vector3.zero, c.aspect, f.position);
		Vector3 s = c.WorldToScreenPoint (new Vector3 (4, 1, 10));
		Assert.Equal (1024, s.x, 1);
		Assert.InRange (s.y, 384, 768);

		c.fieldOfView = 35;
		var bounds = new Bounds (Vector3.zero, new Vector3 (2, 6, 2));
		c.transform.position = new Vector3 (0, 0, -Cam.CameraDistanceToEncapsulateBounds (c.aspect, bounds, 0, 35));
		// Corner i takes x from i % 2 (±1), y from i / 2 % 2 (±3) and z from i / 4 (±1), covering
		// all eight corners of the 2 by 6 by 2 box.
		for (int i = 0; i < 8; i++)
			Assert.True (Sees (c, new Vector3 (i % 2 * 2 - 1, i / 2 % 2 * 6 - 3, i / 4 * 2 - 1)), "corner " + i);
	}
}
