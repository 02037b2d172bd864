/*
 * Sets up a parked NPC car: a coin flip decides its alarm and lights, driving lights are off, and
 * simple AI is on.
 */
using UnityEngine;
using System;

namespace Cars.Skeletons {
	public class PrepareParkedNPCCar : PrepareStrategy {
		public PrepareParkedNPCCar() { }

		public override void Prepare (Car car) {
			bool hasAlarm = UnityEngine.Random.value > 0.5f;

			car.lights.enabled = hasAlarm;
			car.carConfig.hasAlarm = hasAlarm;

			car.carConfig.hasDrivingLights = false;

			car.simpleAIInput.enabled = true;
		}
	}
}
