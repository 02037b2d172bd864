/*
 * Configures a parked NPC car. The Skeleton's visual prefab is chosen first: a random one of
 * carSize when no name is given, otherwise the named one of that size. Prepare then runs with the
 * parked-NPC and starting-damage steps.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{
	public class NPCCarScheme : Scheme
	{
		public float startingDamages = 0f;
		public VisualisationsLoader.Size carSize;
		public string visualisationPrefabName = string.Empty;

		protected override void PrepareGameModeInstance(GameObject instance)
		{
			var skeleton = instance.GetComponent<Skeleton>();
			if (string.IsNullOrEmpty(visualisationPrefabName))
			{
				if (skeleton == null)
				{
					Debug.LogWarning("what the fuck");
				}
				skeleton.visualisationPrefab = VisualisationsLoader.GetRandomVisualisation(carSize);
			}
			else
			{
				skeleton.visualisationPrefab = VisualisationsLoader.GetVisualisation(visualisationPrefabName, carSize);
			}

			// visualisationPrefab must already be set when Prepare runs, so the order of these
			// steps matters.
			skeleton.Prepare(
				new PrepareParkedNPCCar(),
				new PrepareDamagedCar(startingDamages)
			);

			base.PrepareGameModeInstance(instance);
		}
	}
}
