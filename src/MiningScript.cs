using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns gold one at a time, every spawnInterval seconds, until goldCount is reached. Restarting a
/// batch costs three Sack items from the inventory.
/// </summary>
public class MiningScript : MonoBehaviour
{
    public GameObject goldPrefab;             // Gold ser
    public Transform spawnPointGold;           // doan noktas
    public float spawnInterval = 5f;           // Gold spawnlama aral
    public float goldSpacing = 3f;             // Gold'lar aras mesafe
    public int goldCount = 10;                 // Kar, diamond, gold, barboss birlikteolutuunda artyor

    private bool miningStructureBuilt = false; // Binann infa edilip edilmediini takip edecek


    private List<GameObject> spawnedGoldItems = new List<GameObject>();
    private float timerGold = 0;
    private int goldCreatedCount = 0;
    public WorkerHammer workerHammer;         // Hammer aklamas iin
    Animator animatorVillagerMining;          // Villager Hammer Animator
    public AudioClip spawnSound;              // Altn spawn sesi
    public AudioClip stopGoldingSound;        // Madeni durdurma sesi

    public SCInventory1 inventory;

    public GameObject canvasGoldObject; // Inspector'da canvas atanacak
    private Canvas canvasGoldOlric;      // Canvas Bileeni
    private bool canvasActive = false;

    public bool MiningWorking = true;

    // Halihazrdaki MiningScriptteki SackItem tanm
    public Item SackItem { get; private set; }

    public AudioClip deleteButtonSound;  // Butona tklandnda alacak ses varl







