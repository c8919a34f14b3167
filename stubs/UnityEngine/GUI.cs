// Stand-in for the Unity engine: GUI and GUILayout, immediate-mode controls with nothing drawn.
// No screen or mouse: the host queues clicks and typed text for the next frame and reads what was drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		// Disabled controls take no click and no typed text.
		public static bool enabled = true;
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public class GUILayout
	{
		static List<string> queuedClicks = new List<string>();
		static Dictionary<int, string> queuedTyping = new Dictionary<int, string>();
		static List<string> clicks = new List<string>();
		static Dictionary<int, string> typing = new Dictionary<int, string>();
		static int textControl;
		static int depth;

		// Host: what the last frame drew, in draw order: the labels' text and the text fields' and areas' text.
		// A new list each frame, filled while that frame's OnGUI runs.
		public static List<string> drawn { get; private set; } = new List<string>();

		// Host: clicks the Button or Toggle of this text in the next frame (once; queue it twice for two).
		public static void Click(string text)
		{
			queuedClicks.Add(text);
		}

		// Host: the index-th TextField/TextArea (from 0, in draw order) of the next frame gets this as its whole text.
		public static void Type(int index, string text)
		{
			queuedTyping[index] = text;
		}

		// Called by the frame loop once per frame, before any OnGUI.
		internal static void BeginFrame()
		{
			foreach (string text in clicks)
				Debug.LogWarning("GUILayout: no enabled control \"" + text + "\" was drawn to take the click");
			foreach (int index in typing.Keys)
				Debug.LogWarning("GUILayout: no enabled text control " + index + " was drawn to take the typed text");
			clicks = queuedClicks;
			queuedClicks = new List<string>();
			typing = queuedTyping;
			queuedTyping = new Dictionary<int, string>();
			drawn = new List<string>();
			textControl = 0;
			depth = 0;
		}

		// For Player.Clear: drops queued input and the record, enables the GUI again.
		internal static void Reset()
		{
			queuedClicks.Clear();
			queuedTyping.Clear();
			clicks.Clear();
			typing.Clear();
			drawn = new List<string>();
			textControl = 0;
			depth = 0;
			GUI.enabled = true;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { depth++; }
		public static void BeginVertical(params GUILayoutOption[] options) { depth++; }
		public static void EndHorizontal() { EndGroup(); }
		public static void EndVertical() { EndGroup(); }

		static void EndGroup()
		{
			if (depth == 0)
				throw new ArgumentException("EndLayoutGroup: BeginLayoutGroup must be called first.");
			depth--;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			drawn.Add(text);
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return TextControl(text);
		}

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			return TextControl(text);
		}

		static string TextControl(string text)
		{
			string typed;
			if (typing.TryGetValue(textControl++, out typed) && GUI.enabled)
			{
				typing.Remove(textControl - 1);
				text = typed;
			}
			drawn.Add(text);
			return text;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return TakeClick(text) ? !value : value;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return TakeClick(text);
		}

		static bool TakeClick(string text)
		{
			return GUI.enabled && clicks.Remove(text);
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
