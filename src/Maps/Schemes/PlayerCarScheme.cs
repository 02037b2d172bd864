/*
 * Adds no preparation of its own; the base step it calls is empty too.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{
	public class PlayerCarScheme : Scheme
	{
		protected override void PrepareGameModeInstance(GameObject instance)
		{
			base.PrepareGameModeInstance(instance);
		}
	}
}
