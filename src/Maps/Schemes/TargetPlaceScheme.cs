/*
 * Hands the target order and the navigation points to the spawned TargetPlaceController.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{

	public class TargetPlaceScheme : Scheme
	{
		public int targetPlaceOrder;

		public List<Vector2> navPoints;

		public int grabbedNavPointIndex = -1;

		protected override void PrepareGameModeInstance(GameObject instance)
		{
			var controller = instance.GetComponent<Elements.TargetPlaceController>();
			controller.targetPlaceOrder = targetPlaceOrder;
			// Gives the controller its own copy of the list; navPoints must not be null.
			controller.navPoints = new List<Vector2>(navPoints);
		}
	}
}
