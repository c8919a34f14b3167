/*
 * Runs transform animations as coroutines that share static state. animatingObjects maps each
 * moving transform to a cancel flag, animating stays true until that map empties, and percentage
 * holds the eased progress the step helpers read. Starting ToPosRot or ToTarget on a transform
 * already in the map sets its flag and waits until the older coroutine removes its entry, then
 * registers itself. ToPosRot picks one of three per-frame step helpers from its arguments, while
 * ToTarget lerps linearly toward a target pose read live each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Lanneza
{
	public partial class Animate {
		/// <summary>
		/// Set when any animation registers and cleared only when the last entry leaves
		/// animatingObjects.
		/// </summary>
		public static bool animating = false;
		/// <summary>
		/// Global, not per animation: each ToPosRot frame writes it just before calling a step
		/// helper, which reads it in the same frame.
		/// </summary>
		public static float percentage = 0;
		public enum Direction { None, Left, Right};

		/// <summary>
		/// A false value means running and true means cancel requested. The owning coroutine
		/// removes its entry when it stops, and new starters poll for that removal.
		/// </summary>
		public static Dictionary<Transform, bool> animatingObjects = new Dictionary<Transform, bool> ();
		static bool debug = false;

		static bool alternateLineColor = false;

		/// <summary>
		/// To the position and rotation.
		/// </summary>
		/// <returns>The position rotation.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="newPosition">New position.</param>
		/// <param name="newRotation">New rotation.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="rotateAround">Rotate around.</param>
		/// <param name="rotateDir">Rotate dir.</param>
		public static IEnumerator ToPosRot(Transform obj, Vector3 newPosition, Vector3 newRotation, float duration, Vector3 rotateAround = default(Vector3), Direction rotateDir = Direction.None, Transform lookAtTarget = null)
		{
			if (animatingObjects.ContainsKey (obj)) {
				Debug.LogWarning ("Wanted to start the animation of " + obj.name + " to position " + newPosition + ", but it's already animating. Cancel the old one");
				animatingObjects[obj] = true; // cancel
				// The old loop sees the flag on its next frame, breaks, and removes its key, which
				// ends this wait.
				while (animatingObjects.ContainsKey (obj)) { // wait til animation is cancelled so we can start again
					yield return null;
				}
			}
			
			float currentAniTime = 0;
			percentage = 0;
			Vector3 startPos = obj.position;
			Quaternion startRot = obj.rotation;
			
			// RoofViewRotation may rewrite newRotation and rotateAround by ref, so the distance
			// and angle below are measured against the adjusted targets.
			if (rotateDir != Direction.None) {
				RoofViewRotation(obj, newPosition, ref newRotation, ref rotateAround);
			}

			float distance = Vector3.Distance (obj.position, newPosition);
			// Besides the close-enough test, this angle is the total sweep AnimateWithRotateAround
			// spreads over the animation.
			float rotationDifference = Quaternion.Angle(obj.rotation, Quaternion.Euler(newRotation));
			float lookatRotationDifference = 0f;
			if (lookAtTarget != null) {
				Quaternion lookRot = Quaternion.LookRotation(lookAtTarget.position - obj.position, lookAtTarget.up);
				lookatRotationDifference = Quaternion.Angle (lookRot, obj.rotation);
			}
			
			Debug.Log (string.Format ("We want to start animating: \r\n                {0}({1})\r\n                newPos: {2}\r\n                newRot : {3}\r\n                duration : {4}\r\n                rotateAround : {5}\r\n                rotateDir : {6}\r\n                lookAt: {7}\r\n                lookAtName: {8}\r\n                Distance: {9}",
			                          obj.name, obj.position, newPosition, newRotation, duration, rotateAround, rotateDir, lookAtTarget != null ? lookAtTarget.position.ToString () : "Null", 
			                          lookAtTarget != null ? lookAtTarget.name : "Null", distance));
			
			animating = true;
			animatingObjects.Add (obj, false);
			
			// Do nothing if the position and the rotation to reach are (almost) the same.
			if (distance < 1 && (lookAtTarget != null ? lookatRotationDifference : rotationDifference) < 1) { 
				Debug.Log ("Don't animate, close enough");
				animatingObjects [obj] = true;
			}
			
			// The first step runs on the next frame, with currentAniTime still 0.
			yield return null;

			// the animation code
			while (true)
			{
				if (animatingObjects[obj]) { // someone stopped this animation
					break;
				}
				
				// A zero duration goes straight to the end.
				float normalizedTime = duration > 0 ? Mathf.Clamp (currentAniTime / duration, 0f, 1f) : 1f;
				float easedPercentage = SineEaseInOutPercentage(normalizedTime);

				percentage = easedPercentage;

				if (debug) {
					Debug.DrawLine (Vector3.forward * normalizedTime, Vector3.forward * normalizedTime + Vector3.up * easedPercentage,
					               Color.green, duration * 2);
				}
				
				// A zero rotateAround counts as no pivot. When both a pivot and lookAtTarget are
				// given, the pivot branch runs and the look-at target is ignored.
				if (rotateAround == default(Vector3) && lookAtTarget == null) {
					AnimateStraightForward(obj, newPosition, newRotation, startPos, startRot);
				} else if (rotateAround != default(Vector3)) {
					AnimateWithRotateAround(obj, rotateAround, rotateDir, startPos, startRot, rotationDifference, newPosition);
				} else if (lookAtTarget != null) {
					AnimateWithLookAt (obj, newPosition, lookAtTarget, startPos, startRot, newRotation, lookatRotationDifference);
				}
				// The loop ends after the step at 1, so the last step lands on the target.
				if (Mathf.Approximately (normalizedTime, 1f)) {
					break;
				}

				// Time advances after the step, so the first frame applies t = 0, and the clamp
				// guarantees a final step at exactly t = 1.
				currentAniTime += Time.deltaTime;
				yield return null;
			}
			
			// True here means the loop broke on the flag, which includes the close-enough case and
			// a cancel from a newer start.
			if (animatingObjects[obj]) {
				Debug.LogWarning ("Stopped the animation of " + obj.name + " because it was cancelled. Stopped at " + currentAniTime);
			} else if (debug) {
				Debug.Log ("Animation of " + obj.name + " is done! (" + currentAniTime + ", p: "+percentage+") ="+ TransformHelper.ToString2(obj.position) + 
				           ", " + TransformHelper.ToString2(obj.eulerAngles) +
				           ", should be " + TransformHelper.ToString2(newPosition) +", "+ TransformHelper.ToString2(newRotation));
			}
			
			// Removing the entry releases any waiting starter. animating is cleared only when no
			// other transform remains in the map.
			if (animatingObjects.ContainsKey (obj))
				animatingObjects.Remove (obj);
			
			if (animatingObjects.Count == 0) {
				animating = false;
			}
		}

		/// <summary>
		/// Lerps from the captured start pose rather than the current one, so the pose depends on
		/// percentage alone and frame hiccups don't accumulate.
		/// </summary>
		static void AnimateStraightForward(Transform obj, Vector3 newPosition, Vector3 newRotation, Vector3 startPos, Quaternion startRot)
		{
			obj.position = Vector3.Lerp (startPos, newPosition, percentage);
			obj.rotation = Quaternion.Lerp (startRot, Quaternion.Euler (newRotation), percentage);
		}

		/// <summary>
		/// Resets to the start pose each frame, then turns the object around the world-up axis
		/// through the pivot by rotationDifference × percentage. Left turns positive and Right
		/// negative. For example, a 90 degree difference at percentage 0.5 turns 45 degrees. Height
		/// is lerped separately so the orbit stays level while y moves.
		/// </summary>
		static void AnimateWithRotateAround (Transform obj, Vector3 rotateAround, Direction rotateDir, 
		                                     Vector3 startPos, Quaternion startRot, float rotationDifference, Vector3 newPosition)
		{
			obj.position = startPos;
			obj.rotation = startRot;
			
			if (rotateDir == Direction.Left) {
				obj.RotateAround (rotateAround, Vector3.up, rotationDifference * percentage);
			} else if (rotateDir == Direction.Right) {
				obj.RotateAround (rotateAround, Vector3.up, -rotationDifference * percentage);				
			}
			
			float newHeight = Mathf.Lerp (startPos.y, newPosition.y, percentage);
			obj.position = new Vector3 (obj.position.x, newHeight, obj.position.z);
		}

        #region LookAnimation
        /// <summary>
        /// Moves along the straight line at the sine-eased percentage, then overwrites the shared
        /// percentage with 1-(1-p)^10 for the rotation; p = 0.5 gives about 0.999. x is 1-0.02^10,
        /// effectively 1, so the scaling barely changes that value and the clamp keeps it within
        /// 0..1. The overwritten percentage stays until ToPosRot assigns it again next frame.
        /// </summary>
        static void AnimateWithLookAt(Transform obj, Vector3 newPosition, Transform lookAtTarget,
		                              Vector3 startPos, Quaternion startRot, Vector3 newRotation, float lookatRotationDifference)
		
        {
            float easingCoef = 10f;
            Vector3 old = obj.position;
            obj.position = Vector3.Lerp(startPos, newPosition, percentage);

            if (debug)
            {
                alternateLineColor = !alternateLineColor;
                Debug.DrawLine(old, newPosition, alternateLineColor ? Color.red : Color.blue, 5);
            }
            percentage = 1 - Mathf.Pow(1 - percentage, easingCoef);
            float x = 1 - Mathf.Pow(0.02f, easingCoef);
            float continuousCoefficient = 1f / x;
            if (continuousCoefficient == float.NaN || continuousCoefficient == float.NegativeInfinity || continuousCoefficient == float.PositiveInfinity)
            {
                continuousCoefficient = 1;
            }
            percentage *= continuousCoefficient;
            percentage = Mathf.Clamp(percentage, 0f, 1f);

            // Aims from the already moved position, so the goal rotation tracks the object's path.
            // When the starting difference is 2 degrees or less, the rotation snaps to it instead
            // of lerping.
            Quaternion lookRot2 = Quaternion.LookRotation(lookAtTarget.position - obj.position, lookAtTarget.up);
            Quaternion newRot = lookRot2;
            if (lookatRotationDifference > 2) {
				newRot = Quaternion.Lerp(startRot, lookRot2, percentage);
            }
            obj.rotation = newRot;
        }

        static void OrbitLookatAnimation(Transform obj, Vector3 newPosition, Vector3 newRotation, 
            Vector3 startPos, Quaternion startRot, Transform lookAtTarget)
        {
            Quaternion newRot = Quaternion.Lerp(startRot, Quaternion.Euler(newRotation), percentage);
            Vector3 newPos = Vector3.Lerp(startPos, newPosition, percentage);

            Quaternion lookRot = newRot;
            float multiply = Mathf.Clamp(percentage * 2, 0, 1);
            if (multiply < 1)
            {
                newRot = Quaternion.Lerp(newRot, lookRot, multiply);
            }
            else {
                newRot = lookRot;
            }
            obj.position = newPos;
            obj.rotation = newRot;
        }
        #endregion

        /// <summary>
        /// Animates a transform to a target transform.
        /// </summary>
        /// <returns>The target.</returns>
        /// <param name="obj">Object.</param>
        /// <param name="targetObj">Target object.</param>
        /// <param name="animationTime">Animation time.</param>
        public static IEnumerator ToTarget(Transform obj, Transform targetObj, float animationTime )
		{
			Vector3 startPos = Vector3.zero;
			Quaternion startRot = Quaternion.identity;
			float currentAniTime = 0f;
			if (animatingObjects.ContainsKey (obj)) {
				Debug.Log ("Called animation for " + obj.name + ", cancelling old animation");
				animatingObjects[obj] = true; // cancel

				while (animatingObjects.ContainsKey (obj)) { // wait til animation is cancelled so we can start again
					yield return null;
				}
			}
			
			animating = true;
			animatingObjects.Add (obj, false);

			currentAniTime = 0;
			startPos = obj.position;
			startRot = obj.rotation;
			Debug.Log ("Starting animation of " + obj.name + " from " + obj.position + " to " + targetObj.position + ", animatingObjects size:" + animatingObjects.Count);

			// Progress is linear from the captured start. The loop stops before reaching 1, so the
			// snap below provides the exact end pose, and an animationTime of 0 or less skips the
			// loop and snaps at once.
			while (currentAniTime < animationTime) {
				if (animatingObjects[obj]) { // someone stopped this animation
					Debug.Log ("Cancelling animation of " + obj.name);
					break;
				}
				
				Vector3 newPos = Vector3.Lerp (startPos, targetObj.position, currentAniTime / animationTime);
				Quaternion newRot = Quaternion.Lerp(startRot, targetObj.rotation, currentAniTime / animationTime);
				
				obj.position = newPos;
				obj.rotation = newRot;
				currentAniTime += Time.deltaTime;
				yield return null;
			}
			
			// Skipped after a cancel, leaving the object where its last frame put it.
			if (currentAniTime >= animationTime) {
				obj.position = targetObj.position;
				obj.rotation = targetObj.rotation;
			}
			animatingObjects.Remove(obj);
			if (animatingObjects.Count == 0) {
				animating = false;
			}
			Debug.Log ("Animation of " + obj.name + " is done, remove from list. New list size: " + animatingObjects.Count);
		}

		/// <summary>
		/// Checks whether the transform is animating.
		/// </summary>
		/// <returns><c>true</c>, if the transform is animating, <c>false</c> otherwise.</returns>
		/// <param name="obj">Object.</param>
		public static bool IsAnimating(Transform obj)
		{
			// True from registration until removal, including a cancelled animation that has not
			// yet exited; a starter still waiting for an old entry is not yet registered.
			return animatingObjects.ContainsKey (obj);
		}

		/// <summary>
		/// Maps 0..1 onto 0..1 with zero slope at both ends. For example, 0.25 gives
		/// 0.5*(1-cos(π/4)) ≈ 0.146, 0.5 gives 0.5, and 1 gives 1.
		/// </summary>
		public static float SineEaseInOutPercentage(float t)
		{
			return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
		}

	}
}
