// Stand-in for the Unity engine: Mesh data and MeshFilter; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// The arrays are copied in and out, as Unity's are.
	/// </summary>
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0];

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone (); }
			set { _vertices = (Vector3[])value.Clone (); }
		}

		public int[] triangles {
			get { return (int[])_triangles.Clone (); }
			set { _triangles = (int[])value.Clone (); }
		}

		public Vector2[] uv {
			get { return (Vector2[])_uv.Clone (); }
			set { _uv = (Vector2[])value.Clone (); }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
