using UnityEngine;
using TMPro; // TextMeshPro kullanıyorsanız ekleyin
using UnityEngine.UI;

/// <summary>
/// Popup showing one mission's details; it accepts the viewed mission, ticks its timer while open
/// unless it is the MissionManager's current one, and destroys itself on close.
/// </summary>
public class MissionDetailsPanelHandler : MonoBehaviour
{
    // Görev adı, açıklama, ödül ve ikon bilgisi
    public TextMeshProUGUI missionNameText;            // Görev adı için TextMeshPro UI bileşeni
    public TextMeshProUGUI missionDescriptionText;     // Görev açıklaması için TextMeshPro UI bileşeni
    public Image missionIconImage;                     // Görev ikonu için UI Image bileşeni
    public Button closeButton;                         // Detay panelini kapatan buton
    public Button acceptButton;                        // Görev kabul butonu

    /// <summary>
    /// Set by UpdateMissionDetails; Update and the timer display do nothing until that call
    /// happens.
    /// </summary>
    private Mission mission;                           // Seçilen görev verileri
    private MissionManager missionManager;             // Mission Manager referansı
    public TextMeshProUGUI missionTimerText;           // Görev süresi için TextMeshPro UI bileşeni
    public TextMeshProUGUI missionStatusText;          // Görev durumu için TextMeshPro UI bileşeni

    public Mission currentViewMission; // Detayları incelenen görev


    private void Start()
    {

        // Close butonuna tıklama olayını dinleyin
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(ClosePanel);
        }
        else
        {
            Debug.LogError("Close button is not assigned!");
        }

        // Accept butonuna görev kabul etme fonksiyonunu bağlayın
        if (acceptButton != null)
        {
            acceptButton.onClick.AddListener(AcceptMission);
        }
        else
        {
            Debug.LogError("Accept button is not assigned!");
        }
    }

    private void Update()
    {
        // Eğer görev kabul edilmiş ve tamamlanmamışsa:
        if (mission != null && mission.isAccepted && mission.isCompleted == false)
        {
            // Görev süresini güncelle (MissionManager'ın current görevini zaten o sayıyor)
            if (missionManager == null || missionManager.currentMission != mission)
            {
                mission.UpdateMission(Time.deltaTime);
            }

            // Görev süresini ekranda göster
            UpdateMissionTimer();


            // Süre doldu mu kontrol et
            if (mission.GetRemainingTime() <= 0 && mission.isCompleted == false)
            {
                mission.FailMission(); // Görev başarısız oldu
                acceptButton.interactable = true; // Yeniden kabul edilebilir
                missionStatusText.text = "Mission Failed";
            }
        }
    }

    // Görev kabul etme ve detay panelini kapatma
    private void AcceptMission()
    {
        // Accepting needs both the viewed mission and the manager, which are set only through
        // UpdateMissionDetails and the button handler.
        if (currentViewMission == null || missionManager == null)
        {
            return;
        }
        if (currentViewMission.isCompleted)
        {
            Debug.LogWarning("Bu görev zaten tamamlandı, tekrar kabul edilemez.");
            return;
        }

        if (currentViewMission.isAccepted)
        {
            Debug.LogWarning("Görev zaten kabul edildi.");
            return;
        }

        // Mission'un isAccepted durumunu true yap
        currentViewMission.isAccepted = true;

        // MissionManager'daki currentMission'u güncelliyoruz
        missionManager.currentMission = currentViewMission; // Detaya bakılan görev artık currentMission oluyor
        // Uses the field set in UpdateMissionDetails; it is the same object as currentViewMission
        // only when the button handler passed the same mission to both.
        mission.StartMission(missionManager.audioSource);  // MissionManager'dan audioSource'u gönder
        // UI bileşenlerini güncelle
        missionStatusText.text = "Mission In Progress";
        acceptButton.interactable = false; // Butonu devre dışı bırak

        // Detay panelini kapat
        ClosePanel();
    }

    // Görev detaylarını güncelleyen fonksiyon
    public void UpdateMissionDetails(Mission mission, MissionManager manager)
    {
        this.mission = mission;
        this.missionManager = manager;


        if (missionNameText != null)
        {
            missionNameText.text = mission.missionName;
        }

        if (missionDescriptionText != null)
        {
            missionDescriptionText.text = mission.missionDescription;
        }

        if (missionIconImage != null)
        {
            missionIconImage.sprite = mission.missionIcon;
        }

        // Runs before the status checks, so a mission that has not yet started shows whatever its
        // stored timer holds.
        UpdateMissionTimer();

        if (mission.isCompleted)
        {
            missionStatusText.text = "Mission Completed";
            acceptButton.interactable = false;
        }
        else if (mission.isAccepted)
        {
            missionStatusText.text = "Mission In Progress";
            acceptButton.interactable = false;
        }
        else
        {
            missionStatusText.text = "Mission Available";
            acceptButton.interactable = true;
        }

    }

    // Detay panelini kapatan fonksiyon
    private void ClosePanel()
    {
        // The panel is destroyed rather than hidden, so each detail click creates a new instance
        // and bound listeners go with it.
        Destroy(gameObject); // Paneli tamamen kapatır
    }


    private void UpdateMissionTimer() // Görevin kalan süresini ekranda günceller
    {
        if (missionTimerText != null && mission != null)
        {
            float remainingTime = mission.GetRemainingTime();  // Görevin kalan süresini alıyoruz
            if (remainingTime > 0)
            {
                // One decimal place: 12.345 seconds shows as "12.3s".
                missionTimerText.text = remainingTime.ToString("F1") + "s";  // Görevin kalan süresini ekranda göster
            }
            else
            {
                missionTimerText.text = "Mission Failed";  // Eğer süre dolarsa, görev başarısız mesajı göster
            }
        }
    }
}
