// Stand-in for the Unity engine: Time, Screen, Debug, Application and the script attributes.
using System;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// The frame time; the host sets it, a 60th of a second unless set.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance ()
		{
			time += deltaTime;
			realtimeSinceStartup += deltaTime;
		}

		internal static void Reset ()
		{
			deltaTime = 1f / 60f;
			time = 0;
			realtimeSinceStartup = 0;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		/// <summary>
		/// 0 where unknown, as on a PC.
		/// </summary>
		public static float dpi;

		internal static void Reset ()
		{
			width = 1024;
			height = 768;
			dpi = 0;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Write ("Log", message);
		}

		public static void Log (object message, Object context)
		{
			Write ("Log", message + " (" + context + ")");
		}

		public static void LogWarning (object message)
		{
			Write ("Warning", message);
		}

		public static void LogError (object message)
		{
			Write ("Error", message);
		}

		/// <summary>
		/// Draws in the editor only: nothing here.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration = 0f)
		{
		}

		static void Write (string level, object message)
		{
			Console.Out.WriteLine ("[" + level + "] " + message);
		}
	}

	/// <summary>
	/// The web page that ExternalCall reaches is not rebuilt: calls are printed.
	/// </summary>
	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		public static void Quit ()
		{
			Console.Out.WriteLine ("Application.Quit");
		}

		public static void OpenURL (string url)
		{
			Console.Out.WriteLine ("Application.OpenURL " + url);
		}

		public static void ExternalCall (string functionName, params object[] args)
		{
			Console.Out.WriteLine ("Application.ExternalCall " + functionName + "(\"" + string.Join ("\", \"", args) + "\")");
		}
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class ContextMenu : Attribute
	{
		public ContextMenu (string itemName)
		{
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}

	public sealed class RequireComponent : Attribute
	{
		public RequireComponent (Type requiredComponent)
		{
		}
	}
}
