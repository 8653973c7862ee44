/*
 * Plays sound clips through a fixed ring of AudioSource children that Awake creates, so PlaySound
 * relies on Awake having run first. Each call takes the source at currentIndex, reuses it even if
 * it is still playing, and then advances the index round-robin. The PatrickExclusive channel first
 * stops two panel clips, and preventOverlap skips a clip that is already sounding. The channel
 * then picks 2D or 3D playback, and spider attacks reach PlaySound through an event that is
 * subscribed only while the component is enabled.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [Header("Pool Ayarları")]
    public int poolSize = 10;

    [Header("Ses Klipleri")]
    [Header("UI Sesleri")]
    public AudioClip buttonClickSound;
    public AudioClip pickupSound;
    public AudioClip envanterFullSound;
    public AudioClip teleportSound;
    public AudioClip levelUpSound;
    public AudioClip greenPotSound;
    public AudioClip swordSwingSound;
    public AudioClip takenDamageSound;
    public AudioClip interactionSound;

    public AudioClip stpatricPanelCancelSound;



    public AudioClip spiderBiteClip;

    /// <summary>
    /// These are built in Awake with the poolSize value at that moment, and currentIndex always
    /// wraps back into this range.
    /// </summary>
    private AudioSource[] audioPool;
    private int currentIndex = 0;

    private void OnEnable()
    {
        SpiderScript.OnSpiderAttack += HandleSpiderAttackSound;
    }

    private void OnDisable()
    {
        SpiderScript.OnSpiderAttack -= HandleSpiderAttackSound;
    }

    private void HandleSpiderAttackSound(Vector3 pos)
    {
        // Because preventOverlap is true, a bite is dropped while the same clip is still playing
        // on any pooled source.
        PlaySound(spiderBiteClip, pos, 1f, AudioChannel.Enemy, true);
    }


    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        // Audio Source Pool Oluştur
        audioPool = new AudioSource[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            GameObject obj = new GameObject("AudioSource_" + i);
            obj.transform.parent = this.transform;
            audioPool[i] = obj.AddComponent<AudioSource>();
            audioPool[i].playOnAwake = false;
            // This value is overwritten on every PlaySound call by the channel switch below.
            audioPool[i].spatialBlend = 1f; // 3D ses volume tanımlaması
        }
    }

    public void PlaySound(AudioClip clip, Vector3 position, float volume = 1f, AudioChannel channel = AudioChannel.Gameplay, bool preventOverlap = false)
    {
        if (clip == null) return;

        // Butonlar arası geçişler için stop mekanizması
        if (channel == AudioChannel.PatrickExclusive)
        {
            // Tüm exclusive sesleri durdur
            foreach (AudioSource source in audioPool)
            {
                if (source.isPlaying && source.clip != null)
                {
                    if (source.clip == interactionSound ||
                        source.clip == stpatricPanelCancelSound)  // ← SADECE İKİ EXCLUSIVE SES
                    {
                        source.Stop();
                    }
                }
            }
        }

        // Round-robin pick: with poolSize 10 and currentIndex 9, source 9 is used and the index
        // then wraps to 0; a source still playing is cut off by the new clip.
        AudioSource audioSource = audioPool[currentIndex];

        // Overlap protection
        if (preventOverlap && System.Array.Exists(audioPool, s => s.isPlaying && s.clip == clip))
        {
            // Returning here leaves currentIndex unchanged, so the next call gets the same source.
            return;
        }

        audioSource.transform.position = position;
        audioSource.volume = volume;
        audioSource.clip = clip;

        switch (channel)
        {
            case AudioChannel.Gameplay:
            case AudioChannel.UI:
                // Gameplay and UI sounds are played as 2D, so position is ignored; every other
                // channel is fully 3D.
                audioSource.spatialBlend = 0f;
                break;
            default:
                audioSource.spatialBlend = 1f;
                break;
        }

        audioSource.Play();
        // The index advances only after a clip has actually started playing.
        currentIndex = (currentIndex + 1) % poolSize;
    }

    public void PlayUISound(AudioClip clip, float volume = 1f)
    {
        // The UI channel is 2D, so the sound is as loud wherever the listener is.
        PlaySound(clip, Vector3.zero, volume, AudioChannel.UI);
    }

}
