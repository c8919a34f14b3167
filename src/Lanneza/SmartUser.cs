using System;
using System.Xml;
using UnityEngine;

namespace Lanneza
{
	public class SmartUser
	{
		public bool LoggedIn { get; private set; }
		public string Name { get; private set; }
		public string Mail { get; private set; }

		private MonoBehaviour owner;
		private string appKey;
		private string project;

		// owner runs the requests' coroutines; appKey is the key SmartDBConn encrypts with (32 characters or more).
		public SmartUser (MonoBehaviour owner, string appKey, string project)
		{
			this.owner = owner;
			this.appKey = appKey;
			this.project = project;
		}

		public void Login(string mail, string password, SmartDBConn.Callback callback, SmartDBConn.CallbackOnError callbackOnError)
		{
			SmartDBConn conn = new SmartDBConn(appKey, delegate(XmlDocument response)
			{
				XmlElement data = response["data"];
				Name = data["name"].InnerText;
				Mail = data["mail"].InnerText;
				LoggedIn = true;
				if(callback != null) callback(response);
			}, callbackOnError);
			conn.SetProject(project);
			conn.SetAction("login");
			conn.AddData("mail", mail);
			conn.AddData("password", password);
			conn.Send(owner);
		}
	}
}
