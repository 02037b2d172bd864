/*
 * Sets up a traffic NPC car: lights and driving lights on, no alarm, simple AI on.
 */
namespace Cars.Skeletons {
	public class PrepareTrafficNPCCar : PrepareStrategy {
		public PrepareTrafficNPCCar() { }

		public override void Prepare (Car car) {
			car.lights.enabled = true;

			car.carConfig.hasAlarm = false;
			car.carConfig.hasDrivingLights = true;

			car.simpleAIInput.enabled = true;
		}
	}
}
