/*
 * Turns on the car's upgrades component and copies the four visual upgrade levels into its config.
 * Skeleton turns that component off before strategies run, so only cars given this step show
 * upgrades.
 */
using Cars.Upgrades;

namespace Cars.Skeletons {

	public class PrepareVisualUpgrades : PrepareStrategy {

		private UpgradesConfig upgradesConfig;

		public PrepareVisualUpgrades(UpgradesConfig upgradesConfig) {
			this.upgradesConfig = upgradesConfig;
		}

		public override void Prepare (Car car) {
			car.upgrades.enabled = true;

			car.carConfig.visualBrakes = upgradesConfig.visualBrakes;
			car.carConfig.visualControlability = upgradesConfig.visualControlability;
			car.carConfig.visualDurability = upgradesConfig.visualDurability;
			car.carConfig.visualSpeed = upgradesConfig.visualSpeed;
		}
	}
}
