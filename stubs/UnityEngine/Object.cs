// Stand-in for the Unity engine: Object and GameObject, a real object tree kept by the Player.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public static void Destroy (Object obj)
		{
			Player.Destroy (obj);
		}

		/// <summary>
		/// Live objects of the type on active GameObjects; the array is of the type asked.
		/// </summary>
		public static Object[] FindObjectsOfType (Type type)
		{
			var found = new List<Object> ();
			foreach (GameObject go in Player.objects) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType (go))
					found.Add (go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType (c))
						found.Add (c);
			}
			Array result = Array.CreateInstance (type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue (found [i], i);
			return (Object[])result;
		}

		public static implicit operator bool (Object o)
		{
			return o != null;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Object ? this == (Object)other : other == null && destroyed;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().Name + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Player.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour)
				Player.Added ((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && !c.destroyed)
					return c;
			return null;
		}

		/// <summary>
		/// This object's and its active children's components of the type, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T> ()
		{
			var list = new List<T> ();
			Collect (transform, list);
			return list.ToArray ();
		}

		static void Collect<T> (Transform t, List<T> list)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.components)
				if (c is T)
					list.Add ((T)(object)c);
			foreach (Transform child in t)
				Collect (child, list);
		}

		public static GameObject Find (string name)
		{
			foreach (GameObject go in Player.objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public Camera camera { get { return GetComponent<Camera> (); } }

		/// <summary>
		/// Calls the method of that name on every script of this object.
		/// </summary>
		public void SendMessage (string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				var mb = c as MonoBehaviour;
				if (mb != null && Player.Call (mb, methodName) != Player.NoMethod)
					received = true;
			}
			if (!received)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}
	}
}
