/*
 * Spawns sacks one at a time onto a grid and drives the gathering villager's animation and a
 * click-toggled canvas. No sack appears in Start; Update adds one every spawnInterval seconds
 * until sackCreatedCount reaches sackCount, then stops the animation and clears GatheringWorking.
 * OnTakeButtonClicked spends one "Gold" item to reset the count and spawns the next sack at once
 * through UpdateGatheringProcess.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GatheringScript : MonoBehaviour
{
    public GameObject gatherItemPrefab;
    public Transform spawnPointSack;
    public float spawnInterval = 3f;
    public AudioClip spawnSoundSack;
    public float sackSpacing = 1f;
    public int sackCount = 15;
    private bool gatherStructureBuilt;
    private float gatherTimer;
    private int sackCreatedCount;
    private List<GameObject> spawnedItems = new List<GameObject>();
    public WorkerHammer workerHammer;
    private int currentRow;
    private int currentCol;
    private Animator animatorVillagerGathering;
    public AudioClip stopGatheringSound;
    public SCInventory1 inventory;
    public GameObject canvasGatherObject;
    private Canvas canvasGatherOlric;
    private bool canvasActive;
    /// <summary>
    /// True while sacks are still being made; a Gold restart is refused while it is set.
    /// </summary>
    public bool GatheringWorking = true;
    public AudioClip deleteButtonSound;
    
    public Item SackItem { get; private set; }
   
    private void Start()
    {
        // canvasGatherObject must carry a Canvas; it stays hidden until this object is clicked.
        canvasGatherOlric = canvasGatherObject.GetComponent<Canvas>();
        canvasGatherOlric.enabled = false;
        animatorVillagerGathering = GetComponentInChildren<Animator>();       
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI or on empty space keep canvasActive unchanged; clicking another
            // collider hides the canvas.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        canvasActive = true;
                    }
                    else
                    {
                        canvasActive = false;
                    }
                }
            }
            canvasGatherOlric.enabled = canvasActive;
        }

        // Once the flag is set, workerHammer is no longer read; the flag only zeroes the timer and
        // does not gate the spawning below.
        if (!gatherStructureBuilt && workerHammer.isBuilding)
        {
            gatherStructureBuilt = true;
            gatherTimer = 0f;
        }

        if (sackCreatedCount < sackCount)
        {
            // With defaults the first sack appears 3 seconds in and the 15th at about 45 seconds,
            // which stops the batch on that frame.
            gatherTimer += Time.deltaTime;

            if (gatherTimer >= spawnInterval)
            {
                SpawnGatherItem();
                gatherTimer = 0f;
            }

            if (sackCreatedCount >= sackCount)
            {
                StopGatheringAnimation();
                GatheringWorking = false;
            }
        }
    }

    private void SpawnGatherItem()
    {
        // Checked here too because UpdateGatheringProcess calls in directly, so the count cannot
        // pass sackCount.
        if (sackCreatedCount >= sackCount) return;

        StartGatheringAnimation();

        Quaternion spawnRotation = transform.rotation;
        Vector3 spawnPosition = spawnPointSack.position;
        // Offsets follow world x and z, not the spawn point's axes, so the grid ignores the spawn
        // point's rotation.
        spawnPosition.x += currentCol * sackSpacing;
        spawnPosition.z += currentRow * sackSpacing;

        // Yükseklik ayarla
        RaycastHit hit;
        // A raycast from height 100 snaps the sack to the surface below; with no hit the spawn
        // point's height stays.
        if (Physics.Raycast(new Vector3(spawnPosition.x, 100f, spawnPosition.z), Vector3.down, out hit, Mathf.Infinity))
        {
            spawnPosition.y = hit.point.y;
        }

        GameObject spawnedObject = Instantiate(gatherItemPrefab, spawnPosition, spawnRotation);
        spawnedItems.Add(spawnedObject);

        if (spawnSoundSack != null)
        {
            AudioSource.PlayClipAtPoint(spawnSoundSack, spawnPosition);
        }

        currentCol++;
        // The row wraps at sackCount, not at a column count: with 15 sacks and spacing 1, a batch
        // fills x offsets 0 to 14 in one row, and the next batch starts on the following row
        // because currentCol and currentRow are never reset.
        if (currentCol >= sackCount)
        {
            currentCol = 0;
            currentRow++;
        }

        sackCreatedCount++;
    }

    public void ClearSpawnedItems()
    {
        // Destroys every spawned sack and empties the list, leaving the counts and grid position
        // unchanged.
        foreach (var item in spawnedItems) Destroy(item);
        spawnedItems.Clear();
    }

    public void OnTakeButtonClicked()
    {
        if (inventory != null)
        {
            if (!GatheringWorking)
            {
                Item goldItem = null;
                // Uses the first slot whose item is named "Gold".
                foreach (var slotData in inventory.slotDataList)
                {
                    if (slotData.item != null && slotData.item.itemName == "Gold")
                    {
                        goldItem = slotData.item;
                        break;
                    }
                }

                if (goldItem != null)
                {
                    int useCount = 1;

                    // Restarts only if UseItemSC returns true for one Gold.
                    if (inventory.UseItemSC(goldItem, useCount))
                    {
                        sackCreatedCount = 0;
                        GatheringWorking = true;
                        StartGatheringAnimation(); // Animasyonu tekrar başlat
                        // Spawns the first sack of the new batch right away instead of waiting a
                        // full interval.
                        UpdateGatheringProcess(); // Üretime devam et
                    }
                    else
                    {
                        Debug.Log("Sack item not available or inventory issue.");
                    }
                }
                else
                {
                    Debug.Log("Sack item not found.");
                }
            }
            else
            {
                Debug.Log("Worker is currently gathering. Cannot restart.");
            }
        }
        else
        {
            Debug.Log("Inventory not found.");
        }
    }

    public void StartGatheringAnimation()
    {
        if (animatorVillagerGathering != null)
        {
            animatorVillagerGathering.SetBool("isGathering", true);
        }
    }

    public void StopGatheringAnimation()
    {
        if (animatorVillagerGathering != null)
        {
            animatorVillagerGathering.SetBool("isGathering", false);
        }
        // Also plays the stop clip at this object's position when one is set.
        StopGatheringSound(); // Ses çal
    }

    private void StopGatheringSound()
    {
        if (stopGatheringSound != null)
        {
            AudioSource.PlayClipAtPoint(stopGatheringSound, transform.position);
        }
    }

    private void UpdateGatheringProcess()
    {
        if (sackCreatedCount < sackCount)
        {
            // Zeroing the timer first makes the next timed sack come a full interval after this
            // immediate one.
            gatherTimer = 0f;
            SpawnGatherItem();
        }
    }
    public void DeleteObject()
   {
      if (workerHammer != null)
      {
         // workerHammer removes this built object; the log after the branch runs either way.
         workerHammer.DestroyBuiltObject(gameObject);
      }
      else
      {
         Debug.LogError("WorkerHammer referansı atanmamış!");
      }
      Debug.Log("biz zaten yokuz efendimiz");
   }
}
