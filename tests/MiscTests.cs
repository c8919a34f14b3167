// Animation, encryption, XML serialisation, adaptive quality, world UVs, helpers, inventory.
using System.Collections.Generic;
using Lanneza;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the Lanneza helpers, some of them driven through the built scene and the log it
/// records.
/// </summary>
public class MiscTests : SceneTest
{
	/// <summary>
	/// Positions match within 0.01 units and rotations within 0.1 degrees.
	/// </summary>
	static void Near (Vector3 a, Vector3 b)
	{
		Assert.True (Vector3.Distance (a, b) < 0.01f, a + " != " + b);
	}

	static void Near (Quaternion a, Quaternion b)
	{
		Assert.True (Quaternion.Angle (a, b) < 0.1f, a.eulerAngles + " != " + b.eulerAngles);
	}

	/// <summary>
	/// A new GameObject carrying a MessageShower is used as the MonoBehaviour that runs coroutines.
	/// </summary>
	static MonoBehaviour Owner ()
	{
		return new GameObject ("Owner").AddComponent<MessageShower> ();
	}

	[Fact]
	public void EncryptionBench ()
	{
		Build ();
		var b = scene.encryptDecrypt;
		b.input = "<data>é</data>";
		// Setting the encrypt flag makes the bench encrypt on the next frame and log the result;
		// the same key and input must give the same ciphertext, which the assert relies on.
		b.encrypt = true;
		Player.RunFrame ();
		Encryption.SetKey (b.key);
		string c = Encryption.Encrypt (b.input);
		Assert.Contains ("[Log] " + c + "\n", log.ToString ());
		b.input = c;
		b.decrypt = true;
		Player.RunFrame ();
		Assert.Contains ("[Log] <data>é</data>\n", log.ToString ());
		// The bench clears both request flags after it has handled them.
		Assert.False (b.encrypt || b.decrypt);
	}

	[Fact]
	public void EncryptionNeedsTheKey ()
	{
		Encryption.SetKey ("KEY_ONE_0123456789ABCDEFGHIJKLMNO");
		string c = Encryption.Encrypt ("secret text");
		Encryption.SetKey ("KEY_ONE_0123456789ABCDEFGHIJKLMNOP"); // only 32 characters count
		Assert.Equal ("secret text", Encryption.Decrypt (c));
		Encryption.SetKey ("KEY_TWO_0123456789ABCDEFGHIJKLMNO");
		string wrong = null;
		// Decrypting with another key may throw or may return other text; either way it must not
		// give back the plaintext.
		try {
			wrong = Encryption.Decrypt (c);
		} catch (System.Security.Cryptography.CryptographicException) {
		}
		Assert.NotEqual ("secret text", wrong);
	}

