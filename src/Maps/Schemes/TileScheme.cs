/*
 * Tile instances need no preparation beyond spawning; the override does nothing.
 */
using Cars;
using Cars.Skeletons;
using Common.Utils;
using Gameplay;
using UnityEngine;
using Assets.Scripts.Utils;

namespace Maps.Schemes
{
	public class TileScheme : Scheme
	{
		protected override void PrepareGameModeInstance(GameObject instance)
		{
		}
	}
}
