using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row's detail button: decides from player level and the lock flag whether the mission can be
/// opened, and spawns its details panel.
/// </summary>
public class MissionButtonHandler : MonoBehaviour
{
    public GameObject missionDetailsPanelPrefab; // Detay paneli prefab referansı
    public Sprite openLockIcon;                 // Açık kilit simgesi
    public Sprite closedLockIcon;               // Kapalı kilit simgesi
    public Image lockIconImage;                 // Kilit simgesini gösterecek Image bileşeni
    public Button detailButton;                 // DetailButton referansı

    private Mission assignedMission;            // Atanan görev
    private bool isMissionUnlocked;             // Görev açık mı?
    public MissionManager missionManager;

    public void SetMission(Mission mission, int currentLevel)
    {
        assignedMission = mission;

        if (assignedMission == null)
        {
            Debug.LogError("Görev atanamadı!");
            return;
        }

        // Kilit kontrolünü yap
        isMissionUnlocked = currentLevel >= assignedMission.missionRequirements && !assignedMission.isLocked;

        // Kilit ikonunu ayarla
        UpdateLockIcon();

        // Kilit durumunu kontrol et
        if (!isMissionUnlocked)
        {
            Debug.Log($"Görev {assignedMission.missionName} kilitli. Gereken seviye: {assignedMission.missionRequirements}, Oyuncu seviyesi: {currentLevel}");
        }
        else
        {
            Debug.Log($"Görev {assignedMission.missionName} açık!");
        }
    }

    public void RefreshMission(int currentLevel)
    {
        if (assignedMission == null)
        {
            Debug.LogWarning("Görev atanmadığı için yenilenemiyor.");
            return;
        }

        // Kilit kontrolünü yap
        isMissionUnlocked = currentLevel >= assignedMission.missionRequirements && !assignedMission.isLocked;

        // Kilit ikonunu yenile
        UpdateLockIcon();

        Debug.Log($"Görev {assignedMission.missionName} yeniden kontrol edildi. Kilit durumu: {isMissionUnlocked}");
    }

    private void UpdateLockIcon()
    {
        if (isMissionUnlocked)
        {
            lockIconImage.sprite = openLockIcon; // Açık kilit ikonu
            // The button's interactable state follows the unlock check, so a locked row cannot
            // open details through normal clicks.
            detailButton.interactable = true;    // Detay butonunu aktif yap
        }
        else
        {
            lockIconImage.sprite = closedLockIcon; // Kapalı kilit ikonu
            detailButton.interactable = false;     // Detay butonunu pasif yap
        }
    }

    public void OnDetailButtonClick()
    {
        if (assignedMission == null)
        {
            Debug.LogError("Görev atanmadığı için detaylar gösterilemiyor.");
            return;
        }

        // Checked again here because the method can be invoked directly, bypassing the button's
        // interactable state.
        if (isMissionUnlocked == false)
        {
            Debug.LogWarning("Görev kilitli, detaylara erişilemiyor.");
            return;
        }

        // Detay panelini göster
        GameObject detailsPanel = Instantiate(missionDetailsPanelPrefab, transform.root); // Direkt Canvas'a yerleştir

        if (detailsPanel != null)
        {
            MissionDetailsPanelHandler detailsHandler = detailsPanel.GetComponent<MissionDetailsPanelHandler>();
            if (detailsHandler != null)
            {
                // Sadece görev detaylarını göster, ancak currentMission'u değiştirme
                detailsHandler.currentViewMission = assignedMission; // Detayına baktığımız görev
                detailsHandler.UpdateMissionDetails(assignedMission, missionManager);
            }
            else
            {
                Debug.LogError("MissionDetailsPanelHandler scripti bulunamadı!");
            }
        }
        else
        {
            Debug.LogError("MissionDetailsPanel prefab'ı instantiate edilemedi!");
        }
    }
}
