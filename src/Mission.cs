using UnityEngine;

/// <summary>
/// Mission data is a ScriptableObject asset, so the state flags and the timer are shared by every
/// object that references the same asset.
/// </summary>
[CreateAssetMenu(fileName = "NewMission", menuName = "Mission")]
public class Mission : ScriptableObject
{
    public int missionId;              // Mission ID
    public string missionName;         // Mission Name (Ayarlanmalı)
    [TextArea(5, 10)]
    public string missionDescription;  // Mission Description (Ayarlanmalı)
    public Sprite missionIcon;         // Mission Icon (Eğer Image varsa bunu atamalısın)
    public bool isLocked;              // Görev başlangıçta kilitli mi?
    public bool isAccepted;            // Görev kabul edildi mi?
    public bool isCompleted;           // Görev tamamlandı mı?
    public float missionDuration;      // Mission Duration (Görev süresi)
    public int missionRewardExp;       // QP veya XP (Görevin deneyim ödülü)
    public int missionRequirements;    // Gerekli Karakter Level Sayısı
    public MissionType missionType;    // Mission Type (enum)
    public Object targetObject;        // Target Object (Belli bir amaç - Objenin adı veya objed olabilir!)
    public Object missionGift;         // Mission Gift (Belli bir amaç - Kazancınlar obje olabilir)

    /// <summary>
    /// Counts down from missionDuration; it is set only by StartMission, FailMission and
    /// ResetMissionStatus.
    /// </summary>
    private float currentTime;         // Görev süresi için zamanlayıcı

    public AudioClip missionAcceptSound;  // Görev kabul sesi
    public AudioClip missionDefeatedSound; // Görev başarısız olma sesi
    public AudioClip completeMissionSound; // Görev tamamlama sesi

    private AudioSource audioSource;

    // Görev süresini kontrol ediyoruz
    public void UpdateMission(float deltaTime)
    {
        // Called from MissionManager.Update for the current mission, and from an open details
        // panel for any other accepted one, so the timer runs once per frame.
        if (isAccepted && !isCompleted)
        {
            currentTime -= deltaTime;
            // Failing clears isAccepted, so this branch fires once per run and the timer does not
            // keep decreasing afterwards.
            if (currentTime <= 0)
            {
                FailMission();  // Süre dolduysa görev başarısız olur
                Debug.Log("Görev süresi doldu ve başarısız oldu.");
            }
        }
    }

    public void StartMission(AudioSource source)
    {
        if (isCompleted)
        {
            Debug.LogWarning("Görev zaten tamamlandı, tekrar başlatılamaz.");
            return;
        }

        // Starts only when the caller has already set isAccepted; otherwise this does nothing, not
        // even store the audio source.
        if (isAccepted == true)
        {
            isAccepted = true;
            currentTime = missionDuration;
            audioSource = source;

            PlayAcceptSound(); // Kabul sesi çal
            Debug.Log("Görev başladı");
        }
    }

    // Görev başarısızlığı
    public void FailMission()
    {
        // Failure returns the mission to a re-acceptable state and refills the timer to its full
        // duration.
        isCompleted = false;
        isAccepted = false;   // Görev kabulünü sıfırlıyoruz
        isLocked = false;     // Görev başarısız olduğunda tekrar kabul edilebilir
        currentTime = missionDuration;
        PlayDefeatSound();    // Başarısızlık sesi çal
        Debug.Log("Görev başarısız oldu ve tekrar kabul edilebilir.");

    }

    public void CompleteMission()
    {
        Debug.Log("Mission CompleteMission fonksiyonu çağrıldı."); // EN BAŞTA!

        if (isCompleted)
        {
            Debug.LogWarning("Görev zaten tamamlandı.");
            return;
        }

        // Only an accepted mission can complete; calling this before acceptance changes nothing
        // and plays no sound.
        if (isAccepted && !isCompleted)
        {
            isCompleted = true;
            PlayCompleteSound(); // Tamamlama sesi çal
        }
    }

    public void ResetMissionStatus()
    {
        isAccepted = false;
        isCompleted = false;
        currentTime = missionDuration;
    }

    // Ses Efektleri
    private void PlayAcceptSound()
    {
        if (audioSource != null && missionAcceptSound != null)
        {
            audioSource.PlayOneShot(missionAcceptSound);
        }
        else
        {
            Debug.LogWarning("Accept sound or AudioSource is not assigned!");
        }
    }
    private void PlayDefeatSound()
    {
        if (audioSource != null && missionDefeatedSound != null)
        {
            audioSource.PlayOneShot(missionDefeatedSound);
        }
        else
        {
            Debug.LogWarning("Defeat sound or AudioSource is not assigned!");
        }
    }
    private void PlayCompleteSound()
    {
        if (audioSource != null && completeMissionSound != null)
        {
            audioSource.PlayOneShot(completeMissionSound);
        }
        else
        {
            Debug.LogWarning("Complete sound or AudioSource is not assigned!");
        }
    }

    /// <summary>
    /// Returns the raw countdown, which can go below zero by up to one frame's delta before failure
    /// is handled.
    /// </summary>
    internal float GetRemainingTime()
    {
        return currentTime; // Görev süresi
    }
}
