/*
 * Builds an XML request under a data root and encrypts it with the shared Encryption key. It posts
 * the request with project and action fields, then decrypts and parses the reply on a coroutine.
 * Callers set the key and callbacks through the constructor or SetUp, set the action and project,
 * add data, and call Send with a MonoBehaviour that hosts the coroutine. Transport, parse and
 * server errors are logged and go to callbackOnError, and a good reply goes to callback.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;

namespace Lanneza
{
	public class SmartDBConn 
	{
		public delegate void Callback(XmlDocument response); 
		public delegate void CallbackOnError (string error);

		/// <summary>
		/// Passed to Encryption.SetKey on every send and reply, so it needs at least 32 characters.
		/// </summary>
		private String encryptionKey;

		private XmlDocument request;

		private Callback callback;
		private CallbackOnError callbackOnError;

		private string action;
		private string project;
		
		public SmartDBConn (String encryptionKey, Callback callback, CallbackOnError callbackOnError)
		{
			this.encryptionKey = encryptionKey;
			// Starts with an empty data root so AddData can append right away.
			ResetRequest();
			this.callback = callback;
			this.callbackOnError = callbackOnError;
		}

		public SmartDBConn ()
		{
			ResetRequest ();
		}
		
		public void SetUp (String encryptionKey, Callback callback, CallbackOnError callbackOnError)
		{
			this.encryptionKey = encryptionKey;
			this.callback = callback;
			this.callbackOnError = callbackOnError;
		}

		/// <summary>
		/// Drops all added data. Otherwise every Send reuses the same request.
		/// </summary>
		public XmlDocument ResetRequest()
		{
			request = new XmlDocument();
			XmlElement dataElem = request.CreateElement("data");
			request.AppendChild(dataElem);

			return request;
		}
		
		public void SetAction(string action)
		{
			this.action = action;
		}

		public void SetProject(string project)
		{
			this.project = project;
		}

		public void AddData(string name, String value)
		{
			XmlElement elem = request.CreateElement(name);
			elem.InnerText = value;
			// Repeated names add repeated elements rather than replacing earlier ones.
			request.DocumentElement.AppendChild(elem);
		}

		public void AddData(string name, XmlElement value)
		{
			XmlElement elem = request.CreateElement(name);
			request.DocumentElement.AppendChild(elem);
			// value must be created by request, for example with CreateElement on the document
			// ResetRequest returns. An element from another XmlDocument makes AppendChild throw
			// ArgumentException.
			elem.AppendChild (value);
		}
		
		public void PrintRequest()
		{
			Debug.Log (request.OuterXml);
		}

		public void Send(MonoBehaviour m)
		{
			m.StartCoroutine (_Send ());
		}
		
		IEnumerator _Send()
		{
			XmlDocument response = new XmlDocument();
			// External resources referenced by the reply are not resolved.
			response.XmlResolver = null;

			WWWForm form = new WWWForm();
			form.AddField("project", project);
			form.AddField("action",action);

			// Encryption's key is global, so it is set just before use and again after the wait,
			// because other code may change it in between.
			Encryption.SetKey(encryptionKey);
			string encryptedData = Encryption.Encrypt(request.OuterXml);
			form.AddField("data", encryptedData);

			WWW www = new WWW("http://configurator-test.example/general/", form);
			yield return www;
				
			string error = String.Empty;
			if(www.error != null)
			{
				error = www.error;
			}
			else
			{
				//valid respons received
				Encryption.SetKey(encryptionKey);
				string unEncrypted = string.Empty;
				try
				{
					// Any decrypt failure, such as a reply that is not Base64, falls back to the
					// raw text.
					unEncrypted = Encryption.Decrypt(www.text);
				}
				catch
				{
					Debug.LogWarning("Response from www wasn't encrypted!\n\n" + www.text);
					unEncrypted = www.text;
				}

				try
				{
					response.LoadXml(unEncrypted);
				}
				catch(XmlException e)
				{
					error = e.Message;
				}

				if (error == String.Empty)
				{
					// A data/error element in a parsed reply counts as a server error, and its
					// text is passed on.
					XmlElement err = response["data"]["error"];
					if(err != null)
					{
						error = err.InnerText;
					}
				}
			}
			// Exactly one callback runs, if it is set. The error callback wins whenever error text
			// was found.
			if(error != String.Empty)
			{
				Debug.LogError("Smart Database Connection got an error: " + error);
				if(callbackOnError != null) callbackOnError(error);
			}
			else if(callback != null) callback(response);
		}
	}
}
