// Stand-in for the Unity engine: Input. A device is not rebuilt: the host sets the mouse, keys,
// wheel and touches before it runs a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public enum KeyCode { Escape, LeftShift, LeftControl, P, T }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>
		/// The "Mouse ScrollWheel" axis.
		/// </summary>
		public static float scrollWheel;
		public static bool touchSupported;
		static bool[] buttons = new bool[3];
		static HashSet<KeyCode> held = new HashSet<KeyCode> ();
		static HashSet<KeyCode> down = new HashSet<KeyCode> ();
		static Touch[] touches = new Touch[0];

		public static bool GetMouseButton (int button)
		{
			return buttons [button];
		}

		public static void SetMouseButton (int button, bool pressed)
		{
			buttons [button] = pressed;
		}

		public static float GetAxis (string axisName)
		{
			return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;
		}

		public static bool GetKey (KeyCode key)
		{
			return held.Contains (key);
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return down.Contains (key);
		}

		public static void SetKey (KeyCode key, bool pressed)
		{
			if (pressed)
				held.Add (key);
			else
				held.Remove (key);
		}

		/// <summary>
		/// The key goes down this frame and stays held.
		/// </summary>
		public static void PressKey (KeyCode key)
		{
			held.Add (key);
			down.Add (key);
		}

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index)
		{
			return touches [index];
		}

		public static void SetTouches (params Touch[] newTouches)
		{
			touches = newTouches;
		}

		internal static void EndFrame ()
		{
			down.Clear ();
		}

		internal static void Reset ()
		{
			mousePosition = Vector3.zero;
			scrollWheel = 0;
			touchSupported = false;
			buttons = new bool[3];
			held.Clear ();
			down.Clear ();
			touches = new Touch[0];
		}
	}
}
