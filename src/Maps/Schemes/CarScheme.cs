/*
 * Prepares a spawned car by calling Prepare on its Skeleton with no preparation steps.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{
	public class CarScheme : Scheme
	{
		protected override void PrepareGameModeInstance(GameObject instance)
		{
			var skeleton = instance.GetComponent<Skeleton>();
			skeleton.Prepare();
		}
	}
}
