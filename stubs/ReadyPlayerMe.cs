// Stand-in for the Ready Player Me SDK's VoiceHandler: plays the avatar's voice through the AudioSource on its object.
using UnityEngine;

namespace ReadyPlayerMe.AvatarLoader
{
    public class VoiceHandler : MonoBehaviour
    {
        public AudioClip AudioClip { get; set; }

        public void PlayAudioClip(AudioClip audioClip)
        {
            AudioClip = audioClip;
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
