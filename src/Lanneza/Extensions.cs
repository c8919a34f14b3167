/*
 * Extension helpers for Unity transforms and angles. They reset a transform, copy one onto
 * another, format a Vector3, and wrap Euler angles into -180..180 before clamping each axis.
 */
using UnityEngine;

namespace Lanneza
{
	public static class Extensions
	{
		/// <summary>
		/// Resets the transform to default position;
		/// </summary>
		/// <param name="transform">Transform.</param>
		public static void Reset (this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Matches the specified transform to the other transform position and rotation.
		/// </summary>
		/// <param name="transform">Transform.</param>
		/// <param name="other">Other.</param>
		public static void Match (this Transform transform, Transform other)
		{
			transform.position = other.position;
			transform.rotation = other.rotation;
			// Local scale is copied, so objects under parents of different scale can still differ
			// in world size.
			transform.localScale = other.localScale;
		}

		/// <summary>
		/// An instance method always wins over an extension, so v3.ToString() calls Vector3's own
		/// method. This one runs only when called as Extensions.ToString(v3).
		/// </summary>
		public static string ToString (this Vector3 v3)
		{
			return string.Format("({0},{1},{2})", v3.x, v3.y, v3.z); 
		}

		public static float NormalizeRotation (this float angle)
		{
			// Adds or removes full turns until the angle is in -180..180. For example, 370 becomes
			// 10 and -190 becomes 170. Both ends are kept, so 180 stays 180.
			while (angle < -180f)
			{
				angle += 360f;
			}
			while (angle > 180f)
			{
				angle -= 360f;
			}
			return angle;
		}

		public static Vector3 NormalizeRotation (this Vector3 rot)
		{
			rot.x = rot.x.NormalizeRotation ();
			rot.y = rot.y.NormalizeRotation ();
			rot.z = rot.z.NormalizeRotation ();
			return rot;
		}

		/// <summary>
		/// Clamps the rotation on an euler angle, normalizes the values to -180f -> 180f
		/// </summary>
		/// <returns>The rotation.</returns>
		/// <param name="rot">Rot.</param>
		/// <param name="min">Minimum</param>
		/// <param name="max">Max</param>
		public static Vector3 ClampRotation (this Vector3 rot, float min, float max)
		{
			// The same min and max apply to all three axes.
			rot.x = rot.x.ClampRotation (min, max);
			rot.y = rot.y.ClampRotation (min, max);
			rot.z = rot.z.ClampRotation (min, max);

			return rot;
		}

		/// <summary>
		/// Clamps the rotation of an axis, normalizses the values frmo -180f -> 180f
		/// </summary>
		/// <returns>The rotation.</returns>
		/// <param name="angle">Angle.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		public static float ClampRotation (this float angle, float min, float max)
		{
			// Normalizing first lets min and max be given in -180..180. For example, 350 becomes
			// -10, and with min -30 and max 30 it stays -10.
			angle = angle.NormalizeRotation ();
			return Mathf.Clamp (angle, min, max);
		}
	}
}
