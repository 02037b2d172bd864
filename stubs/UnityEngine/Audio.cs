// Stand-in for the Unity engine: audio sources and clips (nothing is heard).
using System;
using UnityEngine.Audio;

namespace UnityEngine;

public class AudioClip : Object
{
    private float m_Length;

    public float length => m_Length;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public bool playOnAwake = true;
    public float spatialBlend;
    public AudioMixerGroup outputAudioMixerGroup;
    public float pitch = 1f, volume = 1f;
    public float panStereo;
    public float time;
    [NonSerialized] private bool playing;
    [NonSerialized] private float playedAt;

    // From Play until Stop, or until a non-looping clip's length has passed.
    public bool isPlaying => playing && clip != null && (loop || Time.time - playedAt < clip.length);

    public void Play()
    {
        playing = true;
        playedAt = Time.time;
    }

    public void Stop() => playing = false;

    internal override void OnAwake()
    {
        if (playOnAwake && clip != null)
            Play();
    }
}
