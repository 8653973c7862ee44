using UnityEngine;

/// <summary>
/// The St. Patrick goat panel. STInteractionWithGoat asks it whether its own audio is still playing
/// before starting another interaction sound.
/// </summary>
public class StPatrickPanelManager : MonoBehaviour
{
    private AudioSource audioSource;

    public bool IsAudioPlaying()
    {
        // Taken on first use, because the panel may be asked right after it is first activated.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // Without an AudioSource on the panel nothing can be playing.
        return audioSource != null && audioSource.isPlaying;
    }
}
