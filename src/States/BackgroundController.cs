/*
 * A MonoBehaviour whose only member, Awake, has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class BackgroundController : MonoBehaviour
    {
        private void Awake()
        {
        }
    }
}
