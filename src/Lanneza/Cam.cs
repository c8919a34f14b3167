using UnityEngine;

namespace Lanneza
{
	/// <summary>
	/// Conversions between perspective FOV and orthographic size, matched at the focus point's
	/// distance.
	/// </summary>
	public class Cam  {

		/// <summary>
		/// Converts camera vertical fov to orthographic size.
		/// </summary>
		/// <returns>The to ortho.</returns>
		/// <param name="cam">Cam.</param>
		/// <param name="focusPoint">Focus point.</param>
		public static float FOVToOrtho(Camera cam, Transform focusPoint) {
			return FOVToOrtho(cam.transform.position, cam.fieldOfView, focusPoint.position);
		}


		/// <summary>
		/// Converts camera vertical fov to orthographic size.
		/// </summary>
		/// <returns>The to ortho.</returns>
		/// <param name="camLocation">Cam location.</param>
		/// <param name="fov">Fov.</param>
		/// <param name="focusPoint">Focus point.</param>
		public static float FOVToOrtho(Vector3 camLocation, float fov, Vector3 focusPoint) {
			// Half the visible height at that distance. Example: 60° at 10 units gives tan 30° ×
			// 10 ≈ 5.77.
			return Mathf.Tan (fov / 2f * Mathf.Deg2Rad) * Vector3.Distance(camLocation, focusPoint);
		}


		/// <summary>
		/// Converts camera orthographic size to a vertical FOV.
		/// </summary>
		/// <returns>The to FOV.</returns>
		/// <param name="cam">Cam.</param>
		/// <param name="focusPoint">Focus point.</param>
		public static float OrthoToFOV(Camera cam, Transform focusPoint) {
			return OrthoToFOV(cam.transform.position, cam.orthographicSize, focusPoint.position);
		}

		/// <summary>
		/// Converts camera orthographic size to a vertical FOV.
		/// </summary>
		/// <returns>The to FOV.</returns>
		/// <param name="camPos">Cam position.</param>
		/// <param name="ortho">Ortho.</param>
		/// <param name="focusPoint">Focus point.</param>
		public static float OrthoToFOV(Vector3 camPos, float ortho, Vector3 focusPoint) {
			// Inverse of FOVToOrtho: size 5.77 at 10 units gives about 60°. A zero distance
			// divides by zero.
			return Mathf.Atan(ortho / Vector3.Distance(camPos, focusPoint)) * Mathf.Rad2Deg * 2f;
		}

		/// <summary>
		/// Gets the last needed field of view that is used to fit a target. This is the last field of view where the target is fully in view.
		/// </summary>
		/// <returns>The fit.</returns>
		/// <param name="w">W.</param>
		/// <param name="h">The height.</param>
		/// <param name="camPos">Cam position.</param>
		/// <param name="aspect">Aspect.</param>
		/// <param name="targetCenter">Target center.</param>
		public static float GetFovForFit(float w, float h, Vector3 camPos, float aspect, Vector3 targetCenter) {
			// Takes whichever of the height or the width over aspect is larger, so both fit.
			// Example: w 4, h 2, aspect 1.6, distance 5 gives 2 × atan(2.5 × 0.5 / 5) ≈ 28°.
			return 2 * Mathf.Atan(Mathf.Max(h, w / aspect) * 0.5f / Vector3.Distance(camPos, targetCenter)) * Mathf.Rad2Deg;
		}
				
		/// <summary>
		/// Finds the camera distance so the camera can see a certain bounds.
		/// </summary>
		/// <returns>The distance to encapsulate bounds.</returns>
		/// <param name="aspect">Aspect.</param>
		/// <param name="b">The bounds to fit.</param>
		/// <param name="margin">Margin.</param>
		/// <param name="fov">Fov.</param>
		public static float CameraDistanceToEncapsulateBounds(float aspect, Bounds b, float margin, float fov)
		{
			// The bounds' full height plus margin.
			float targetHeight = b.extents.y * 2 + margin;
			
			Vector3 boundsMax = b.max;
			Vector3 center = b.center;
			boundsMax.y = center.y;

			// Width is twice the horizontal distance from centre to the max corner, the diagonal
			// of the x-z extents.
			float width = Vector3.Distance(boundsMax, center) * 2;
			// for landscape/square screens, we need to adjust our view a bit if bounds don't fit into screen.
			if (targetHeight * aspect < width + margin*2) {
				targetHeight = (margin*2 + width) / aspect;
			}
			
			// Distance at which targetHeight fills the vertical FOV: height 6 at 60° gives 6 × 0.5
			// / tan 30° ≈ 5.2.
			float cameraDistance = targetHeight * 0.5f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
			return   cameraDistance + width;// add width -> distance should be far enough to see whole object, but not farther.
		}
	}
}
