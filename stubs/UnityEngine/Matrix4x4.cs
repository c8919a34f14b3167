// Stand-in for the Unity engine: Matrix4x4. Row/column fields mRC; points are columns (M * p).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;

		// Translation * rotation * scale: scales first, then rotates, then moves.
		public void SetTRS (Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			m00 = (1f - 2f * (y * y + z * z)) * s.x;
			m01 = 2f * (x * y - w * z) * s.y;
			m02 = 2f * (x * z + w * y) * s.z;
			m10 = 2f * (x * y + w * z) * s.x;
			m11 = (1f - 2f * (x * x + z * z)) * s.y;
			m12 = 2f * (y * z - w * x) * s.z;
			m20 = 2f * (x * z - w * y) * s.x;
			m21 = 2f * (y * z + w * x) * s.y;
			m22 = (1f - 2f * (x * x + y * y)) * s.z;
			m03 = pos.x;
			m13 = pos.y;
			m23 = pos.z;
		}

		// Affine transform of a point (the bottom row is not used).
		public Vector3 MultiplyPoint3x4 (Vector3 p)
		{
			return new Vector3 (
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
	}
}
