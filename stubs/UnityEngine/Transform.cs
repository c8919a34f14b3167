// Stand-in for the Unity engine: Transform, a parent and child tree with local and world poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { Self }

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position and rotation, as Unity does.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			// World scale is not kept: localScale stays as it is, so the lossy scale changes with
			// the new parent, whereas Unity adjusts localScale to keep it.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (_parent != null)
					_parent.children.Remove (this);
				_parent = value;
				if (value != null)
					value.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint (localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Mul (_parent.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate (Vector3 eulerAngles, Space relativeTo)
		{
			// relativeTo is ignored; Self, the only value here, turns about the local axes as
			// Unity does.
			localRotation = localRotation * Quaternion.Euler (eulerAngles);
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localRotation * Mul (localScale, p) + localPosition;
			return _parent == null ? local : _parent.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (_parent != null)
				p = _parent.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRotation) * (p - localPosition);
			return new Vector3 (v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		static Vector3 Mul (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public Transform FindChild (string name)
		{
			// Matches direct children by exact name only; Unity also accepts a slash-separated
			// path.
			foreach (Transform t in children)
				if (t.name == name)
					return t;
			return null;
		}

		public IEnumerator GetEnumerator ()
		{
			return new List<Transform> (children).GetEnumerator ();
		}
	}
}
