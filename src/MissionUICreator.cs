using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fills the mission list from the Inspector array, one row per mission, and passes each row's
/// handler the panel prefab and the manager.
/// </summary>
public class MissionUICreator : MonoBehaviour
{
    public GameObject missionRowPrefab;       // Instantiate edilecek UI elementi (prefab)
    public Transform missionListContent;      // Instantiate edilecek elementlerin ebeveyni (Content)
    public Mission[] missions;                // Inspector'dan atanacak Mission'lar
    public GameObject missionDetailsPanelPrefab;

    public Ch40Controller ch40Controller;    // Karakter level kontrolü için Ch40Controller
    public MissionManager missionManager;     // MissionManager'a atamayı yapmak için referans

    void Start()
    {
        Debug.Log("Mission array length: " + missions.Length); // Diziyi kontrol edin
        CreateMissionUI();
    }

    public void CreateMissionUI()
    {
        int successCount = 0;
        // The level is read once, so every row is locked or unlocked against the same value for
        // this build.
        int currentLevel = ch40Controller.currentLevel;  // Oyuncunun mevcut level'ını alıyoruz

        foreach (Mission mission in missions)
        {
            GameObject missionUI = Instantiate(missionRowPrefab, missionListContent);

            // Instantiate of an assigned prefab returns an object, so this guard only logs;
            // successCount counts rows that get past it.
            if (missionUI == null)
            {
                Debug.LogError($"Failed to instantiate mission row prefab for mission {successCount}!");
                continue;
            }

            // Mission ID, İkon ve Name atamalarını yapıyoruz
            TextMeshProUGUI missionIdText = missionUI.transform.Find("MissionID").GetComponent<TextMeshProUGUI>();
            missionIdText.text = mission.missionId.ToString();

            Image missionIconImage = missionUI.transform.Find("MissionIcon").GetComponent<Image>();
            missionIconImage.sprite = mission.missionIcon;

            TextMeshProUGUI missionNameText = missionUI.transform.Find("MissionName").GetComponent<TextMeshProUGUI>();
            missionNameText.text = mission.missionName;

            // Buton click olayını handle eden görev atamaları
            Button detailButton = missionUI.transform.Find("DetailButton").GetComponent<Button>();

            if (detailButton != null)
            {
                MissionButtonHandler handler = detailButton.GetComponent<MissionButtonHandler>();
                if (handler != null)
                {
                    handler.missionDetailsPanelPrefab = missionDetailsPanelPrefab; // UI Creator'dan referans atıyoruz
                    // SetMission runs before missionManager is assigned; it does not read the
                    // manager, but a detail click needs it set.
                    handler.SetMission(mission,currentLevel); // Görevi atıyoruz
                    handler.missionManager = missionManager;
                }
                else
                {
                    Debug.LogError("MissionButtonHandler scripti DetailButton üzerinde bulunamadı!");
                }
            }
            else
            {
                Debug.LogError("DetailButton bulunamadı!");
            }

            successCount++;  // Başarıyla instantiate edilen misyon sayısını arttırıyoruz
        }

        Debug.Log("Mission UI creation loop completed.");
    }

    // Yeniden level atlandığında görev butonlarını güncellemek için
    public void RefreshMissionUI()
    {
        int currentLevel = ch40Controller.currentLevel;

        // Var olan butonları dolaşıp durumu güncelliyoruz
        foreach (Transform missionUI in missionListContent)
        {
            // Every child of the content object is treated as a mission row and must have a
            // DetailButton child.
            Button detailButton = missionUI.transform.Find("DetailButton").GetComponent<Button>();
            if (detailButton != null)
            {
                MissionButtonHandler handler = detailButton.GetComponent<MissionButtonHandler>();
                if (handler != null)
                {
                    handler.RefreshMission(currentLevel);
                }
            }
        }
        Debug.Log("Görevler yeniden kontrol edildi.");
    }

    // Detay paneli açılırken Mission Manager'a atamayı yapma fonksiyonu
    private void AssignMissionToManager(Mission mission)
    {
        // Eğer MissionManager'a atanmışsa
        if (missionManager != null)
        {
            // Eğer bir görev zaten kabul edilmişse, başka bir göreve geçiş yapmayı engelleme!
            if (missionManager.currentMission != null && missionManager.currentMission.isAccepted)
            {
                Debug.LogWarning("Bir görev zaten kabul edildiği için başka bir görevin detayları inceleniyor, currentMission değiştirilmeyecek.");
                return;  // Eğer bir görev kabul edilmişse, başka bir görevin detaylarını incelerken currentMISSION'u değiştirmiyoruz
            }

            // Eğer hiçbir görev kabul edilmemişse, bu oyuncunun aktif göreviyse, currentMission atanabilir
            if (!mission.isCompleted) // Tamamlanmamış bir göreve geçiş yaptırması için
            {
                missionManager.currentMission = mission;
                Debug.Log("Görev MissionManager'a atandı: " + mission.missionName);
            }
            else
            {
                Debug.LogWarning("Görev zaten tamamlanmış: " + mission.missionName);
            }
        }
        else
        {
            Debug.LogError("MissionManager referansı atanmadı!");
        }
    }
}
