/*
 * Steers by the device's sideways tilt, read straight from the accelerometer's x value, with no
 * on-screen controls.
 */
using UnityEngine;

namespace Cars.PlayerInput
{
	[System.Serializable]
	public class SteeringGyro : ISteeringMechanism {

		public void Show() { }

		public void Hide() { }

		public float CalculateSteeringFactor() {
			return Input.acceleration.x;
		}
	}
}
