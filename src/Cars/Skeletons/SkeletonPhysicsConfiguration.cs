/*
 * Derives a car's upgradable physics values by lerping each between a worst and a best
 * configuration, then copies them into the car's carConfig through Apply. Speed drives both top
 * speed and motor power, and controlability drives both steer angle and sideway friction.
 */
using Cars.Upgrades;
using UnityEngine;

namespace Cars.Skeletons {

	/// <summary>
	/// The physics values of CarInstanceConfig that upgrades change.
	/// </summary>
	[System.Serializable]
	public class SkeletonPhysicsConfiguration {

		/// <summary>
		/// A float, so an int level divided by it keeps its fraction instead of truncating to 0.
		/// </summary>
		private const float MAX_UPGRADE_LEVEL = 7f;

		public float maxSpeed;
		public float baseMotorPower;
		public float baseBrakesPower;
		public float maxSteerAngle;
		public float lifeMultiplier;
		public float sidewayFrictionStiffness;

		/// <summary>
		/// Each value goes from worst at level 0 to best at level 7 of its upgrade.
		/// </summary>
		public static SkeletonPhysicsConfiguration ConstructInterpolated(SkeletonPhysicsConfiguration worst,
			SkeletonPhysicsConfiguration best, UpgradesConfig upgrades) {

			// Mathf.Lerp clamps these factors to 0..1, so a level above 7 still gives the best
			// value. Example: speed 3, with maxSpeed worst 20 and best 34, gives 20 + 14 × 3/7 =
			// 26.
			float speedFactor = upgrades.speed / MAX_UPGRADE_LEVEL;
			float brakesFactor = upgrades.brakes / MAX_UPGRADE_LEVEL;
			float controlabilityFactor = upgrades.controlability / MAX_UPGRADE_LEVEL;
			float durabilityFactor = upgrades.durability / MAX_UPGRADE_LEVEL;

			SkeletonPhysicsConfiguration config = new SkeletonPhysicsConfiguration ();
			config.maxSpeed = Mathf.Lerp (worst.maxSpeed, best.maxSpeed, speedFactor);
			config.baseMotorPower = Mathf.Lerp (worst.baseMotorPower, best.baseMotorPower, speedFactor);
			config.baseBrakesPower = Mathf.Lerp (worst.baseBrakesPower, best.baseBrakesPower, brakesFactor);
			config.maxSteerAngle = Mathf.Lerp (worst.maxSteerAngle, best.maxSteerAngle, controlabilityFactor);
			config.sidewayFrictionStiffness = Mathf.Lerp (worst.sidewayFrictionStiffness, best.sidewayFrictionStiffness, controlabilityFactor);
			config.lifeMultiplier = Mathf.Lerp (worst.lifeMultiplier, best.lifeMultiplier, durabilityFactor);
			return config;
		}

		public void Apply(Car car) {
			car.carConfig.maxSpeed = maxSpeed;
			car.carConfig.baseMotorPower = baseMotorPower;
			car.carConfig.baseBrakesPower = baseBrakesPower;
			car.carConfig.maxSteerAngle = maxSteerAngle;
			// CarDamages reads lifeMultiplier only in ConstructDamagesInfo, so a new value changes
			// the car's life only when that runs after Apply.
			car.carConfig.lifeMultiplier = lifeMultiplier;
			car.carConfig.sidewayFrictionStiffness = sidewayFrictionStiffness;
		}
	}
}
