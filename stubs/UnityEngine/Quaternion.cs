// Stand-in for the Unity engine: Quaternion. Unit rotations, left-handed, degrees; Euler applies z, then x, then y.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

		// Rotation about z, then x, then y (q = qy * qx * qz), angles in degrees.
		public static Quaternion Euler (float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
			double cx = Math.Cos (hx), sx = Math.Sin (hx);
			double cy = Math.Cos (hy), sy = Math.Sin (hy);
			double cz = Math.Cos (hz), sz = Math.Sin (hz);
			return new Quaternion (
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler (Vector3 euler)
		{
			return Euler (euler.x, euler.y, euler.z);
		}

		// The inverse of Euler, each angle in [0, 360).
		public Vector3 eulerAngles
		{
			get
			{
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
				double s = n > 0.0 ? 2.0 / n : 0.0;
				// Rotation matrix entries: m12 is forward's y, m10/m11 are right's and up's y.
				double m12 = s * (y * z - w * x);
				double m10 = s * (x * y + w * z);
				double m11 = 1.0 - s * (x * x + z * z);
				double m02 = s * (x * z + w * y);
				double m22 = 1.0 - s * (x * x + y * y);
				double cosX = Math.Sqrt (m10 * m10 + m11 * m11);
				double ex = Math.Atan2 (-m12, cosX), ey, ez;
				if (cosX > 1E-6) {
					ey = Math.Atan2 (m02, m22);
					ez = Math.Atan2 (m10, m11);
				} else {
					// Looking straight up or down: the roll folds into the yaw.
					double m20 = s * (x * z - w * y);
					double m00 = 1.0 - s * (y * y + z * z);
					ey = Math.Atan2 (-m20, m00);
					ez = 0.0;
				}
				return new Vector3 (Wrap (ex), Wrap (ey), Wrap (ez));
			}
		}

		static float Wrap (double radians)
		{
			float a = (float)(radians * 180.0 / Math.PI);
			a %= 360f;
			if (a < 0f)
				a += 360f;
			return a >= 360f ? 0f : a;
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f)
				return identity;
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin (h);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (h));
		}

		public static Quaternion LookRotation (Vector3 forward)
		{
			return LookRotation (forward, Vector3.up);
		}

		// z along forward, y as close to upwards as forward allows.
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross (upwards, f).normalized;
			if (r.sqrMagnitude == 0f) {
				// upwards parallel to forward: the shortest turn from z to forward.
				if (f.z < -0.999999f)
					return new Quaternion (0f, 1f, 0f, 0f);
				Vector3 c = Vector3.Cross (Vector3.forward, f);
				return Normalized (new Quaternion (c.x, c.y, c.z, 1f + f.z));
			}
			Vector3 u = Vector3.Cross (f, r);
			// Columns r, u, f of the rotation matrix.
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float t = m00 + m11 + m22;
			Quaternion q;
			if (t > 0f) {
				float s = (float)Math.Sqrt (t + 1f) * 2f;
				q = new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4f);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				q = new Quaternion (s / 4f, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				q = new Quaternion ((m01 + m10) / s, s / 4f, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
				q = new Quaternion ((m02 + m20) / s, (m12 + m21) / s, s / 4f, (m10 - m01) / s);
			}
			return Normalized (q);
		}

		static Quaternion Normalized (Quaternion q)
		{
			float m = (float)Math.Sqrt (Dot (q, q));
			return m > 0f ? new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m) : identity;
		}

		public static Quaternion Inverse (Quaternion q)
		{
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public static float Dot (Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		// The angle in degrees of the turn from a to b.
		public static float Angle (Quaternion a, Quaternion b)
		{
			float d = Math.Min (Math.Abs (Dot (a, b)), 1f);
			return (float)(Math.Acos (d) * 2.0 * 180.0 / Math.PI);
		}

		// Blends along the shorter way, t clamped to 0..1, result normalised.
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float sb = Dot (a, b) < 0f ? -t : t, sa = 1f - t;
			return Normalized (new Quaternion (a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb));
		}

		// b is applied first, then a.
		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2f;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		// Equal when their dot product is (nearly) 1.
		public static bool operator == (Quaternion a, Quaternion b) { return Dot (a, b) > 0.999999f; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals (object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals (q.x) && y.Equals (q.y) && z.Equals (q.z) && w.Equals (q.w);
		}

		public override int GetHashCode ()
		{
			return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2) ^ (w.GetHashCode () >> 1);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
