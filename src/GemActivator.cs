/*
 * Keeps a list of gem entries; ActivateGems shows each entry whose object is set and not yet
 * activated, plays its optional clip through one shared AudioSource, and marks it done.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemActivator : MonoBehaviour
{
    [System.Serializable]
    public class GemData
    {
        public GameObject gemObject;       // Aktif edilecek taş objesi
        public AudioClip activationSound;  // Bu taşa özel ses (opsiyonel)
        
        [HideInInspector]
        public bool isActivated;           // Otomatik olarak tetikleme durumunu tutar
    }

    [Header("Tüm taş bilgilerini buradan gir")]
    public List<GemData> gems;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Adds an AudioSource that does not play on awake when none exists, giving ActivateGems a
        // source for its clips.
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }
    }

    public void ActivateGems()
    {
        foreach (GemData data in gems)
        {
            // Entries with no object stay unmarked, so a later call activates them once an object
            // is assigned.
            if (!data.isActivated && data.gemObject != null)
            {
                data.gemObject.SetActive(true);
                data.isActivated = true;

                if (data.activationSound != null)
                {
                    audioSource.PlayOneShot(data.activationSound);
                }

                Debug.Log("Aktif edilen taş: " + data.gemObject.name);
            }
        }
    }
}