	[Fact]
	public void Animation ()
	{
		var m = Owner ();
		var t = new GameObject ("Obj").transform;
		var target = new GameObject ("Target").transform;
		target.position = new Vector3 (0, 0, 10);
		// A one-second move and turn reports itself as animating while it runs, and 65 frames are
		// enough for it to finish and clear both flags.
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (10, 0, 0), new Vector3 (0, 90, 0), 1));
		Assert.True (Animate.IsAnimating (t) && Animate.animating);
		Player.RunFrames (65);
		Near (t.position, new Vector3 (10, 0, 0));
		Near (t.rotation, Quaternion.Euler (0, 90, 0));
		Assert.False (Animate.IsAnimating (t) || Animate.animating);
		// orbits around (5,0,0), facing it: Left a quarter turn to its west, Right back
		t.position = new Vector3 (5, 0, -10);
		t.rotation = Quaternion.identity;
		Vector3 pivot = new Vector3 (5, 0, 0);
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (-5, 0, 0), Vector3.zero, 1, pivot, Animate.Direction.Left));
		Player.RunFrames (65);
		Near (t.position, new Vector3 (-5, 0, 0));
		Near (t.forward, Vector3.right);
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (5, 0, -10), Vector3.zero, 1, pivot, Animate.Direction.Right));
		Player.RunFrames (65);
		Near (t.position, new Vector3 (5, 0, -10));
		Near (t.forward, Vector3.forward);
		t.position = Vector3.zero;
		t.rotation = Quaternion.Euler (0, -90, 0);
		// With a target the end rotation is ignored and the transform ends up facing the target.
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (5, 0, 0), Vector3.zero, 1, default (Vector3), Animate.Direction.None, target));
		Player.RunFrames (65);
		Near (t.position, new Vector3 (5, 0, 0));
		Near (t.forward, (target.position - t.position).normalized);
		// a new request cancels the running one
		target.rotation = Quaternion.Euler (0, 45, 0);
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (-20, 0, 0), Vector3.zero, 1));
		Player.RunFrames (10);
		m.StartCoroutine (Animate.ToTarget (t, target, 0.5f));
		// ToTarget takes both the target's position and its rotation, here 45 degrees of yaw.
		Player.RunFrames (45);
		Assert.Contains ("because it was cancelled", log.ToString ());
		Near (t.position, target.position);
		Near (t.rotation, target.rotation);
		Assert.False (Animate.IsAnimating (t) || Animate.animating);
		// A zero duration lands on the target at the first step.
		m.StartCoroutine (Animate.ToPosRot (t, new Vector3 (0, 0, 3), Vector3.zero, 0));
		Player.RunFrame ();
		Near (t.position, new Vector3 (0, 0, 3));
	}

	[Fact]
	public void Serialisation ()
	{
		Build ();
		// Text goes into fields 0 and 1 and boolTest is toggled before Add stores an entry; Export
		// alpha then draws the XML as the last text.
		GUILayout.Type (0, "alpha");
		GUILayout.Type (1, "beta");
		GUILayout.Click ("boolTest");
		GUILayout.Click ("Add");
		Player.RunFrame ();
		GUILayout.Click ("Export alpha");
		Player.RunFrame ();
		string xml = GUILayout.drawn [GUILayout.drawn.Count - 1];
		Assert.Contains ("<first>alpha</first>", xml);
		Assert.Contains ("<boolTest>true</boolTest>", xml);
		GUILayout.Click ("Reset list");
		Player.RunFrame ();
		GUILayout.Click ("Load from textfield");
		Player.RunFrame ();
		// Right after loading, the list is still drawn empty; the loaded entries appear one frame
		// later.
		Assert.Equal ("[TestObjects]\n\n", GUILayout.drawn [0]);
		Player.RunFrame ();
		Assert.StartsWith ("[TestObjects]\n\nalpha,beta,True,[Testing a list][alpha][beta][True],", GUILayout.drawn [0]);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	QualityTracker Tracker ()
	{
		var q = new QualityTracker ();
		// The tracker starts on a new owner's coroutine; the asserts below show a wait of one
		// second before any level change.
		q.SetUpQualityChange (30, 50, 1);
		Owner ().StartCoroutine (q.Track ());
		return q;
	}

	[Fact]
	public void QualityFollowsFrameRate ()
	{
		var q = Tracker ();
		// At 0.12 s a frame (about 8 fps), eight frames (0.96 s) leave the level at 3 and the
		// ninth (1.08 s) drops it to 2.
		Time.deltaTime = 0.12f;
		Player.RunFrames (8);
		Assert.Equal (3, QualitySettings.GetQualityLevel ());
		Player.RunFrame ();
		Assert.Equal (2, QualitySettings.GetQualityLevel ());
		// At 0.01 s a frame (100 fps), 105 frames raise the level back to 3.
		Time.deltaTime = 0.01f;
		Player.RunFrames (105);
		Assert.Equal (3, QualitySettings.GetQualityLevel ());
		Assert.Equal (3, q.currentQuality);
		// half the frames below minFPS: not "most of waitTime", no change
		for (int i = 0; i < 60; i++) {
			// Frames alternate between about 33 and 25 fps, so only half of them are below 30 and
			// the level stays at 3.
			Time.deltaTime = i % 2 == 0 ? 0.03f : 0.04f;
			Player.RunFrame ();
		}
		Assert.Equal (3, QualitySettings.GetQualityLevel ());
	}

	[Fact]
	public void QualityStopsAtEnds ()
	{
		var q = Tracker ();
		Time.deltaTime = 0.1f;
		// Ten seconds at 10 fps take the level down to 0 and no lower; ten seconds at 100 fps then
		// raise it to 5 and no higher.
		Player.RunFrames (100);
		Assert.Equal (0, QualitySettings.GetQualityLevel ());
		Assert.Equal (0, q.currentQuality);
		Time.deltaTime = 0.01f;
		Player.RunFrames (1000);
		Assert.Equal (5, QualitySettings.GetQualityLevel ());
		Assert.Equal (5, q.currentQuality);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void WorldUvs ()
	{
		var mf = new GameObject ("Plane").AddComponent<MeshFilter> ();
		// With scale (2, 3, 4), the first triangle lies in the xy plane and takes x and y as u and
		// v: right gives (2, 0) and up gives (0, 3).
		mf.transform.localScale = new Vector3 (2, 3, 4);
		mf.mesh = new Mesh ();
		mf.mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.zero, Vector3.up, Vector3.forward };
		mf.mesh.triangles = new[] { 0, 1, 2, 3, 4, 5 };
		Meshes.ConvertUvsToWorld (mf);
		// The second triangle lies in the yz plane: up gives (0, 3) and forward gives (-4, 0), so
		// z maps to negative u.
		Vector2[] uv = mf.mesh.uv, want = { new Vector2 (0, 0), new Vector2 (2, 0), new Vector2 (0, 3), new Vector2 (0, 0), new Vector2 (0, 3), new Vector2 (-4, 0) };
		for (int i = 0; i < 6; i++)
			Near (uv [i], want [i]);

		// A quad turned 45 degrees about y keeps its edges: 2.83 across, 2 up.
		mf.transform.localScale = Vector3.one * 2;
		mf.mesh = new Mesh ();
		mf.mesh.vertices = new[] { Vector3.zero, new Vector3 (1, 0, 1), Vector3.up, Vector3.one };
		mf.mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		Meshes.ConvertUvsToWorld (mf);
		uv = mf.mesh.uv;
		Assert.Equal (2.83f, (uv [1] - uv [0]).magnitude, 2);
		Assert.Equal (2f, (uv [2] - uv [0]).magnitude, 2);
	}

	[Fact]
	public void TransformHelpers ()
	{
		var a = new GameObject ("A").transform;
		var b = new GameObject ("B").transform;
		var c = new GameObject ("C").transform;
		b.parent = a;
		c.parent = b;
		b.localPosition = Vector3.one;
		b.localRotation = Quaternion.Euler (0, 30, 0);
		b.localScale = Vector3.one * 2;
		c.gameObject.AddComponent<Collider> ();
		a.gameObject.AddComponent<Collider> ();
		Layer.SetLayerRecursive (a, 8);
		Assert.True (a.gameObject.layer == 8 && b.gameObject.layer == 8 && c.gameObject.layer == 8);
		// The colliders on A and on C are both counted, so the root's own components are included.
		Assert.Equal (2, General.GetAllClassesInChilds<Collider> (a).Count);
		// Match copies B's world position (1, 1, 1), since A is at the origin, and B's rotation
		// and scale onto C.
		c.Match (b);
		Near (c.position, Vector3.one);
		Near (c.rotation, b.rotation);
		Near (c.localScale, Vector3.one * 2);
		b.Reset ();
		Assert.True (b.localPosition == Vector3.zero && b.localRotation == Quaternion.identity && b.localScale == Vector3.one);
	}

	[Fact]
	public void RotationNormalisingAndClamping ()
	{
		// 370 becomes 10, -190 becomes 170 and 1260 becomes 180 (1260 - 3 · 360).
		Assert.Equal (new Vector3 (10, 170, 180), new Vector3 (370, -190, 1260).NormalizeRotation ());
		// 350 reads as -10 and stays, 40 is cut to 30, and 200 reads as -160 and is cut to -30.
		Assert.Equal (new Vector3 (-10, 30, -30), new Vector3 (350, 40, 200).ClampRotation (-30, 30));
	}

	[Fact]
	public void GeneralHelpers ()
	{
		General.OpenURL ("http://a.example/x y\tz", "t");
		// Both the space and the tab in the URL come out as %20 in the opened address.
		Assert.Contains ("Application.OpenURL http://a.example/x%20y%20z", log.ToString ());
		Assert.True (General.ValidateEmail ("a.b@c.nl"));
		Assert.False (General.ValidateEmail ("a@c") || General.ValidateEmail ("a@@c.nl") || General.ValidateEmail ("@c.nl"));
		bool done = false;
		// The action does not run in the calling frame, only on the next one.
		General.NextFrame (Owner (), () => done = true);
		Assert.False (done);
		Player.RunFrame ();
		Assert.True (done);
		bool hover = false;
		InputTracker.posGUI = new Vector3 (5, 5);
		// With the pointer at (5, 5), inside the first rect only, hover stays false; at (15, 15),
		// inside the second rect, it becomes true.
		General.CheckChildHover (new Rect (0, 0, 10, 10), new Rect (10, 10, 50, 50), ref hover);
		Assert.False (hover);
		InputTracker.posGUI = new Vector3 (15, 15);
		General.CheckChildHover (new Rect (0, 0, 10, 10), new Rect (10, 10, 50, 50), ref hover);
		Assert.True (hover);
		// 300 px convert to 2.54 cm before any dpi is set; at 100 dpi, 100 px are one inch, 2.54
		// cm.
		Assert.Equal (2.54f, ScreenTracker.PXtoCM (300), 4);
		Screen.dpi = 100;
		Assert.Equal (2.54f, ScreenTracker.PXtoCM (100), 4);
		var s = Owner () as MessageShower;
		s.ShowMessage (MessageShower.MessageType.Message, "hi");
		s.ShowMessage (MessageShower.MessageType.Error, "bad");
		Assert.Contains ("[Log] <color=green><b>ShowMessage:</b></color> hi\n[Log] <color=red><b>ShowMessage:</b></color> bad", log.ToString ());
	}

	[Fact]
	public void Inventory ()
	{
		Build ();
		var items = scene.equipment.equippedItems;
		Assert.Equal (new[] { "Sword", "Shield" }, items.ConvertAll (i => i.baseItem.name));
		foreach (var i in items)
			Assert.True (i.itemLevel >= i.baseItem.minItemLevel && i.itemLevel <= i.baseItem.maxItemLevel && (int)i.quality is >= 0 and < 12);
		// The equipment holds a Sword and a Shield with levels in each base item's range; the
		// unknown ID 99 is warned about, and EquipItems is gone afterwards.
		Assert.Contains ("[Warning] Can't resolve the item ID of 99", log.ToString ());
		Assert.Null (scene.equipment.GetComponent<EquipItems> ());
		var before = new List<InvGameItem> (items);
		// A click equips one random item in place of another, so the count stays at 2 and exactly
		// one entry is new.
		scene.equipRandomItem.gameObject.SendMessage ("OnClick");
		Assert.Equal (2, items.Count);
		var added = Assert.Single (items, i => !before.Contains (i));
		Assert.True (added.itemLevel >= added.baseItem.minItemLevel && added.itemLevel <= added.baseItem.maxItemLevel);
	}
}
