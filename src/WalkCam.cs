/*
 * Drives a SimpleCamera's transform from InputTracker state after Init records the walking height
 * and a roll-free rotation. In SetPosition, holding the primary input turns and walks the camera
 * by its offset from the press point, and raycasts reject moves into colliders. Right input looks
 * around freely; on release the view lerps back to the last walking rotation over backToOldRotTime
 * seconds. Roll is zeroed on every call.
 */
using UnityEngine;
using Lanneza;

public class WalkCam {
	SimpleCamera controller;
	float height;
	bool looking;
	Quaternion oldRotation;
	/// <summary>
	/// The screen point where the current hold began. It is null until a press or the first hold
	/// frame sets it.
	/// </summary>
	Vector2? mouseStart = null;
	bool lerpingBack;
	float curTime;
	float backToOldRotTime = 0.5f;

	public WalkCam(SimpleCamera controller)
	{
		this.controller = controller;
	}

	public void Init()
	{
		height = controller.transform.position.y;
		Vector3 euler = controller.transform.localEulerAngles;
		euler.z = 0;
		controller.transform.localEulerAngles = euler;
		oldRotation = controller.transform.rotation;
	}

	public void SetPosition()
	{
		if (InputTracker.state == InputTracker.State.Start && !lerpingBack && !CameraManager.mouseInGUI)
		{
			mouseStart = InputTracker.pos;
		} 
		// A frame that is neither a press nor a hold drops the drag origin, so the next hold starts
		// from a new press point.
		if (InputTracker.state == InputTracker.State.Hold && !looking && !lerpingBack && !CameraManager.mouseInGUI)
		{
			SetCamPosition();
		} else if (InputTracker.state != InputTracker.State.Start && InputTracker.state != InputTracker.State.Hold) {
			mouseStart = null;
		}

		if (InputTracker.state == InputTracker.State.Right && !lerpingBack && !CameraManager.mouseInGUI)
		{
			SetCamRotation ();
		}else if (looking) {
			looking = false;
			curTime = 0;
			lerpingBack = true;
		}

		if (lerpingBack) {
			// The rotation lerps from its current value with a factor that grows each frame, so it
			// closes in faster than linearly. The first frame uses factor 0.
			Quaternion r = Quaternion.Lerp (controller.transform.rotation, oldRotation, curTime / backToOldRotTime);
			controller.transform.rotation = r;
			curTime += Time.deltaTime;
			if (curTime >= backToOldRotTime) {
				lerpingBack = false;
			}
		}

		Vector3 toZero = controller.transform.localEulerAngles;
		toZero.z = 0;
		controller.transform.localEulerAngles = toZero;
	}

	void SetCamPosition()
	{
		if (mouseStart == null)
		{
			mouseStart = InputTracker.pos;
		}
		Vector2 origin = (Vector2)mouseStart;
		// The offset is measured from the press point, not per frame, so a held pointer keeps
		// turning and moving. Dragging left makes x positive, and the yaw of -x turns the camera
		// left.
		float x = ScreenTracker.PXtoCM (origin.x - InputTracker.pos.x) * controller.walkSpeed.x * Time.deltaTime;
		float z = ScreenTracker.PXtoCM (origin.y - InputTracker.pos.y) * controller.walkSpeed.y * Time.deltaTime;

		controller.transform.Rotate (new Vector3 (0, -x, 0), Space.Self);
		Vector3 newpos = controller.transform.position + controller.transform.forward * -z;
		// Height is pinned to the Init value, so walking never climbs or drops.
		newpos.y = height;
		if (WithinBounds(newpos))
			controller.transform.position = newpos;

		// Keeps the walking rotation that a later look-around returns to.
		oldRotation = controller.transform.rotation;
	}

	void SetCamRotation()
	{
		Debug.Log ("Looking");
		float x = ScreenTracker.PXtoCM (InputTracker.posDelta.x) * controller.walkSpeed.x * Time.deltaTime * 50;
		float y = ScreenTracker.PXtoCM (InputTracker.posDelta.y) * controller.walkSpeed.y * Time.deltaTime * 100;
		if (looking == false) {
			oldRotation = controller.transform.rotation;
			looking = true;
			Debug.Log ("Setting oldRotation to" + oldRotation.eulerAngles);
		}
		controller.transform.Rotate (new Vector3 (-y, x, 0), Space.Self);
	}

	bool WithinBounds(Vector3 worldPosition)
	{
		// Casts from the current position toward the candidate over exactly the step length. Any
		// collider in between rejects the move.
		Ray ray = new Ray (controller.transform.position, worldPosition - controller.transform.position);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, Vector3.Distance (controller.transform.position, worldPosition))) {
			Debug.Log ("Got hit by", hit.collider);
			return false;
		}
		return true;
	}
}
