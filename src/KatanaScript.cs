using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A blacksmith that, when the take button is pressed, uses one Gold, Farm and Sack to spawn
/// swordItemCount swords, one every spawnInterval seconds, in a grid of cols columns.
/// </summary>
public class KatanaScript : MonoBehaviour
{
    public GameObject sowrdItemPrefab;
    public Transform SpawnPointSword;

    // Sword Structure
    public float spawnInterval = 3f;
    public float swordItemSpacing = 1f;
    public int swordItemCount = 5;
    /// <summary>
    /// Grid width is fixed at 5; swordItemCount only sets how many swords are made.
    /// </summary>
    private int cols = 5;
    private bool swordItemStructureBuilt = false;
    private float spawnTimerswordItem = 0f;
    private int swordItemCreatedCount = 0;

    private List<GameObject> spawnedSwordItems = new List<GameObject>();  // Kılıç objelerini izlemek için liste
    public WorkerHammer workerHammer;
    private int currentRow = 0;
    private int currentCol = 0;

    public Item SackItem { get; private set; }


    private Animator animatorVillagerBlackSmith;
    public AudioClip spawnKatanaSound;
    public AudioClip stopKatanaSound;
    public SCInventory1 inventory;

    // Katana Canvas
    public GameObject canvasObject;
    private Canvas canvasKatanaOlric;
    private bool canvasActive;

    public AudioClip deleteButtonSound;

    public bool KatanaWorking;

    void Start()
    {
        animatorVillagerBlackSmith = GetComponentInChildren<Animator>();
        // Start spawns one sword at once and counts it, so the timed loop adds the rest.
        SpawnSwordItem();
        canvasKatanaOlric = canvasObject.GetComponent<Canvas>();
        canvasKatanaOlric.enabled = false;
    }

