/*
 * Camera controller with a static Instance that hands per-frame motion to an orbit, top or walk
 * helper, chosen by func. It also applies scroll-wheel field-of-view zoom outside walk mode.
 * AnimateTo and ZoomTo run coroutines that pause per-frame control through flags. When these
 * finish, they call InitCam so the active helper takes over from the new transform instead of
 * pulling it back.
 */
using UnityEngine;
using System.Collections;

public class SimpleCamera : MonoBehaviour {

	public static SimpleCamera Instance;

	/// <summary>
	/// No use of this field appears in the code shown.
	/// </summary>
	public float OrbitFixedDistance = 22.92118f;

	public Func StartAtFunction;

	private Func _func;
	public Func func {
		get { return _func; }
		private set { _func = value; }
	}

	public Transform Lookat;

	public bool canPan = true;

	public bool disabled = false;

	public Vector2 walkSpeed = new Vector2(4f, 1);
	public Vector2 zoomLimit = new Vector2(5f, 90);
	public Vector2 orbitAngleLimit = new Vector2(5f, 40);
	public float zoomSpeed = 0.25f;
	/// <summary>
	/// Lerp factor per second, shared by SetZoom and OrbitCam's rotation smoothing.
	/// </summary>
	public readonly float damping = 5f;

	private OrbitCam orbitCam;
	private TopCam topCam;
	private WalkCam walkCam;

	private void Awake () {
		Instance = this;
		orbitCam = new OrbitCam(this);
		topCam = new TopCam(this);
		walkCam = new WalkCam(this);
		// func still holds its default of Orbit here, so SetFunc first calls ResetTarget on an
		// orbit helper that has not been initialised.
		SetFunc(StartAtFunction, true);
		targetZoom = camera.fieldOfView;
	}

	private float targetZoom;
	private bool animating = false;
	private bool zooming = false;
	private void LateUpdate () {
		if (disabled || animating || zooming)
			return;
		if (func == Func.Orbit)
			orbitCam.SetPosition();
		else if (func == Func.Walk)
			walkCam.SetPosition();
		else if (func == Func.Top)
			topCam.SetPosition();
		// Walk mode gets no scroll zoom.
		if (func != Func.Walk)
			SetZoom();
		// Debug.DrawLine draws the view's corners at the Lookat distance; these lines appear only
		// in the Scene view.
		if (Lookat != null) {
			float dist = Vector3.Distance(transform.position, Lookat.position);
			var p1 = camera.ScreenPointToRay(new Vector3(camera.pixelRect.xMin, camera.pixelRect.yMin));
			var p2 = camera.ScreenPointToRay(new Vector3(camera.pixelRect.xMax, camera.pixelRect.yMin));
			var p3 = camera.ScreenPointToRay(new Vector3(camera.pixelRect.xMax, camera.pixelRect.yMax));
			var p4 = camera.ScreenPointToRay(new Vector3(camera.pixelRect.xMin, camera.pixelRect.yMax));

			Debug.DrawLine(p1.GetPoint(dist), p2.GetPoint(dist), Color.red);
			Debug.DrawLine(p2.GetPoint(dist), p3.GetPoint(dist), Color.blue);
			Debug.DrawLine(p3.GetPoint(dist), p4.GetPoint(dist), Color.blue);
			Debug.DrawLine(p4.GetPoint(dist), p1.GetPoint(dist), Color.blue);
		}
	}

	private void SetZoom () {
		// The step is scaled by the current field of view, so the same scroll changes 60° six
		// times as much as 10°. The result is clamped to zoomLimit (5..90 by default) and then
		// eased towards.
		targetZoom += Lanneza.InputTracker.scrollDelta * Time.deltaTime * zoomSpeed * camera.fieldOfView;
		targetZoom = Mathf.Clamp(targetZoom, zoomLimit.x, zoomLimit.y);
		var newZoom = Mathf.Lerp(camera.fieldOfView, targetZoom, Time.deltaTime * damping);
		camera.fieldOfView = newZoom;
	}

