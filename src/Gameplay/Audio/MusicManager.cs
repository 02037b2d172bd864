using Common.Managers;
using UnityEngine;

namespace Gameplay.Audio
{
    /// <summary>
    /// The menus' music, played by its looping source.
    /// </summary>
    public class MusicManager : Manager
    {
        public AudioSource musicSource;

        public bool IsPlaying()
        {
            return musicSource.isPlaying;
        }

        public void Play()
        {
            musicSource.Play();
        }
    }
}
