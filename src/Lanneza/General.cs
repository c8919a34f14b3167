/*
 * Static helpers for GUI hover tests, opening URLs, collecting components across a hierarchy,
 * delaying an action by one frame, and a loose email check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


namespace Lanneza
{
	public class General
	{
		private static Regex spaceRegex = new Regex(@"\s");

		public static void CheckChildHover(Rect buttonRect, Rect groupRect, ref bool hover)
		{
			// buttonRect is relative to its group, so the group offset is added before testing
			// InputTracker's GUI-space pointer. hover is only ever set to true, so callers must
			// clear it themselves.
			Rect rect = buttonRect;
			rect.x += groupRect.x;
			rect.y += groupRect.y;
			if (!hover && rect.Contains(InputTracker.posGUI) && GUI.enabled)
			{
				hover = true;
			}
		}

		public static void OpenURL (string url, string title, bool newWindow = true)
		{
			// Every whitespace character, not only spaces, becomes %20.
			url = spaceRegex.Replace (url, "%20");
			Application.OpenURL (url);
		}

		public static List<T> GetAllClassesInChilds<T> (Transform parent) where T : class
		{
			List<T> list = new List<T> ();

			// Children are collected first, depth-first, so the parent's own component comes last.
			foreach (Transform child in parent)
			{
				list.AddRange (GetAllClassesInChilds<T> (child));
			}

			// Only the first component of type T on each object is taken.
			T component = parent.GetComponent (typeof(T)) as T;
			if (component != null)
			{
				list.Add (component);
			}

			return list;
		}

		public static void NextFrame (MonoBehaviour script, Action action)
		{
			script.StartCoroutine (_NextFrame (action));
		}

		private static IEnumerator _NextFrame (Action action)
		{
			// Yielding null waits one frame before the action runs.
			yield return null;
			if(action != null)
				action ();
		}

		public static bool ValidateEmail (string email)
		{
			string pattern = @"^[^@]+@[^@]+\.[^@]+$";
			Match match = Regex.Match(email, pattern, RegexOptions.IgnoreCase);
			return match.Success;
		}
	}
}
