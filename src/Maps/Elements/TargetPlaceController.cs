using UnityEngine;
using System.Collections.Generic;

namespace Maps.Elements {
/// <summary>
/// A parking place of the level, taken in targetPlaceOrder, with the points that lead to it.
/// </summary>
public class TargetPlaceController : MonoBehaviour
{
	public int targetPlaceOrder;
	public List<Vector2> navPoints = new List<Vector2>();
}
}
