/*
 * Holds the master audio mixer group as a scene manager.
 */
using Common.Managers;
using UnityEngine.Audio;

namespace Gameplay.Audio
{
    public class SoundsManager : Manager
    {
        public AudioMixerGroup masterMixerGroup;
    }
}
