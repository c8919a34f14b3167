/*
 * Reads one mouse or touch pointer each frame and drives a small press state machine. It forwards
 * down, drag, click, up and hover events to every IClickable on the object under the pointer.
 * StartTracker hosts the CheckDownState coroutine, which first updates state, pos, posGUI,
 * posDelta and scrollDelta from touch or mouse, then lets ParseTouches act on that state. All
 * fields are static and shared, so a second StartTracker would advance everything twice per frame.
 * SetCamera must come before the first press, because the raycasts use cameraToCheck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Lanneza
{

	public class InputTracker
	{
		/// <summary>
		/// When false, the coroutine keeps looping but reads and dispatches nothing, so state stays
		/// frozen.
		/// </summary>
		private static bool running = true;

		/// <summary>
		/// A press runs None or Hover, then Start, Hold and End. Right marks a right-button drag or
		/// a two-finger pan.
		/// </summary>
		public static State state;

		public static Vector3 pos;
		public static Vector3 posGUI;
		/// <summary>
		/// Movement since the last frame in screen pixels. It is zeroed when a press starts and
		/// while idle, so consumers see no jump.
		/// </summary>
		public static Vector3 posDelta;
		public static float scrollDelta;

		private static GameObject downObj;
		/// <summary>
		/// Filled when the press starts. Drag, Click and Up go to this same list even after the
		/// pointer leaves the object.
		/// </summary>
		private static List<IClickable> downCalls;

		/// <summary>
		/// Seconds before Drag fires. A release at or under this counts as a click.
		/// </summary>
		private static float dragTimeout = 0.3f;
		private static float timer = 0f;

		private static GameObject hoverObj;
		private static List<IClickable> hoverCalls;

		public static Vector3 downStart;

		/// <summary>
		/// For example, when ScreenTracker.dpi is 320 this is 64.
		/// </summary>
		private static float minScrollDistance { get { return 0.2f * ScreenTracker.dpi; } }

		/// <summary>
		/// Finger spacing when the second touch began. Pinches are measured against it.
		/// </summary>
		private static float startDistance;
		/// <summary>
		/// Spacing from the last pinch frame. A value of 0 means no pinch yet, so the first pinch
		/// frame gives no scroll.
		/// </summary>
		private static float prevScroll;

		public static float mouseScrollSensitivity = 50f;

		public static Camera cameraToCheck;

		public enum State
		{
			None,
			Start,
			End,
			Hold,
			Hover,
			Right
		}

		public static void SetCamera(Camera camToCheck)
		{
			cameraToCheck = camToCheck;
		}

		public static void EnableTracker ()
		{
			running = true;
		}

		public static void DisableTracker ()
		{
			running = false;
		}

		public static void StartTracker (MonoBehaviour parent)
		{
			parent.StartCoroutine (CheckDownState ());
		}

		public static IEnumerator CheckDownState ()
		{
			while (true)
			{
				if (!running)
				{
					yield return null;
					continue;
				}

				// Touch-capable devices use touch only.
				if (Input.touchSupported)
					GetTouchActions ();
				else
					GetMouseActions ();
				ParseTouches ();
				
				yield return null;
			}
		}

		static void ParseTouches ()
		{
			if (state == State.Start)
			{
				timer = 0f;

				// If nothing with a collider is hit, Down is not called for this press.
				Ray ray = cameraToCheck.ScreenPointToRay (pos);
				RaycastHit hit;

				if (Physics.Raycast (ray, out hit, Mathf.Infinity))
				{
					downObj = hit.collider.gameObject;
					Down ();
				}
			}
			else if (state == State.Hold)
			{
				// Drag fires on every Hold frame past the timeout, not just once. At 60 fps the
				// first Drag comes on about the 19th Hold frame.
				timer += Time.deltaTime;
				if (timer > dragTimeout)
				{
					Drag ();
				}
			}
			else if (state == State.End)
			{
				// Up always follows, so a long press gets Up without Click.
				if (timer <= dragTimeout)
				{
					Click ();
				}
				Up ();
			}
			else if (state == State.None)
			{
				posDelta = Vector3.zero;
			}
		}

		static void GetTouchActions ()
		{
			if (Input.GetKey (KeyCode.Escape))
				Application.Quit ();

			if (Input.touchCount == 1)
			{
				Vector3 newPos = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
				posDelta = newPos - pos;
				pos = newPos;

				// GUI coordinates count y from the top, so y is flipped against Screen.height.
				posGUI = new Vector3 (pos.x, Screen.height - pos.y, 0);

				if (Input.GetTouch (0).phase == TouchPhase.Began)
				{
					state = State.Start;
				}
				else if (Input.GetTouch (0).phase == TouchPhase.Ended)
				{
					state = State.End;
				}
				else if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Moved)
				{
					// A Moved or Stationary touch with no Start before it, for example after a
					// two-finger gesture, becomes a new press.
					if (state != State.Start && state != State.Hold)
						state = State.Start;
					else
						state = State.Hold;
				}

				// A lone finger never scrolls, and clearing prevScroll makes the next pinch start
				// fresh.
				scrollDelta = 0f;
				prevScroll = 0f;
			}
			else if (Input.touchCount == 2)
			{
				float newScrollDelta = 0f;
				float scrollComp = 0f;
				float startDelta = 0f;

				//middle between the two touches
				Vector3 pos0 = Input.GetTouch (0).position;
				Vector3 pos1 = Input.GetTouch (1).position;
				pos0.z = 0f; pos1.z = 0f;
				Vector3 newPos = (pos0 + pos1) / 2f;

				// A zero pos is treated as no previous point, so the delta and pinch measures are
				// skipped this frame.
				if (pos == Vector3.zero)
				{
					posDelta = Vector3.zero;
				}
				else
				{
					posDelta = newPos - pos;
					newScrollDelta = Vector3.Distance (pos0, pos1);

					startDelta = Vector3.Distance (newPos, downStart);
					scrollComp = Mathf.Abs (newScrollDelta - startDistance);
					// Counts as a pinch only once the spacing has changed by more than
					// minScrollDistance since the second finger came down. Closing fingers give a
					// positive scrollDelta.
					if (scrollComp > minScrollDistance && startDistance != 0)
					{
						scrollDelta = Mathf.Approximately (prevScroll, 0) ? 0 : prevScroll - newScrollDelta;
						prevScroll = newScrollDelta;
					}
				}

				pos = newPos;

				posGUI = new Vector3 (pos.x, Screen.height - pos.y, 0);

				if (!Mathf.Approximately (scrollDelta, 0))
				{
					// For example, a 10-pixel shrink with minScrollDistance 64 gives 10 × 64 / 70
					// ≈ 9.14.
					scrollDelta *= minScrollDistance;
					scrollDelta /= 70f;
				}
				// A new finger resets the gesture baseline: start distance, pinch memory and
				// downStart.
				if (Input.GetTouch (0).phase == TouchPhase.Began || Input.GetTouch (1).phase == TouchPhase.Began)
				{
					posDelta = Vector3.zero;
					scrollDelta = 0f;
					startDistance = newScrollDelta;
					prevScroll = 0f;
					downStart = pos;
					// A one-finger press ends when the second finger comes, so what got Down gets Up.
					if (state == State.Start || state == State.Hold)
						state = State.End;
				}
				else if (scrollComp < minScrollDistance && downStart != Vector3.zero && startDelta > minScrollDistance)
				{
					// Fingers that move together with nearly unchanged spacing, further than
					// minScrollDistance from where the gesture began, count as a pan reported as
					// Right.
					state = State.Right;
				}
				else
					state = State.None;

			}
			else
			{
				// With zero or three or more touches, an active press ends and anything else goes
				// idle.
				if (state == State.Hold || state == State.Start)
					state = State.End;
				else
					state = State.None;

				scrollDelta = 0f;
				prevScroll = 0f;
			}
		}

		static void GetMouseActions ()
		{
			Vector3 mousePos = Input.mousePosition;
			posDelta = mousePos - pos;
			pos = mousePos;

			//to have gui position compared to screen pos;
			posGUI = new Vector3 (pos.x, Screen.height - pos.y, 0);

			if (Input.GetMouseButton (0))
			{
				// A press starts only from None or Hover. A held button moves Start to Hold on the
				// next frame.
				if (state == State.None || state == State.Hover)
				{
					state = State.Start;
					posDelta = Vector3.zero; //reset position delta
				}
				else if (state == State.Start)
					state = State.Hold;
			}
			else if (Input.GetMouseButton (1))
			{
				// Zeroing the delta on the first right-button frame keeps the jump since the last
				// frame out of the drag.
				if (state != State.Right)
					posDelta = Vector3.zero;
				state = State.Right;
			}
			else
			{
				posDelta = Vector3.zero;  //reset position delta

				// A release becomes End here, and hover tracking resumes on the following frame.
				if (state == State.Start || state == State.Hold)
					state = State.End;
				else
				{
					Ray ray = cameraToCheck.ScreenPointToRay (pos);
					RaycastHit hit;

					if (Physics.Raycast (ray, out hit, Mathf.Infinity))
					{
						// Moving onto a new object ends hover on the old list before starting it
						// on the new one. Coming back to the same object after a press restarts it
						// with HoverStart.
						if (hoverObj != hit.collider.gameObject)
						{
							//not the same as the last hover object
							HoverEnd ();
							hoverObj = hit.collider.gameObject; //set new hover object
							HoverStart ();
						}

						//it's still the same hover object
						else if (state != State.Hover)
						{
							HoverStart ();
						}
						else
							Hover ();

						state = State.Hover;
					}
					else
					{
						if (state == State.Hover)
							HoverEnd ();
						state = State.None;
					}
				}

				// The wheel is read only while no button is held. Consecutive scrolling frames add
				// up, so a 0.1 step gives -5 each frame, and a still frame resets it to 0.
				float scroll = Input.GetAxis ("Mouse ScrollWheel");

				if (scroll != 0)
					scrollDelta -= scroll * mouseScrollSensitivity;
				else
					scrollDelta = scroll;
			}
		}

		static void Down ()
		{
			if (downObj == null)
				return;

			// Gathers IClickables on downObj and all its children, children first.
			downCalls = General.GetAllClassesInChilds<IClickable> (downObj.transform);

			foreach (IClickable clickable in downCalls)
			{
				clickable.Down ();
			}
		}

		static void Drag ()
		{
			if (downCalls == null || downCalls.Count == 0)
				return;

			foreach (IClickable clickable in downCalls)
			{
				clickable.Drag ();
			}
		}

		static void Click ()
		{
			if (downCalls == null || downCalls.Count == 0)
				return;

			foreach (IClickable clickable in downCalls)
			{
				clickable.Click ();
			}
		}

		static void Up ()
		{
			if (downCalls == null || downCalls.Count == 0)
				return;

			foreach (IClickable clickable in downCalls)
			{
				clickable.Up ();
			}
			// Cleared so Drag or Click without a new Down does nothing.
			downCalls = null;
		}

		static void HoverStart ()
		{
			if (hoverObj == null)
				return;

			hoverCalls = General.GetAllClassesInChilds<IClickable> (hoverObj.transform);

			foreach (IClickable clickable in hoverCalls)
			{
				clickable.HoverStart ();
			}
		}

		static void Hover ()
		{
			if (hoverCalls == null || hoverCalls.Count == 0)
				return;

			foreach (IClickable clickable in hoverCalls)
			{
				clickable.Hover ();
			}
		}

		static void HoverEnd ()
		{
			if (hoverCalls == null || hoverCalls.Count == 0)
				return;
			
			foreach (IClickable clickable in hoverCalls)
			{
				clickable.HoverEnd ();
			}
			// Cleared so Hover does nothing until the next HoverStart.
			hoverCalls = null;
		}
	}
}
