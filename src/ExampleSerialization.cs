using UnityEngine;
using System.Collections.Generic;

public class ExampleSerialization : MonoBehaviour {
	bool toBool = false;
	List<TestObject> TestObjects = new List<TestObject>();
	string toFirst = string.Empty;
	string toSecond = string.Empty;
	string textfield = string.Empty; // textfield containing the xml output.

	void Start () {
	
	}

	/// <summary>
	/// Immediate-mode GUI, rebuilt every event, so the Begin/End layout calls must stay paired in
	/// this order.
	/// </summary>
	void OnGUI()
	{
		GUILayout.BeginHorizontal ();
		GUILayout.Label (GetTestObjects (), GUILayout.Width(200)); // output
		GUILayout.BeginVertical ();
		GUILayout.Label ("<b>New TestObject</b>", GUILayout.Width(200));
		toFirst = GUILayout.TextField (toFirst); // textfield to add to first
		toSecond = GUILayout.TextField (toSecond); // textfield to add to second
		toBool = GUILayout.Toggle (toBool, "boolTest"); // toggle to change bool
		if (GUILayout.Button ("Add")) { // button to create new item.
			List<string> list = new List<string> ();
			list.Add ("Testing a list"); // just for test, containg a string
			list.Add (toFirst); // contents uf first to list
			list.Add (toSecond);// contents of second to list
			list.Add (toBool.ToString ()); // contents of bool to list
			// The fixed Vector2 gives the XML round trip a non-default float value to check.
			TestObject t = new TestObject (toFirst, toSecond, toBool, list, new Vector2 (1.2354f, 2.6843f)); // new TestObject
			TestObjects.Add (t);
			Debug.Log ("Added " + t.ToString ()); // log the new item
			toFirst = string.Empty; // clear textfields
			toSecond = string.Empty;
			toBool = false;
		}

		GUILayout.EndVertical ();
		// Controls funtion
		GUILayout.BeginVertical ();
		if (GUILayout.Button ("Load from textfield", GUILayout.Width(200))) { // load contents of the textfield into the list
			// Deserialises the text area as one TestObject; malformed XML fails here instead of
			// adding an entry.
			TestObject t = XmlSerializing.Load<TestObject> (textfield);
			TestObjects.Add (t);
			Debug.Log ("Loaded " + t.ToString ());
		}
		if (GUILayout.Button ("Reset list")) { // clear outputlabel
			TestObjects.Clear ();
		}

		foreach (TestObject t in TestObjects) { // export current objects to xml output on textarea
			// Button labels use first, so objects with equal or empty first look alike but each
			// exports its own data.
			if (GUILayout.Button ("Export " + t.first)) {
				textfield = XmlSerializing.SaveAsString<TestObject> (t); 
			}
		}
		GUILayout.EndVertical ();

		// The text area is both the export target and the load source, so exported XML can be
		// edited and loaded back.
		textfield = GUILayout.TextArea (textfield, GUILayout.Width(200), GUILayout.Height(200));
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Rebuilt by string concatenation on every GUI event, so cost grows with the list length.
	/// </summary>
	string GetTestObjects() // return TestObjects as string
	{
		string res = "[TestObjects]\n\n";
		foreach (TestObject t in TestObjects) {
			res += t.ToString()+"\n\n";
		}
		return res;
	}
}
