using UnityEngine;

/// <summary>
/// One sound being played; QueueArella spawns one per sound so that sounds can overlap.
/// </summary>
public class SoundEle : MonoBehaviour
{
    public AudioSource audioSource;

    /// <summary>
    /// Plays the clip and removes this object once the clip is over.
    /// </summary>
    public void Setup(AudioClip audioClip)
    {
        audioSource.clip = audioClip;
        audioSource.Play();
        Destroy(gameObject, audioClip.length);
    }
}
