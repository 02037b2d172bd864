/*
 * Turns an on-screen wheel image by following the finger's angle around the wheel area and eases
 * it back upright after release. The steering factor is read from the image's current z rotation.
 * While the area is held, changes in touch angle build up a target angle in 0 to 360, and the
 * image closes half the gap to it on each call. The target is held at 179 or 181 so the wheel
 * cannot pass the bottom. After release, the image eases from the last target back to 0 or 360
 * over wheelReturnDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Utils;
using GameUI;

namespace Cars.PlayerInput
{
	// This type of steering requires player to touch the wheel and left the finger in the place
	// he touched. Steering will be like a wheel of a vehicle which has max 180 degree turn.
	[System.Serializable]
	public class SteeringWheel180 : ISteeringMechanism {

		[HideInInspector]
		public Image steeringWheelImage;
		[HideInInspector]
		public SimpleRepeatButton steeringWheelArea;

		public EaseType wheelReturnEaseType = EaseType.OutBack;
		public float wheelReturnDuration = 1.0f;

		/// <summary>
		/// The previous touch angle. Only differences from it turn the wheel, so the wheel does not
		/// jump to where the finger lands.
		/// </summary>
		private float lastTouchAngle;
		private bool rotating;
		private float rotationEndTime;
		private float currentTargetWheelAngle;

		private Vector3 lastTouchScreenPos;

		public void Show() {
			steeringWheelArea.gameObject.SetActive (true);
			steeringWheelImage.gameObject.SetActive (true);
		}

		public void Hide() {
			steeringWheelArea.gameObject.SetActive (false);
			steeringWheelImage.gameObject.SetActive (false);
		}

		public float CalculateSteeringFactor () {
			if (steeringWheelArea == null || steeringWheelImage == null)
				return 0.0f;

			if (steeringWheelArea.pressed) {
				if (!rotating) {
					StartRotation ();
				}
				UpdateRotating ();
			} else {
				if (rotating) {
					EndRotation ();
				}
				UpdateNotRotating ();
			}

			return GetCurrentSteerFactor ();
		}

		private void StartRotation() {
			rotating = true;

			ApplyTouchStartToWheelAngle ();
		}

		private void UpdateRotating() {
			ApplyTouchToWheelAngle ();
			
			// A LerpAngle factor of 0.5 moves halfway along the shortest arc on each call, so the
			// image trails the finger smoothly.
			float angle = Mathf.LerpAngle (steeringWheelImage.transform.eulerAngles.z, currentTargetWheelAngle, 0.5f);
			steeringWheelImage.transform.eulerAngles = Vector3.forward * angle;
		}

		private void EndRotation() {
			rotating = false;
			// The start time of the return ease used by UpdateNotRotating.
			rotationEndTime = Time.realtimeSinceStartup;
		}

		private void UpdateNotRotating() {
			// A target below 180 eases back to 0 and any other target eases to 360, so the return
			// never crosses 180. Example: 300 eases up to 360 rather than down through 180.
			float target = currentTargetWheelAngle < 180 ? 0 : 360;

			// Elapsed real time as a fraction of wheelReturnDuration: 0 at release and 1 once the
			// duration has passed.
			float timePassed = (Time.realtimeSinceStartup - rotationEndTime) / wheelReturnDuration;
			steeringWheelImage.transform.eulerAngles = Vector3.forward * Easing.Ease (wheelReturnEaseType,
				currentTargetWheelAngle, target, timePassed);
		}

		private void ApplyTouchStartToWheelAngle() {
			float angle = GetCurrentTouchAngle ();
			lastTouchAngle = angle;

			// The target starts from the image's current angle, so grabbing the wheel during a
			// return continues from where it is.
			currentTargetWheelAngle = steeringWheelImage.transform.eulerAngles.z;
		}

		private void ApplyTouchToWheelAngle() {
			float touchAngle = GetCurrentTouchAngle ();
			// DeltaAngle returns the signed shortest difference, so moving from 359 to 1 counts as
			// +2, not -358.
			float diff = Mathf.DeltaAngle (lastTouchAngle, touchAngle);

			float currentWheelAngleTarget = currentTargetWheelAngle + diff;

			// preventing changin sign when rotating 180
			if (currentTargetWheelAngle > 90 && currentTargetWheelAngle < 180 && currentWheelAngleTarget > 179 && diff > 0) {
				currentWheelAngleTarget = 179;
			}
			if (currentTargetWheelAngle > 180 && currentTargetWheelAngle < 270 && currentWheelAngleTarget < 181 && diff < 0) {
				currentWheelAngleTarget = 181;
			}

			// Repeat wraps the target into 0 to 360, so -10 becomes 350.
			currentTargetWheelAngle = Mathf.Repeat(currentWheelAngleTarget, 360);
			lastTouchAngle = touchAngle;
		}

		private float GetCurrentTouchAngle() {
			Vector3 screenPos = GetTouchScreenPos();

			Vector2 localCursor;
			// A null camera treats the canvas as screen-space overlay when converting the touch
			// point.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(steeringWheelArea.rectTransform, screenPos, null, out localCursor);

			float angle = Mathf.Atan2( localCursor.y, localCursor.x ) * Mathf.Rad2Deg;
			// Atan2 puts 0 at the right. Subtracting 90 and wrapping negatives puts 0 straight up,
			// with angles growing counterclockwise; a touch at the left edge gives 90.
			angle -= 90;
			if (angle < 0)
				angle += 360;

			return angle;
		}

		private Vector3 GetTouchScreenPos() {
			// Looks for the finger that pressed the area. If it is not found, the last known
			// position is reused.
			foreach (var touch in Input.touches) {
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && touch.fingerId == steeringWheelArea.fingerId) {
					lastTouchScreenPos = touch.position;
					break;
				}
			}

			return lastTouchScreenPos;
		}

		private float GetCurrentSteerFactor() {
			float angle = steeringWheelImage.transform.eulerAngles.z;
			// Maps angles above 180 to negatives, so 90 gives -0.5 and 270 gives 0.5. The 179 and
			// 181 stops keep the factor just inside -1 to 1.
			if (angle > 180)
				angle -= 360;

			return -angle / 180f;
		}
	}
}
