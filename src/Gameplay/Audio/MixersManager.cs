/*
 * Holds the audio mixer groups for cars and the player's car.
 */
using Common.Managers;
using UnityEngine.Audio;

namespace Gameplay.Audio
{
    public class MixersManager : Manager
    {
        public AudioMixerGroup carMixerGroup;
        public AudioMixerGroup playerCarMixerGroup;
    }
}
