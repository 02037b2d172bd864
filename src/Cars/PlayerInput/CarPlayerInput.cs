/*
 * Each frame reads the keyboard axes. The active on-screen steering mechanism overrides steering
 * when it returns a nonzero value, and the go and brake buttons override throttle. The results go
 * to the CarInput base methods, and the engine pitch is set from speed. PrepareSteeringMechanism
 * must run before the first Update, because UpdateInput calls the mechanism without a null check.
 */
using UnityEngine;
using Gameplay;
using GameUI;

namespace Cars.PlayerInput {

	/////////////////////////////////////////////
	////////// Car Player Input           ///////
	/////////////////////////////////////////////

	// Handles player's input for the car
	// Chooses correct way of steering and calculates the factor

	[RequireComponent(typeof(Car))]
	[RequireComponent(typeof(CarWheels))]
	[RequireComponent(typeof(CarGears))]
	public class CarPlayerInput : CarInput {

		public SteeringWheel180 steeringWheel;
		public SteeringGyro steeringGyro;
		public SteeringButtons steeringButtons;

		private ISteeringMechanism steeringMechanism;

		[HideInInspector]
		public SimpleRepeatButton goButton;
		[HideInInspector]
		public SimpleRepeatButton brakeButton;

		protected override void Start() {
			base.Start ();
		}

		public void PrepareSteeringMechanism() {
			// Hides the previous mechanism's controls so that only one set is visible after a mode
			// change.
			if (steeringMechanism != null)
				steeringMechanism.Hide ();

			steeringMechanism = GetCurrentSteeringMechanism ();
			steeringMechanism.Show ();
		}

		private ISteeringMechanism GetCurrentSteeringMechanism() {
			switch (PlayerData.steeringMode) {
			case PlayerData.SteeringMode.WHEEL:
				return steeringWheel;
			case PlayerData.SteeringMode.BUTTONS:
				return steeringButtons;
			case PlayerData.SteeringMode.GYRO:
				return steeringGyro;
			}
			// Any mode not listed above falls back to the wheel.
			return steeringWheel;
		}
		
		void Update () {
			UpdateInput ();
			UpdateEngineSound ();
		}

		private void UpdateInput() {
			float steer = 0;
			float wheels = 0;

			wheels = Input.GetAxis ("Vertical");
			steer = Input.GetAxis ("Horizontal");

			float steeringWheelFactor = steeringMechanism.CalculateSteeringFactor ();

			if (steeringWheelFactor != 0) {
				steer = steeringWheelFactor;
			}

			if (goButton.pressed) wheels = 1;
			// Brake is checked after go, so holding both gives -1.
			if (brakeButton.pressed) wheels = -1;

			PrepareToChangeValues ();
			ApplyThrottleOrBrake (wheels);
			ApplySteeringAngle (steer);
		}

		private void UpdateEngineSound() {
			// Converts m/s to km/h. Example: at 20 m/s this gives 72, which against a maxSpeed of
			// 144 normalises to 0.5 before the pitch curve is evaluated.
			float carSpeedKmH = car.body.velocity.magnitude * 3.6f;
			
			// No pitch update is sent while any wheel is off the ground.
			if(car.slipEffects.allWheelsGrounded) {
				float carNormalizedSpeed = carSpeedKmH / skeletonConfig.bestPhysicsConfig.maxSpeed;
				float enginePitch = skeletonConfig.normalizedSpeedToEnginePitch.Evaluate( carNormalizedSpeed );
				car.PlayEngineSound (enginePitch);
			}
		}
	}
}
