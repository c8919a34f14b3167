// Stand-in for the Unity engine: Plane, the points p with Dot(normal, p) + distance == 0.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 mNormal;
		float mDistance;

		public Plane (Vector3 inNormal, Vector3 inPoint)
		{
			mNormal = inNormal.normalized;
			mDistance = -Vector3.Dot (mNormal, inPoint);
		}

		// enter is the distance along the ray to the plane: 0 for a parallel ray, negative (and
		// false) for a plane behind the ray.
		public bool Raycast (Ray ray, out float enter)
		{
			float along = Vector3.Dot (ray.direction, mNormal);
			if (Mathf.Approximately (along, 0f)) {
				enter = 0f;
				return false;
			}
			enter = -(Vector3.Dot (ray.origin, mNormal) + mDistance) / along;
			return enter > 0f;
		}
	}
}
