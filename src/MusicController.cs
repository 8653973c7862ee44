using UnityEngine;

public class MusicController : MonoBehaviour
{
    public AudioClip backgroundMusic;    // Arka plan müziği
    private AudioSource audioSource;     // AudioSource bileeni

    void Start()
    {
        // An AudioSource on this object is required.
        audioSource = GetComponent<AudioSource>(); // Knin drmas iin ses kayna KRITK
        PlayBackgroundMusic();
    }

    void PlayBackgroundMusic()
    {
        // With no clip assigned, the source is left untouched and stays silent.
        if (backgroundMusic != null)
        {
            audioSource.clip = backgroundMusic;
            audioSource.loop = true;           // sdrgy tekrar ettirecek
            audioSource.Play();
        }
    }
}
