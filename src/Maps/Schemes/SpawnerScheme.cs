/*
 * Copies this scheme's inspector settings onto the CarSpawner of the spawned instance, then runs
 * the base preparation. Velocity and delay default to a range of 10 to 12, and the steering curve
 * defaults to zero from 0 to 5.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{
	public class SpawnerScheme : Scheme
	{
		private const int MAX_PREPARED_CARS = 3;

		public Skeleton skeletonToSpawn;
		public VisualisationsLoader.Size sizeToSpawn;

		public MinMax velocityMinMax = new MinMax { min = 10, max = 12};
		public MinMax delayMinMax = new MinMax { min = 10, max = 12 };

		public AnimationCurve steeringCurve = AnimationCurve.Linear(0, 0, 5, 0);

		public float brakesPower = 0.5f;
		public int maxSpawns = int.MaxValue;
		public bool startStopped;
		public float startingDamages = 0f;

		protected override void PrepareGameModeInstance(GameObject instance)
		{
			// The prefab must carry a CarSpawner; otherwise GetComponent returns null and the
			// first assignment throws.
			var spawner = instance.GetComponent<Elements.CarSpawner>();
			spawner.velocityMinMax = velocityMinMax;
			spawner.delayMinMax = delayMinMax;
			spawner.steeringCurve = steeringCurve;
			spawner.maxSpawns = maxSpawns;
			spawner.brakesPower = brakesPower;
			spawner.startStopped = startStopped;
			spawner.startingDamages = startingDamages;
			spawner.skeletonToSpawn = skeletonToSpawn;
			spawner.sizeToSpawn = sizeToSpawn;

			base.PrepareGameModeInstance(instance);
		}
	}
}
