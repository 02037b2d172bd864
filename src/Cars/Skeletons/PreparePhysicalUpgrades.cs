/*
 * Sets the car's physics by interpolating between the skeleton's worst and best physics configs at
 * the given upgrade levels, then applies the result. Skeleton appends a default instance when none
 * is supplied.
 */
using Cars.Upgrades;
using UnityEngine;

namespace Cars.Skeletons {
	public class PreparePhysicalUpgrades : PrepareStrategy {

		private UpgradesConfig upgradesConfig;

		public PreparePhysicalUpgrades(UpgradesConfig upgradesConfig) {
			this.upgradesConfig = upgradesConfig;
		}

		public override void Prepare (Car car) {
			SkeletonPhysicsConfiguration worstConfig = car.skeletonConfig.worstPhysicsConfig;
			SkeletonPhysicsConfiguration bestConfig = car.skeletonConfig.bestPhysicsConfig;

			// create a version of the skeleton that suits current level 
			SkeletonPhysicsConfiguration finalConfig = SkeletonPhysicsConfiguration.ConstructInterpolated (worstConfig, bestConfig, upgradesConfig);

			finalConfig.Apply (car);
		}
	}
}
