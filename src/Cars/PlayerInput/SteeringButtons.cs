/*
 * Two hold areas drive a steering factor that moves toward -1, 1 or 0 at a fixed rate per real
 * second instead of jumping. Left wins when both areas are held. Elapsed time comes from
 * realtimeSinceStartup, so it does not depend on Time.timeScale.
 */
using UnityEngine;
using GameUI;

namespace Cars.PlayerInput
{
	[System.Serializable]
	public class SteeringButtons : ISteeringMechanism {

		public SimpleRepeatArea steeringButtonLeft;
		public SimpleRepeatArea steeringButtonRight;

		private float currentValue;
		private float targetValue;
		private float lastTargetValueChangedTime;
		private float lastUpdateTime;

		public void Show() {
			steeringButtonLeft.gameObject.SetActive (true);
			steeringButtonRight.gameObject.SetActive (true);
		}

		public void Hide() {
			steeringButtonLeft.gameObject.SetActive (false);
			steeringButtonRight.gameObject.SetActive (false);
		}

		float changeSpeed {
			get {
				// The wheel centres at 1.5 per second and turns at 0.75 per second. From 0, full
				// lock takes about 1.33 s; from full lock, the return to centre takes about 0.67
				// s.
				return targetValue == 0.0f ? 1.5f : 0.75f;
			}
		}

		public float CalculateSteeringFactor() {
			if (steeringButtonLeft == null || steeringButtonRight == null)
				return 0.0f;

			if (steeringButtonLeft.pressed) {
				targetValue = -1;
			} else if (steeringButtonRight.pressed) {
				targetValue = 1;
			} else {
				targetValue = 0;
			}

			SmoothCurrentValue ();

			return currentValue;
		}

		void SmoothCurrentValue() {
			float currentTime = Time.realtimeSinceStartup;
			float deltaTime = currentTime - lastUpdateTime;
			// The timestamp is refreshed before the early return, so time spent already at the
			// target is not counted in the next step.
			lastUpdateTime = currentTime;

			if (currentValue == targetValue)
				return;

			if (currentValue < targetValue) {
				// Min and Max stop the value at the target instead of overshooting it.
				currentValue = Mathf.Min (currentValue + deltaTime * changeSpeed, targetValue);
			} else {
				currentValue = Mathf.Max (currentValue - deltaTime * changeSpeed, targetValue);
			}
		}
	}
}
