/*
 * Empty marker component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Maps.Schemes {
public class SchemeTempChild : MonoBehaviour {

}
}
