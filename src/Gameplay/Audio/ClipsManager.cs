/*
 * Maps each GameSound to an AudioClip through a list set in the inspector. GetClipFor returns the
 * first entry whose sound matches, so a duplicate entry is never reached, and null when none
 * matches.
 */
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;

namespace Gameplay.Audio
{
    /// <summary>
    /// The clip of each game sound.
    /// </summary>
    public class ClipsManager : Manager
    {
        [System.Serializable]
        public class GameSoundClip
        {
            public GameSound sound;
            public AudioClip clip;
        }

        public List<GameSoundClip> clips = new List<GameSoundClip>();

        public AudioClip GetClipFor(GameSound sound)
        {
            foreach (var soundClip in clips)
            {
                if (soundClip.sound == sound)
                {
                    return soundClip.clip;
                }
            }
            return null;
        }
    }
}