	/// <summary>
	/// The mode being left puts its Lookat back at its initial position; walk mode has no reset.
	/// With init false, the new mode keeps its stale state until something calls InitCam.
	/// </summary>
	public void SetFunc (Func func, bool init = true) {
		switch (this.func) {
		case Func.Orbit:
			orbitCam.ResetTarget();
			break;
		case Func.Top:
			topCam.ResetTarget();
			break;
		}
		this.func = func;
		if (init)
			InitCam();
	}

	public void SetLookat (Transform newLookat, bool setPosition = true) {
		Lookat = newLookat;
		if (setPosition)
			InitCam();
	}

	private void InitCam () {
		switch (func) {
			case Func.Orbit:
			orbitCam.Init();
			break;
			case Func.Top:
			topCam.Init();
			break;
			case Func.Walk:
			walkCam.Init();
			break;
		}
	}

	/// <summary>
	/// Without InitCam, the active helper's stored angles and distance would pull the camera back
	/// on the next LateUpdate.
	/// </summary>
	public void SetPosition (Transform pos) {
		transform.position = pos.position;
		transform.rotation = pos.rotation;

		InitCam();
	}

	public void SetPosition (Vector3 pos, Vector3 rot) {
		transform.position = pos;
		transform.eulerAngles = rot;

		InitCam();
	}

	/// <summary>
	/// Setting targetZoom as well keeps SetZoom's easing from pulling the view back.
	/// </summary>
	public void SetZoom (float to) {
		camera.fieldOfView = to;
		targetZoom = to;
	}

	public void AnimateTo (Transform pos, float time) {
		StartCoroutine(Animator(pos.position, pos.eulerAngles, time));
	}

	public void AnimateTo (Vector3 pos, Vector3 rot, float time) {
		StartCoroutine(Animator(pos, rot, time));
	}

	public void ZoomTo (float to, float time) {
		StartCoroutine(Zoomer(to, time));
	}

	private IEnumerator Animator (Vector3 pos, Vector3 rot, float time) {
		animating = true;
		disabled = true;
		float currentTime = 0f;
		// Outside walk mode, the end point is moved so the final view looks straight at Lookat, so
		// these modes need a Lookat.
		if (func != Func.Walk)
			pos = OrbitPositionInit(pos, rot);
		var startPos = transform.position;
		var startRot = transform.rotation;
		print(string.Format("Animate from {0} to {1} in {2}s", transform.position, pos, time));
		// With time 0, percentage is 1 on the first frame, so the loop runs one frame and the end
		// values are then set exactly.
		while (currentTime <= time) {
			var percentage = time > 0 ? currentTime / time : 1f;

			var newPos = Vector3.Lerp(startPos, pos, percentage);
			var newRot = Quaternion.Lerp(startRot, Quaternion.Euler(rot), percentage);

			transform.position = newPos;
			transform.rotation = newRot;

			currentTime += Time.deltaTime;
			yield return null;
		}
		print("Done, set from " + transform.position + " to " + pos);
		transform.position = pos;
		transform.rotation = Quaternion.Euler(rot);
		disabled = false;
		animating = false;
		InitCam();
	}

	/// <summary>
	/// Keeps the requested distance from Lookat but places the camera along rot's forward. For
	/// example, a point 10 units away with rot (30, 0, 0) ends 10 units back along that pitched
	/// direction.
	/// </summary>
	private Vector3 OrbitPositionInit (Vector3 pos, Vector3 rot) {
		var currentLookat = pos - Lookat.position;
		return Lookat.position - Quaternion.Euler(rot) * Vector3.forward * currentLookat.magnitude;
	}

	private IEnumerator Zoomer (float to, float time) {
		zooming = true;
		float currentTime = 0f;
		float startFov = camera.fieldOfView;
		while (currentTime <= time) {
			var percentage = time > 0 ? currentTime / time : 1f;

			var newZoom = Mathf.Lerp(startFov, to, percentage);

			camera.fieldOfView = newZoom;

			currentTime += Time.deltaTime;
			yield return null;
		}
		camera.fieldOfView = to;
		targetZoom = to;
		zooming = false;
		InitCam();
	}

	/// <summary>
	/// The value fixed by the orbit helper's last Init.
	/// </summary>
	public float GetOrbitDistance () {
		return orbitCam.distance;
	}

	public enum Func {
		Orbit,
		Top,
		Walk
	}

}
