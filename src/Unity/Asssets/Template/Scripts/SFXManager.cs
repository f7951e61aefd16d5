using UnityEngine;

/// <summary>
/// Script for managing sound effects.
/// </summary>
public class SFXManager : MonoBehaviour
{
    [SerializeField, Range(0.1f, 1)] private float sfxVolumeScale = 0.8f;

    [SerializeField] private AudioClip[] sfxClips;

    private AudioSource audioSource;

    private static SFXManager sfxInstance;

    /// <summary>
    /// When the object is enabled, gets its audio source.
    /// </summary>
    private void OnEnable()
    {
        // OnEnable runs before Start, so audioSource is set before this instance can be
        // registered.
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        if (sfxInstance == null)
        {
            sfxInstance = this;
        }
        else
        {
            // This destroys only the duplicate component, not its GameObject.
            Destroy(this);
        }      
    }

    /// <summary>
    /// Plays a sound effect.
    /// </summary>
    /// <param name="index">The index of the sound effect clip to play.</param>
    public static void PlaySFX(int index)
    {
        // PlaySFX needs a registered instance. Calls made before the first Start runs have none.
        sfxInstance.audioSource.PlayOneShot(sfxInstance.sfxClips[index], sfxInstance.sfxVolumeScale);
    }

}
