using UnityEngine;

namespace Maps {
/// <summary>
/// Empty component with no members or behaviour of its own.
/// </summary>
public class OptimizeThis : MonoBehaviour {

}
}
