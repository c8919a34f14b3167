// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return gameObject.GetComponent (type);
		}

		public Camera camera { get { return gameObject.camera; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Player.StartCoroutine (this, routine);
		}

		public void StopAllCoroutines ()
		{
			Player.StopCoroutines (this);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}
}
