/*
 * Makes a prepared skeleton into a player car. It turns on lights and slip effects, turns off the
 * alarm, turns on driving lights and sets which wheels accelerate. Defaults give input, camera and
 * rear-wheel drive.
 */
namespace Cars.Skeletons {
	public class PreparePlayerCar : PrepareStrategy {

		private bool allowPlayerInput, allowCamera;
		private CarWheels.AccelerationType accelerationType;

		public PreparePlayerCar(bool allowPlayerInput = true, bool allowCamera = true, 
			CarWheels.AccelerationType accelerationType = CarWheels.AccelerationType.BACK_WHEELS) {
			
			this.allowPlayerInput = allowPlayerInput;
			this.allowCamera = allowCamera;
			this.accelerationType = accelerationType;
		}

		public override void Prepare(Car car) {
			car.lights.enabled = true;
			car.slipEffects.enabled = true;

			// Skeleton turns these off before strategies run, so false here leaves them off.
			if(allowPlayerInput) car.playerInput.enabled = true;
			if(allowCamera) car.carCamera.enabled = true;

			car.carConfig.hasAlarm = false;
			car.carConfig.hasDrivingLights = true;

			car.carConfig.accelerationType = accelerationType;
		}
	}
}
