/*
 * Drives the engine sound of the AudioSource on the same object: Play and Stop start and stop it,
 * and SetSoundPitch turns thrust into pitch.
 */
using UnityEngine;

namespace Dordevel.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class EngineAudioController : MonoBehaviour
    {
        [Header("Pitch settings")]
        [SerializeField] private float minPitch = 1f;
        [SerializeField] private float maxPitch = 2f;

        private AudioSource audioSource;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void Play()
        {
            audioSource.Play();
        }

        public void Stop()
        {
            audioSource.Stop();
        }

        public void SetSoundPitch(float aThrust)
        {
            // Lerp clamps thrust to 0..1; with the default range, 0.5 gives a pitch of 1.5.
            audioSource.pitch = Mathf.Lerp(minPitch, maxPitch, aThrust);
        }
    }
}
