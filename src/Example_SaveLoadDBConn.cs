/*
 * Logs in through SmartUser at start, passing LoggedIn and LoginError as the success and failure
 * callbacks. It then yields frame by frame until smartUser.LoggedIn reads true. The other handlers
 * take one of two inputs. Some take an XmlDocument response, read fields under its data element
 * and log them. The rest take an error string and log it as an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lanneza;
using System.Xml;

public class Example_SaveLoadDBConn : MonoBehaviour {
	[SerializeField]
	SmartUser smartUser;

	IEnumerator Start () 
	{
		smartUser = new SmartUser (this, "YOUR_APP_KEY", "plan");
		smartUser.Login ("demo.user@mail.example","YOUR_PASSWORD",LoggedIn, LoginError);
		Debug.Log ("Logging in");
		// Start polls the LoggedIn flag once per frame rather than waiting on a callback, so the
		// log below runs on the first frame the flag reads true.
		while (!smartUser.LoggedIn) {
			yield return null;
		}
		Debug.Log ("Logged in -->" + smartUser.LoggedIn);
		yield return null;
	}

	void ChangePassDone(XmlDocument response)
	{
		Debug.Log ("change password: \n\n"+response.OuterXml);
	}

	void ChangePassError(string error)
	{
		Debug.LogError ("Got errror during password change: "+error);
	}

	void ResetPWDError(string error)
	{
		Debug.LogError ("Got errror during password reset: "+ error);
	}

	void ResetPWDDone(XmlDocument response)
	{
		Debug.Log ("ResetPWD: \n\n" + response.OuterXml);
	}

	void SaveError(string error)
	{
		Debug.LogError ("Got error during save \n" + error);
	}
	void SaveDone(XmlDocument response)
	{
		// The XmlNode indexer returns the first child element named data, or null when there is
		// none, in which case the next line throws NullReferenceException.
		XmlElement data = response ["data"];
		string saveuid = data ["saveUID"].InnerText;
		Debug.Log ("Saved something, got back saveid " + saveuid);
	}

	void LoadError(string error)
	{
		Debug.LogError ("Got error loading a save \n" + error);
	}

	void LoadDone(XmlDocument response)
	{
		XmlElement data = response ["data"];
		string name = data ["savename"].InnerText;
		string content = data ["save"].InnerText;
		Debug.Log ("Got save " + name + "\n\ndata:\n" + content);
	}

	/// <summary>
	/// Each child of data must contain saveUID and savename elements. A saveUID repeated across
	/// children makes Dictionary.Add throw ArgumentException, ending the loop before the log line.
	/// </summary>
	void GetSaves(XmlDocument response)
	{
		List<XmlElement> saveData = new List<XmlElement> ();
		Dictionary<string,string> saves = new Dictionary<string, string> ();
		string log = "[b]Saves list[/b]";

		XmlElement data = response ["data"];
		foreach (XmlElement childnode in data.ChildNodes) {
			saveData.Add (childnode);
			string saveUID = childnode ["saveUID"].InnerText;
			string saveName = childnode ["savename"].InnerText;
			saves.Add (saveUID, saveName );
			log += "\n- [" + saveUID + "] " + saveName;
		}
		 
		Debug.Log ("Got " + saveData.Count + " saves: \n\n" + log);
	}

	void GetSavesError(string error)
	{
		Debug.LogError ("Got an error getting saveslist: " + error);
	}

	void LoginError(string error)
	{
		Debug.LogError ("LoginError " + error);
	}

	void LoggedIn(XmlDocument response)
	{
		Debug.Log (string.Format("LoggedIn: Name {0}, Mail: {1}", smartUser.Name, smartUser.Mail));
	}

	void Registered(XmlDocument response)
	{
		// Chains two indexers, data then idusers; if either element is missing the result is null
		// and reading InnerText throws.
		XmlElement e = response["data"]["idusers"];
		Debug.Log ("Registered user " + smartUser.Name + " with id " + e.InnerText);
	}

	void RegisterError(string error)
	{
		Debug.LogError ("Register error " + error);
	}
}
