// Stand-in for the Unity engine: the player's frame loop, coroutines and script messages.
// The host (example/ and tests/) builds the scene, then calls RunFrame or RunFrames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int lastFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		static List<MonoBehaviour> toAwake = new List<MonoBehaviour> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static Dictionary<Coroutine, float> waitUntil = new Dictionary<Coroutine, float> ();
		static List<Object> toDestroy = new List<Object> ();
		static bool inFrame;
		internal static int frameCount;
		internal static readonly object NoMethod = new object ();

		/// <summary>
		/// Runs one frame: Awake, Start, Update, coroutines, LateUpdate, OnGUI, then the destroys
		/// asked for during the frame.
		/// </summary>
		public static void RunFrame ()
		{
			inFrame = true;
			frameCount++;
			Time.Advance ();
			foreach (MonoBehaviour mb in toAwake.ToArray ())
				if (mb.gameObject.activeInHierarchy)
					Awake (mb);
			foreach (MonoBehaviour mb in Scripts ())
				if (!mb.started) {
					mb.started = true;
					var routine = Call (mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine (mb, routine);
				}
			foreach (MonoBehaviour mb in Scripts ())
				Call (mb, "Update");
			foreach (Coroutine c in coroutines.ToArray ())
				if (c.lastFrame < frameCount && coroutines.Contains (c) && Ready (c))
					Step (c);
			foreach (MonoBehaviour mb in Scripts ())
				Call (mb, "LateUpdate");
			GUILayout.BeginFrame ();
			foreach (MonoBehaviour mb in Scripts ())
				Call (mb, "OnGUI");
			foreach (Object o in toDestroy.ToArray ())
				DestroyNow (o);
			toDestroy.Clear ();
			Input.EndFrame ();
			inFrame = false;
		}

		public static void RunFrames (int count)
		{
			for (int i = 0; i < count; i++)
				RunFrame ();
		}

		/// <summary>
		/// Empties the scene and starts the player afresh: time, input, screen and quality back to
		/// their defaults, and the scripts' static fields set up again as a new play session
		/// reloads them.
		/// </summary>
		public static void Clear ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null)
					DestroyNow (go);
			objects.Clear ();
			toAwake.Clear ();
			coroutines.Clear ();
			waitUntil.Clear ();
			toDestroy.Clear ();
			frameCount = 0;
			Time.Reset ();
			Input.Reset ();
			Screen.Reset ();
			QualitySettings.Reset ();
			GUILayout.Reset ();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ())
				if (a.GetName ().Name == "Assembly-CSharp")
					foreach (Type t in a.GetTypes ())
						ReloadStatics (t);
		}

		static void ReloadStatics (Type t)
		{
			if (t.IsGenericTypeDefinition)
				return;
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : null);
			if (t.TypeInitializer == null)
				return;
			// The runtime runs a type initializer once; called from IL, it sets the fields up again.
			var init = new DynamicMethod ("reload", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = init.GetILGenerator ();
			il.Emit (OpCodes.Call, t.TypeInitializer);
			il.Emit (OpCodes.Ret);
			init.Invoke (null, null);
		}

		static List<MonoBehaviour> Scripts ()
		{
			var list = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken)
							list.Add ((MonoBehaviour)c);
			return list;
		}

		internal static void Added (MonoBehaviour mb)
		{
			// Added while the game runs, Awake comes at once; added by the host while it builds
			// the scene, at the next frame, after the host has wired the fields.
			if (inFrame && mb.gameObject.activeInHierarchy)
				Awake (mb);
			else
				toAwake.Add (mb);
		}

		static void Awake (MonoBehaviour mb)
		{
			toAwake.Remove (mb);
			mb.awoken = true;
			Call (mb, "Awake");
		}

		/// <summary>
		/// Calls a script's message method; a script's exception is logged and the frame goes on.
		/// </summary>
		internal static object Call (MonoBehaviour mb, string method)
		{
			if (mb.destroyed)
				return NoMethod;
			for (Type t = mb.GetType (); t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null)
					continue;
				try {
					return m.Invoke (mb, null);
				} catch (TargetInvocationException e) {
					LogException (e.InnerException);
					return null;
				}
			}
			return NoMethod;
		}

		static void LogException (Exception e)
		{
			Debug.LogError (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add (c);
			Step (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			coroutines.RemoveAll (c => c.owner == owner);
		}

		static bool Ready (Coroutine c)
		{
			object current = c.routine.Current;
			var www = current as WWW;
			if (www != null)
				return www.isDone;
			float until;
			return !waitUntil.TryGetValue (c, out until) || Time.time >= until;
		}

		static void Step (Coroutine c)
		{
			c.lastFrame = frameCount;
			waitUntil.Remove (c);
			bool more;
			try {
				more = !c.owner.destroyed && c.owner.gameObject.activeInHierarchy && c.routine.MoveNext ();
			} catch (Exception e) {
				LogException (e);
				more = false;
			}
			if (!more) {
				coroutines.Remove (c);
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			if (wait != null)
				waitUntil [c] = Time.time + wait.seconds;
		}

		internal static void Destroy (Object o)
		{
			if (inFrame)
				toDestroy.Add (o);
			else
				DestroyNow (o);
		}

		static void DestroyNow (Object o)
		{
			if (o == null)
				return;
			var go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform)
					DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ())
					DestroyNow (c);
				go.transform.parent = null;
				objects.Remove (go);
				go.destroyed = true;
				return;
			}
			var comp = (Component)o;
			var mb = comp as MonoBehaviour;
			if (mb != null && mb.awoken)
				Call (mb, "OnDestroy");
			toAwake.Remove (mb);
			StopCoroutines (mb);
			comp.gameObject.components.Remove (comp);
			comp.destroyed = true;
		}
	}
}
