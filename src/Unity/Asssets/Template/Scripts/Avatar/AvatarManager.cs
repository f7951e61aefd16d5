using ReadyPlayerMe.AvatarLoader;
using System;
using UnityEngine;

/// <summary>
/// Controls the actions and voice of the avatar.
/// </summary>
public class AvatarManager : MonoBehaviour
{
    [SerializeField] private VoiceHandler voice;
    [SerializeField] private Animator animatorController;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip message;
    public AudioClip Message { get => message; set => message = value; }


    /// <summary>
    /// Event that is raised when the avatar has finished speaking.
    /// </summary>
    public static event Action Muted;


    /// <summary>
    /// Starts the avatar's speaking animation and message, and sets a timer to stop the speaking after the message has finished playing.
    /// </summary>
    public void Speaking()
    {
        SetSpeakAnim(true);
        PlayMessage(Message);
        // The delay is the length of the clip audioSource holds once PlayMessage has run. A 3.5 s
        // clip calls Silence after 3.5 s.
        Invoke(nameof(Silence), audioSource.clip.length);
    }

    /// <summary>
    /// Starts the avatar's Clapping animation and message, and sets a timer to stop the Clapping after the message has finished playing.
    /// </summary>
    public void Clapping()
    {
        // Clapping leaves the Speak bool unchanged. Setting it to false in Silence therefore has
        // no effect after a clap.
        animatorController.SetTrigger("Clap");
        PlayMessage(Message);
        Invoke(nameof(Silence), audioSource.clip.length);
    }

    /// <summary>
    /// Plays the specified audio clip as the avatar's voice.
    /// </summary>
    /// <param name="message">The audio clip to be played.</param>
    private void PlayMessage(AudioClip message)
    {
        voice.PlayAudioClip(message);
    }

    /// <summary>
    /// Stops the avatar's speaking animation and raises the Muted event.
    /// </summary>
    private void Silence()
    {
        SetSpeakAnim(false);
        // Clearing both clips means a later Speaking or Clapping never reuses the previous
        // message.
        voice.AudioClip = null;
        audioSource.clip = null;
        // Muted is static, so every subscriber hears it whenever any avatar finishes.
        Muted?.Invoke();
    }

    /// <summary>
    /// Sets the speaking animation of the avatar.
    /// </summary>
    /// <param name="status">True if the avatar is speaking, false otherwise.</param>
    private void SetSpeakAnim(bool status)
    {
        animatorController.SetBool("Speak", status);
    }
}
