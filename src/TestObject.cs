using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// XmlSerializer writes the public fields; IsNullable = false omits the xsi:nil root for null.
/// </summary>
[XmlRoot("TestObject", IsNullable = false)]
public class TestObject {
	public string first;
	public string second;
	public bool boolTest;
	public List<string> listTest;
	public Vector2 v2Test = Vector2.zero;

	/// <summary>
	/// XmlSerializer needs this parameterless constructor; it then fills in the public fields.
	/// </summary>
	public TestObject()
	{
		Debug.Log ("Created empty TestObject");
	}

	public TestObject(string first, string second, bool boolTest, List<string> listTest, Vector2 v2Test)
	{
		this.first = first;
		this.second = second;
		this.boolTest = boolTest;
		this.listTest = listTest;
		this.v2Test = v2Test;
	}

	public void Print()
	{
		Debug.Log (ToString ());
	}

	public override string ToString()
	{
		return string.Format ("{0},{1},{2},{3},{4}", first, second, boolTest, ListToString(), v2Test);
	}

	/// <summary>
	/// Empty when listTest is null, as with an object built by the parameterless constructor whose
	/// XML had no listTest.
	/// </summary>
	string ListToString()
	{
		string res = string.Empty;
		if (listTest == null)
			return res;
		foreach (string s in listTest) {
			res += ("[" + s + "]");
		}
		return res;
	}
}
