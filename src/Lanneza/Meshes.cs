/*
 * Rewrites a mesh's UVs by flattening each triangle onto its own plane. The triangle's normal is
 * turned to face +z, the vertices are scaled by the object's world scale, and x,y become the UV. A
 * vertex shared by several triangles keeps the UV from the last triangle that writes it.
 */
using UnityEngine;

namespace Lanneza
{
    public static class Meshes
    {
		/// <summary>
		/// Shortcut to "normalize" the uvs on a mesh;
		/// </summary>
		/// <param name="mf">Mf.</param>
        public static void ConvertUvsToWorld(MeshFilter mf)
		{
			// Vertices that no triangle uses keep the default (0,0).
			Vector2[] uvs = new Vector2[mf.mesh.vertices.Length];
			int[] triangles = mf.mesh.triangles;
			Matrix4x4 matrix = new Matrix4x4();

			Vector3 toMove = mf.transform.position;
			// For cubes, the world position divided by the scale is added, so after scaling the
			// offset is in world units. For example, x=4 with scale 2 gives 2, then 4 again.
			if (mf.mesh.name == "Cube" || mf.gameObject.name == "Cube")
			{
				toMove.x = toMove.x / mf.transform.lossyScale.x;
				toMove.y = toMove.y / mf.transform.lossyScale.y;
				toMove.z = toMove.z / mf.transform.lossyScale.z;
			}
			else
				toMove = Vector3.zero;
                
			for (int i = 0; i < triangles.Length; i += 3)
			{
				matrix.SetTRS(
					Vector3.zero,
					Quaternion.Inverse(Quaternion.LookRotation(Vector3.Cross(mf.mesh.vertices[triangles[i + 0]] - mf.mesh.vertices[triangles[i + 2]],
                                                          mf.mesh.vertices[triangles[i + 1]] - mf.mesh.vertices[triangles[i + 2]]).normalized)),
					mf.transform.lossyScale
				);

				Vector3 v0 = matrix.MultiplyPoint3x4(mf.mesh.vertices[triangles[i + 0]] + toMove);
				Vector3 v1 = matrix.MultiplyPoint3x4(mf.mesh.vertices[triangles[i + 1]] + toMove);
				Vector3 v2 = matrix.MultiplyPoint3x4(mf.mesh.vertices[triangles[i + 2]] + toMove);

				uvs[triangles[i + 0]] = new Vector2(v0.x, v0.y);
				uvs[triangles[i + 1]] = new Vector2(v1.x, v1.y);
				uvs[triangles[i + 2]] = new Vector2(v2.x, v2.y);
			}

			mf.mesh.uv = uvs; //assign the uvs to the mesh
        }          
    }
}
