using UnityEngine;
using Lanneza;

public class TopCam {

	private SimpleCamera controller;

	private Quaternion rotation;
	private Vector3 desiredTargetPosition;
	private float distance;
	/// <summary>
	/// Set only when Lookat existed at Init. Until then ResetTarget does nothing.
	/// </summary>
	private Vector3? targetBasePosition;
	private bool panning;
	/// <summary>
	/// Null means no pan anchor has been picked yet.
	/// </summary>
	private Vector3? startPosition;

	public TopCam (SimpleCamera controller) {
		this.controller = controller;
	}

	public void Init () {
		// The top view keeps the rotation it starts with; only panning moves it.
		rotation = controller.transform.rotation;
		desiredTargetPosition = controller.Lookat != null ? controller.Lookat.position : controller.transform.position;
		distance = Vector3.Distance(controller.transform.position, desiredTargetPosition);
		if (controller.Lookat != null) {
			targetBasePosition = controller.Lookat.position;
		}
	}

	public void ResetTarget () {
		if (controller.Lookat != null) {
			if (targetBasePosition != null) {
				controller.Lookat.position = (Vector3)targetBasePosition;
				// The pan target goes back too, or the next SetPosition would move Lookat again.
				desiredTargetPosition = (Vector3)targetBasePosition;
			}
		}
	}

	public void SetPosition () {
		// Without Lookat there is nothing to pan, so the camera stays where it is.
		if (controller.Lookat == null)
			return;

		bool dragging = InputTracker.state == InputTracker.State.Hold || InputTracker.state == InputTracker.State.Right;
		// Input only counts inside this camera's pixel rect and away from the GUI.
		bool inView = controller.camera.pixelRect.Contains(InputTracker.pos) && !CameraManager.mouseInGUI;
		if (dragging && controller.canPan && inView) {
			// The point under the pointer on the horizontal plane through Lookat stays under the
			// pointer. A ray that misses the plane changes nothing.
			Plane look = new Plane(Vector3.up, controller.Lookat.position);
			Ray ray = controller.camera.ScreenPointToRay(InputTracker.pos);
			float point;

			if (look.Raycast(ray, out point)) {
				if (startPosition == null)
					startPosition = ray.GetPoint(point);
				else {
					// The target shifts by the offset between the first hit and the current hit.
					Vector3 dif = (Vector3)startPosition - ray.GetPoint(point);
					desiredTargetPosition += dif;
				}
			}

			panning = true;
		}

		// The anchor is cleared on release, so the next drag starts fresh.
		if (!dragging && panning) {
			panning = false;
			startPosition = null;
		}

		controller.Lookat.position = desiredTargetPosition;

		// The camera sits distance behind the target along its own forward.
		controller.transform.rotation = rotation;
		controller.transform.position = desiredTargetPosition - rotation * Vector3.forward * distance;
	}
}
