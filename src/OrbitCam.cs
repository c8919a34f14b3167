/*
 * Turns pointer input into an orbiting camera around the controller's Lookat target. Init reads
 * the current yaw, pitch and distance from the camera transform, and the host then calls
 * SetPosition each frame. A held drag changes yaw and pitch, and a right drag on a horizontal
 * plane through the target moves the pan target. The camera is then placed at a fixed distance
 * behind the smoothed rotation.
 */
using UnityEngine;
using Lanneza;

public class OrbitCam {

	private SimpleCamera controller;

	private float xRot, yRot;
	private Quaternion desiredRotation;
	private Vector3 desiredTargetPosition;
	/// <summary>
	/// Fixed by Init as the camera-to-target distance; it is zero when there is no Lookat, because
	/// the target is then the camera's own position.
	/// </summary>
	public float distance;
	/// <summary>
	/// The Lookat position at Init, which ResetTarget restores; it stays null if there was no
	/// Lookat.
	/// </summary>
	private Vector3? targetBasePosition;
	private bool panning;
	/// <summary>
	/// World point on the pan plane under the cursor when the right drag began; null between drags.
	/// </summary>
	private Vector3? startPosition;

	public Vector2 orbitSpeed = new Vector2(0.2f, 0.1f);

	public Vector2 orbitAngleLimit {
		get { return controller.orbitAngleLimit; }
	}

	public OrbitCam (SimpleCamera controller) {
		this.controller = controller;
	}

	/// <summary>
	/// xRot holds yaw (Euler y) and yRot holds pitch (Euler x), matching the Quaternion.Euler(yRot,
	/// xRot, 0) call in SetPosition.
	/// </summary>
	public void Init () {
		xRot = controller.transform.rotation.eulerAngles.y;
		yRot = controller.transform.rotation.eulerAngles.x;
		desiredRotation = controller.transform.rotation;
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
		bool inView = controller.camera.pixelRect.Contains(InputTracker.pos) && !CameraManager.mouseInGUI;
		if (InputTracker.state == InputTracker.State.Hold && inView) {
			xRot += InputTracker.posDelta.x * orbitSpeed.x;
			yRot -= InputTracker.posDelta.y * orbitSpeed.y;

			yRot = Extensions.ClampRotation(yRot, orbitAngleLimit.x, orbitAngleLimit.y);
		} else if (InputTracker.state == InputTracker.State.Right && controller.canPan && inView && controller.Lookat != null) {
			Plane look = new Plane(Vector3.up, controller.Lookat.position);
			Ray ray = controller.camera.ScreenPointToRay(InputTracker.pos);
			float point;

			// The first hit records the grab point. Each later frame adds grab minus current hit
			// to the target, and the camera follows the target, so the point under the cursor
			// moves back onto the grab point.
			if (look.Raycast(ray, out point)) {
				if (startPosition == null)
					startPosition = ray.GetPoint(point);
				else {
					Vector3 dif = (Vector3)startPosition - ray.GetPoint(point);
					desiredTargetPosition += dif;
				}
			}

			panning = true;
		}

		if (InputTracker.state != InputTracker.State.Right && panning) {
			panning = false;
			startPosition = null;
		}

		if (controller.Lookat != null)
			controller.Lookat.position = desiredTargetPosition;

		desiredRotation = Quaternion.Euler(yRot, xRot, 0);
		// With damping 5 at 60 fps, t is about 0.083, so each frame closes roughly 8% of the
		// remaining angle; roll is then forced to zero.
		var calcRot = Quaternion.Lerp(controller.transform.rotation, desiredRotation, Time.deltaTime * controller.damping);
		calcRot = Quaternion.Euler(new Vector3(calcRot.eulerAngles.x, calcRot.eulerAngles.y, 0));

		// The camera sits distance units back along the smoothed forward, so pan and orbit never
		// change the range.
		Vector3 calcPosition = desiredTargetPosition - calcRot * Vector3.forward * distance;

		controller.transform.rotation = calcRot;
		controller.transform.position = calcPosition;
	}
}
