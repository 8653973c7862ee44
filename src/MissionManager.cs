using UnityEngine;

/// <summary>
/// Holds the single active mission, ticks its timer and hands rewards to Ch40Controller on
/// completion.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public Mission currentMission;          // Curent Görev bilgisi
    //COMBAT SYSTEM ARASINDAKİ BILGIYI AKTARAN SCRIPT
    public Ch40Controller ch40Controller;       // Ch40Controller referansı

    public AudioSource audioSource;



    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // This overwrites any reference assigned in the Inspector with the first Ch40Controller
        // found in the scene.
        ch40Controller = FindObjectOfType<Ch40Controller>(); // Ch40Controller'ı sahnedeki bir nesneye bağla
        if (ch40Controller == null)
        {
            Debug.LogError("Ch40Controller bulunamadı!");
        }

    }

    void Update()
    {

        // Görev varsa ve kabul edilmişse ancak tamamlanmamışsa zamanlayıcıyı güncelle
        if (currentMission != null && currentMission.isAccepted && currentMission.isCompleted == false)
        {
            currentMission.UpdateMission(Time.deltaTime);
        }
        // A completed, unlocked mission is released so a new one can be accepted; a completed
        // mission with isLocked true stays current.
        if (currentMission != null && currentMission.isCompleted == true && currentMission.isLocked == false)
        {
            currentMission = null;
        }
    }

    public void CompleteMissionManager(Mission mission)
    {
        // Rewards are given only for the mission that is current; completing any other mission
        // here does nothing.
        if (currentMission == mission)
        {
            currentMission.CompleteMission();
            // Görev tamamlandığında karaktere XP verme
            if (ch40Controller != null)
            {
                ch40Controller.AddExperienceFromMission(mission.missionRewardExp);  // Görev ödülünü XP ve QP olarak ekle
                Debug.Log("Görev tamamlandı ve karaktere " + mission.missionRewardExp + " deneyim puanı eklendi.");
            }
            else
            {
                Debug.LogError("Ch40Controller referansı null, deneyim puanı eklenemedi!");
            }

            // The gift is granted only if the assigned object is an Item; any other asset type, or
            // none, is only logged.
            Item item = mission.missionGift as Item;

            if (item != null)
            {
                // Uses ch40Controller without the null check made above, so the gift step needs
                // that reference to be present.
                ch40Controller.PlayerAddItemToInventory(item);
                Debug.Log(item.name + " envantere eklendi.");
            }
            else
            {
                Debug.LogWarning("Mission gift is not an Item!");
            }

        }
    }

    // Detay panelindeki AcceptMission butonuna tıklandığında çağrılacak
    public void AcceptedMissionInDetailPanel()
    {
        // Eğer daha önce bir görev vardıysa ve başarısız olduysa veya tamamlandıysa, sıfırla
        if (currentMission != null)
        {
            // A completed mission, or one that is no longer accepted, is reset so it can be
            // replaced.
            if (currentMission.isCompleted || !currentMission.isAccepted)
            {
                Debug.Log("Görev başarısız oldu veya tamamlandı, yeni görev kabul edilebilir.");
                currentMission.ResetMissionStatus();
            }
        }

        // Eğer MissionManager'da görev yoksa veya görev kabul edilmemişse kabul ediliyor
        if (currentMission == null || !currentMission.isAccepted)
        {
            // The accepted mission is a new blank runtime instance with default field values, not
            // one of the mission assets.
            currentMission = CreateNewMission(); // Yeni görev oluştur
            if (currentMission != null)
            {
                currentMission.isAccepted = true;  // Görevi kabul edildi olarak işaretle
                Debug.Log("Yeni görev kabul edildi: " + currentMission.name);
            }
            else
            {
                Debug.LogError("Yeni görev atanamadı!");
            }
        }
        else
        {
            Debug.LogError("Görev zaten kabul edildi ve henüz tamamlanmadı!");
        }

    }


    // Yeni bir görev oluşturma
    private Mission CreateNewMission()
    {
        // Yeni görev oluşturmak için ScriptableObject kullanıyoruz
        return ScriptableObject.CreateInstance<Mission>();
    }

}
