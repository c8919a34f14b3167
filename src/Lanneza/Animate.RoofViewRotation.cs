using UnityEngine;

namespace Lanneza
{
	public partial class Animate {

		/// <summary>
		/// Sets the pivot and end rotation of an orbit. Without a pivot (rotateAround zero), the
		/// pivot is where obj's forward ray meets the ground plane y = 0; a ray that misses it
		/// leaves both unchanged. newRotation then looks from newPosition at the pivot.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="newPosition">New position.</param>
		/// <param name="newRotation">New rotation.</param>
		/// <param name="rotateAround">Rotate around.</param>
		static void RoofViewRotation(Transform obj, Vector3 newPosition, ref Vector3 newRotation, ref Vector3 rotateAround)
		{
			if (rotateAround == default(Vector3)) {
				Plane ground = new Plane(Vector3.up, Vector3.zero);
				Ray ray = new Ray(obj.position, obj.forward);
				float enter;
				if (ground.Raycast(ray, out enter)) {
					rotateAround = ray.GetPoint(enter);
				}
			}

			// A pivot at newPosition gives no direction to look along.
			if (rotateAround != default(Vector3) && rotateAround != newPosition) {
				newRotation = Quaternion.LookRotation(rotateAround - newPosition, Vector3.up).eulerAngles;
			}
		}
	}
}
