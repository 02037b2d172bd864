using UnityEngine;
using UnityEngine.Audio;

namespace Common.Managers.Audio
{
    /// <summary>
    /// A one-shot sound played at a transform, heard from the camera.
    /// </summary>
    public class Sound
    {
        public enum EVolumeFrom { POSITION }
        public enum EPanStereoFrom { POSITION }

        /// <summary>
        /// Distance from the camera at which the sound can no longer be heard, and at which it is
        /// panned fully to one side.
        /// </summary>
        private const float HEARING_DISTANCE = 50f;

        public AudioClip clip;
        public AudioMixerGroup mixerGroup;
        public EVolumeFrom volumeFrom;
        public EPanStereoFrom panStereoFrom;

        public void Play(Transform at)
        {
            var soundGO = new GameObject("Sound " + clip.name);
            soundGO.transform.position = at.position;
            var source = soundGO.AddComponent<AudioSource>();
            source.clip = clip;
            source.outputAudioMixerGroup = mixerGroup;

            // The position in the camera's space: its distance sets the volume, its x the pan.
            Vector3 fromCamera = MonoBehaviourSingleton<CameraController>.get.transform.InverseTransformPoint(at.position);
            source.volume = Mathf.Clamp01(1f - fromCamera.magnitude / HEARING_DISTANCE);
            source.panStereo = Mathf.Clamp(fromCamera.x / HEARING_DISTANCE, -1f, 1f);

            source.Play();
            Object.Destroy(soundGO, clip.length);
        }
    }
}