    void Update()
    {
        // Fareyle tıklama kontrolü
        if (Input.GetMouseButtonDown(0)) // Sol tıklama
        {
            RaycastHit hit;
            // UI üzerinde tıklamayı kontrol et
            if (!EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.gameObject == gameObject) // Eğer tıklanan obje bu objeyse
                {
                    canvasActive = true;  // Canvas'ı aç
                }
                else
                {
                    canvasActive = false; // Eğer başka bir yere tıklanırsa Canvas kapanır
                }
            }
            // Canvas durumunu güncelle
            canvasKatanaOlric.enabled = canvasActive;
        }
        CheckSpawnPointAndSwordItems();
    }

    // Origin noktasını kontrol eden fonksiyon
    private void CheckSpawnPointAndSwordItems()
    {
        // Eğer SpawnPoint null ise hata ver
        if (SpawnPointSword == null)
        {
            Debug.LogError("SpawnPoint is not assigned in the GatheringScript!");
            return;
        }

        // Eğer yapı inşa ediliyorsa ve kılıç objeleri spawn edilecekse
        if (!swordItemStructureBuilt && workerHammer.isBuilding)
        {
            swordItemStructureBuilt = true;  // Yapıldığı belirtiliyor
            spawnTimerswordItem = 0f;  // Timer sıfırlanır
        }

        // Eğer henüz belirli sayıda kılıç objesi oluşturulmadıysa
        if (swordItemCreatedCount < swordItemCount)
        {
            // Timer'ı artır
            spawnTimerswordItem += Time.deltaTime;

            // Eğer timer spawnInterval'e ulaştıysa, yeni bir kılıç objesi oluştur
            if (spawnTimerswordItem >= spawnInterval)
            {
                SpawnSwordItem();
                spawnTimerswordItem = 0f;  // Timer sıfırlanır
            }
            // This is checked right after a spawn, so the animation stops on the same frame the
            // last sword appears.
            if (swordItemCreatedCount >= swordItemCount)
            {
                StopKatanaAnimation();

                KatanaWorking = false;
            }
        }
    }


    // Kılıç objesini belirli bir sırayla yerleştiren fonksiyon
    private void SpawnSwordItem()
    {
        // Animasyon
        StartKatanaAnimation();

        // SpawnPoint'ten mevcut pozisyon al
        Quaternion spawnRotation = transform.rotation;
        Vector3 spawnPosition = SpawnPointSword.position;

        // X eksenine göre sırayla yerleştiriyoruz
        spawnPosition.x = SpawnPointSword.position.x + (currentCol * swordItemSpacing);
        // currentCol and currentRow are never reset, so each later batch carries on the grid
        // further along +z. For example, the 7th sword overall goes to column 1, row 1.
        spawnPosition.z = SpawnPointSword.position.z + (currentRow * swordItemSpacing);

        // Zorunlu bir yükseklik artışı ekleyebiliriz
        float additionalHeight = 0.5f;  // Objenin daha yukarı çıkmasını sağlamak için

        // RaycastHit kullanarak, objeyi yerin tam yüzeyine yerleştiriyoruz
        RaycastHit hit;
        // The ray is cast down from y=100, so any ground higher than that is missed. On a miss the
        // sword keeps the spawn point's height.
        if (Physics.Raycast(new Vector3(spawnPosition.x, 100f, spawnPosition.z), Vector3.down, out hit, Mathf.Infinity))
        {
            spawnPosition.y = hit.point.y + additionalHeight;  // Objeyi yerin yüzeyine yerleştir
        }

        // Kılıç objesini objenin rotasyonuyla oluşturuyoruz
        GameObject swordObj = Instantiate(sowrdItemPrefab, spawnPosition, spawnRotation);
        spawnedSwordItems.Add(swordObj);

        // Ses efekti
        if (spawnKatanaSound != null)
        {
            AudioSource.PlayClipAtPoint(spawnKatanaSound, spawnPosition);
        }

        // Obje konumunu bir sonraki index için ayarlıyoruz
        currentCol++;

        // Eğer sütunu doldurduysak bir sonraki satıra geçiyoruz
        if (currentCol >= cols)
        {
            currentCol = 0;
            currentRow++;  // Satır numarasını artırıyoruz
        }

        // Sayacı artırıyoruz
        swordItemCreatedCount++;
    }

    /// <summary>
    /// Destroys every sword spawned so far and empties the list, but leaves the grid position and
    /// counter as they are.
    /// </summary>
    public void ClearSpawnedGoldItems()
    {
        foreach (GameObject swordItem in spawnedSwordItems)
        {
            Destroy(swordItem);  // Objeyi yok et
        }
        spawnedSwordItems.Clear();  // Listeyi temizle
    }
    public void StartKatanaAnimation()
    {

        if (animatorVillagerBlackSmith != null)
        {

            // KatanaWorking is only set when an Animator exists; OnTakeButtonClicked also sets it
            // to true itself.
            KatanaWorking = true;
            // İşçi animasyonunu oynat
            animatorVillagerBlackSmith.SetBool("isBlackSmithHammer", true);

        }
    }
    public void StopKatanaAnimation()
    {

        if (animatorVillagerBlackSmith != null)
        {
            KatanaWorking = false;
            // İşçi animasyonunu durdur
            animatorVillagerBlackSmith.SetBool("isBlackSmithHammer", false);

        }
        StopMadeKatanaSound();
    }
    private void StopMadeKatanaSound()
    {
        if (animatorVillagerBlackSmith != null)
        {


            AudioSource.PlayClipAtPoint(stopKatanaSound, transform.position);

        }

    }
    public void OnTakeButtonClicked()
    {
        if (inventory != null)
        {
            if (!KatanaWorking)  // Eğer worker bu binada çalışmıyorsa
            {
                // Envanterdeki Altın, Tarım Ürünü ve Çuval bilgilerine ulaşmak için doğru nesneyi kullanıyoruz
                Item goldItem = null;
                Item woodItem = null;
                Item sackItem = null;

                // Envanterdeki kaynakları kontrol et
                foreach (var slot in inventory.slotDataList)
                {
                    if (slot.item != null)
                    {
                        // Items are matched by name; when several slots share a name, the last one
                        // found is used.
                        if (slot.item.itemName == "Gold")
                        {
                            goldItem = slot.item;
                        }
                        else if (slot.item.itemName == "Farm") // "Wood" olarak "Farm" kullanıyoruz
                        {
                            woodItem = slot.item;
                        }
                        else if (slot.item.itemName == "Sack")
                        {
                            sackItem = slot.item;
                        }
                    }
                }

                // Envanterde yeterli kaynak olup olmadığını kontrol et (Altın, Tarım ve Çuval)
                int requiredAmount = 1; // Her birinden 1 tane kullanacağız
                bool hasGold = goldItem != null && inventory.HasEnoughItems(goldItem, requiredAmount);
                bool hasWood = woodItem != null && inventory.HasEnoughItems(woodItem, requiredAmount);
                bool hasSack = sackItem != null && inventory.HasEnoughItems(sackItem, requiredAmount); // Çuval kontrolü

                // Eğer yeterli kaynak varsa, kaynakları kullan
                if (hasGold && hasWood && hasSack)
                {
                    // Envanterden sadece 1 tane Altın, 1 tane Tarım ve 1 tane Çuval kullanıyoruz
                    bool goldUsed = inventory.UseItemSC(goldItem, requiredAmount);
                    // Each use only runs if the one before it worked, so a failure part way
                    // through leaves earlier resources already spent.
                    bool woodUsed = goldUsed && inventory.UseItemSC(woodItem, requiredAmount);
                    bool sackUsed = woodUsed && inventory.UseItemSC(sackItem, requiredAmount); // Çuval kullanıyoruz

                    // Eğer her üç kaynak da başarılı bir şekilde kullanıldıysa, üretime başla
                    if (goldUsed && woodUsed && sackUsed)
                    {
                        swordItemCreatedCount = 0;
                        KatanaWorking = true;  // İşçi çalışıyor
                        StartKatanaAnimation();
                        // Called directly so the first timer tick happens on this same frame.
                        CheckSpawnPointAndSwordItems();
                        Debug.Log("Katana üretimi başladı!");
                    }
                    else
                    {
                        Debug.Log("Kaynakların bir kısmı kullanılamadı. İşlem iptal edildi.");
                    }
                }
                else
                {
                    Debug.Log("Yeterli miktarda Altın, Çuval veya Tarım ürünü bulunmuyor!");
                }
            }
            else
            {
                Debug.Log("Worker is currently working on Kata. Cannot use resources.");
            }
        }
        else
        {
            Debug.Log("Inventory not found.");
        }
    }
}
