// Stand-in for the Unity engine: Physics raycasts against box colliders; no simulation.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	/// <summary>
	/// A box collider the size of a unit cube in its transform's space: its lossy scale around its position, turned with it.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Distance along the ray to where it enters the box; no hit when the ray starts inside, as in Unity.
		/// </summary>
		internal bool HitDistance (Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint (ray.origin);
			Vector3 d = transform.InverseTransformPoint (ray.origin + ray.direction) - o;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (ds [i]) < 1e-12f) {
					if (Math.Abs (os [i]) > 0.5f)
						return false;
					continue;
				}
				float t1 = (-0.5f - os [i]) / ds [i], t2 = (0.5f - os [i]) / ds [i];
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			distance = near;
			return near >= 0f && near <= far;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest enabled collider of an active object that the ray enters within maxDistance.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType (typeof(Collider))) {
				float d;
				if (c.enabled && c.HitDistance (ray, out d) && d <= maxDistance && (!found || d < hitInfo.distance)) {
					hitInfo.collider = c;
					hitInfo.distance = d;
					found = true;
				}
			}
			return found;
		}
	}
}