    /// <summary>
    /// The first gold spawns right away in Start, so goldCreatedCount is 1 after the first frame.
    /// </summary>
    void Start()
    {
        // Baaryla Canvas bileenini ald
        canvasGoldOlric = canvasGoldObject.GetComponent<Canvas>();
        canvasGoldOlric.enabled = false;


        // Villager Hammer iin Animator bileenini ekledik
        animatorVillagerMining = GetComponentInChildren<Animator>();




        // Maden binas inaat ilemi

        SpawnGoldItem();
    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0)) // Sol mouse tuu
        {
            RaycastHit hit;
            // Clicks over UI are ignored, so pressing panel buttons does not hide the canvas. A
            // click that hits nothing leaves canvasActive unchanged.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.gameObject == gameObject)
                {
                    canvasActive = true;
                }
                else
                {
                    canvasActive = false;
                }
            }
            canvasGoldOlric.enabled = canvasActive;
        }




        // This check comes after the click handling, so the canvas still toggles when the spawn
        // point is missing.
        if (spawnPointGold == null)
        {
            Debug.LogError("SpawnPoint is not assigned!");
            return;
        }

        // Bina infaat ilemini kontrol eder
        if (!miningStructureBuilt && workerHammer.isBuilding)
        {
            miningStructureBuilt = true; // Bina tamamland
        }





        // Gold creation process maksimum gold count sayısına ulaştımı kontrol edecek
        if (goldCreatedCount < goldCount)
        {

            // The timer only advances below goldCount. Once the count is reached, nothing spawns
            // until the take button resets it.
            timerGold += Time.deltaTime;
            if (timerGold >= spawnInterval)
            {
                SpawnGoldItem();
                timerGold = 0f; // timer resetleme
            }





            // Fi band kontrol edecek

            if (goldCreatedCount >= goldCount)
            {
                // This runs once, in the frame the last spawn brings the count up to goldCount.
                StopMiningAnimation();
                MiningWorking = false; // Mine ii bitti
            }
        }
    }





    private void SpawnGoldItem()
    {
        // Every spawn sets isMining to true again.
        StartMiningAnimation();
        // Spawn ilemi gerekletirecek

        Quaternion spawnRotation = transform.rotation;
        Vector3 spawnPosition = spawnPointGold.position;



        // Her gold iin X ve Z deikenleri uygulayacak
        if (goldCreatedCount % 2 == 0)
        {
            // Even counts step along +x and odd counts along -z. With spacing 3: count 0 gives
            // x+0, 1 gives z-3, 2 gives x+3, 3 gives z-6, 4 gives x+6. Only the first lands on the
            // spawn point.
            spawnPosition.x += goldSpacing * (goldCreatedCount / 2);
        }
        else
        {
            spawnPosition.z -= goldSpacing * ((goldCreatedCount + 1) / 2);
        }



        // Zemini kontrol ederek spawn yapacak
        RaycastHit hit;
        // The ray starts at y=100, so ground higher than that is missed. If nothing is hit, the
        // spawn point's own height is kept.
        if (Physics.Raycast(new Vector3(spawnPosition.x, 100f, spawnPosition.z), Vector3.down, out hit, Mathf.Infinity))
        {
            spawnPosition.y = hit.point.y;
        }



        // Yeni gold spawn ilemi
        GameObject newGold = Instantiate(goldPrefab, spawnPosition, spawnRotation);
        spawnedGoldItems.Add(newGold);





        // Eer ses dosyas atanmlysa nesnenin pozisyonunda ses oynat
        if (spawnSound != null)
        {
            AudioSource.PlayClipAtPoint(spawnSound, spawnPosition);
        }

        goldCreatedCount++;
    }




    public void OnTakeButtonClicked()
    {
        if (inventory != null)
        {
            // Mining ii devam ediyor mu kontrol olacak
            if (!MiningWorking)
            {
                // nventoryde Sack  itemini kontrol edecek

                Item sackItemFound = null;
                // Only the first slot whose item is named "Sack" is used. The match is by name
                // string.
                foreach (var slotData in inventory.slotDataList)
                {
                    if (slotData.item != null && slotData.item.itemName == "Sack")
                    {
                        sackItemFound = slotData.item;
                        break;
                    }
                }


                // Eer Sack  itemi envanterdeyse oradan kullanarak mining ii dn balatacak

                if (sackItemFound != null)
                {
                    int quantityToUse = 3; // Her tklanmada 3 taw itemi gerekli olacak
                    // When UseItemSC accepts the three sacks, the count goes back to zero and a
                    // full batch of goldCount is mined again.
                    if (inventory.UseItemSC(sackItemFound, quantityToUse)) // Envanterde yeterli tawmbenti olup olmadna bakacak
                    {
                        // Sack  itemini envanterden kt alnd
                        goldCreatedCount = 0; // Mining iini nceki haline dndrecek
                        MiningWorking = true;

                        StartMiningAnimation();

                        // The first gold of the new batch spawns on the click itself, with the
                        // timer reset.
                        UpdateMiningProcess();
                    }
                    else
                    {
                        Debug.Log("Sack  item not available or inventory issue.");
                    }
                }
                else
                {
                    Debug.Log("Sack  item not found.");
                }
            }
            else
            {
                // A restart is refused while MiningWorking is true. It only clears when the batch
                // reaches goldCount.
                Debug.Log("Worker is currently mining. Cannot restart.");
            }
        }
        else
        {
            Debug.Log("Inventory not found.");
        }
    }





    public void StartMiningAnimation()
    {
        if (animatorVillagerMining != null)
        {
            animatorVillagerMining.SetBool("isMining", true); // Mining animasyonu balatr
        }
    }



    public void StopMiningAnimation()
    {
        if (animatorVillagerMining != null)
        {
            animatorVillagerMining.SetBool("isMining", false); // Mining animasyonu durdurur
        }
        // Stopping the animation also plays the stop sound at this object.
        StopMiningSound(); // Kaznma sesi durdurur

    }



    private void StopMiningSound()
    {
        // Kaznma sesi
        if (stopGoldingSound != null)
        {
            AudioSource.PlayClipAtPoint(stopGoldingSound, transform.position); // Ses nesnenin pozisyonunda oynatr
        }
    }



    /// <summary>
    /// This has the same effect as StartMiningAnimation.
    /// </summary>
    public void RestartMiningAnimation()
    {
        if (animatorVillagerMining != null)
        {
            animatorVillagerMining.SetBool("isMining", true); // Mining animasyonunu tekrar balatr
        }
    }




    private void UpdateMiningProcess()
    {
        // Tikleme iin mining animasyonunu tekrar balatr
        if (goldCreatedCount < goldCount)
        {
            timerGold = 0f; // Timer velileme
            SpawnGoldItem();
        }
    }

}
