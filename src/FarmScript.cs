/*
 * Builds a grid of farm plots one at a time and drives the farming villager's animation and a
 * click-toggled canvas. Start aligns the spawn point to its parent and places the first plot at
 * once; Update then adds one plot every spawnInterval seconds until farmCreatedCount reaches
 * farmCount, when the animation stops and FarmWorking turns false. OnTakeButtonClicked asks the
 * inventory to spend five "Sack" items and, if it succeeds, resets the count so another batch
 * grows, continuing the grid from the row and column where the last batch ended.
 */
using UnityEngine;

public class FarmScript : MonoBehaviour
{
    public GameObject farmPrefab;
    public Transform spawnPointFarm;
    public float spawnInterval = 12f;
    public float farmSpacing = 1f;
    public int farmCount = 15;
    /// <summary>
    /// Plots per row; after this many, the grid wraps to column 0 of the next row.
    /// </summary>
    private int cols = 5;
    private bool farmStructureBuilt;
    private float spawnTimerFarm;
    private int farmCreatedCount;
    /// <summary>
    /// Every plot spawned; ClearSpawnedItems destroys them but leaves the counts and grid position
    /// as they are.
    /// </summary>
    private System.Collections.Generic.List<GameObject> spawnedItems = new System.Collections.Generic.List<GameObject>();
    public WorkerHammer workerHammer;
    private int currentRow;
    private int currentCol;
    private Animator animatorVillagerFarming;
    public AudioClip stopFarmingSound;
    public AudioClip spawnSound;
    public SCInventory1 inventory;
    public GameObject canvasfarmObject;
    private Canvas canvasFarmOlric;
    private bool canvasActive;
    public AudioClip deleteButtonSound;
    /// <summary>
    /// Set false when a batch is complete; OnTakeButtonClicked only restarts production while it is
    /// false.
    /// </summary>
    public bool FarmWorking = true;

    private void Start()
    {
        // Aligning the spawn point to its parent makes the grid's right and forward axes follow
        // the parent's rotation.
        if (spawnPointFarm != null && spawnPointFarm.parent != null)
        {
            // SpawnPoint'in rotasyonunu parent ile aynı yap
            spawnPointFarm.rotation = spawnPointFarm.parent.rotation;
        }

        if (transform.parent != null)
        {
            Transform parent = transform.parent;
            Transform buildPosition = parent.Find("OlricVillagerBuilder/BuildPosition");
            Transform farmArea = parent.Find("FarmArea");

            if (buildPosition != null && farmArea != null)
            {
                buildPosition.rotation = parent.rotation;
                farmArea.rotation = parent.rotation;
            }
        }

        // Found before the first plot spawns, because SpawnFarmItem starts the farming animation
        // through it.
        animatorVillagerFarming = GetComponentInChildren<Animator>();      

        // Olric'in altındaki gerçek mesleği spawn et
        SpawnFarmItem();

        // canvasfarmObject must carry a Canvas; it starts hidden until this farm is clicked.
        canvasFarmOlric = canvasfarmObject.GetComponent<Canvas>();

        canvasFarmOlric.enabled = false;
    }

    public Item SackItem { get; private set; }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI leave canvasActive as it was, and a ray that hits nothing also keeps
            // it, so only a click on another collider hides the canvas.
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
            canvasFarmOlric.enabled = canvasActive;
        }
        CheckSpawnPointAndFarmItems();
    }

    private void CheckSpawnPointAndFarmItems()
    {
        if (spawnPointFarm == null)
        {
            Debug.LogError("SpawnPoint is not assigned in the GatheringScript!");
            return;
        }

        // Miner inşaat başarıyla tamamladığında
        if (!farmStructureBuilt && workerHammer.isBuilding == true)
        {
            // Only resets the timer the first time the hammer reports building; spawning below
            // runs whether or not this has happened, and once the flag is set workerHammer is no
            // longer read.
            farmStructureBuilt = true;
            spawnTimerFarm = 0f;
        }

        // Farm Oluşturulması
        if (farmCreatedCount < farmCount)
        {
            // Example with defaults: Start makes plot 1, then plots 2 to 15 come every 12 seconds,
            // so the batch finishes about 168 seconds in.
            spawnTimerFarm += Time.deltaTime;

            if (spawnTimerFarm >= spawnInterval)
            {
                SpawnFarmItem();
                spawnTimerFarm = 0f;
            }

            // Checked inside the outer block, so the stop runs once, on the frame the last plot
            // appears, and not on later frames.
            if (farmCreatedCount >= farmCount)
            {
                StopFarmingAnimation();

                FarmWorking = false;
            }
        }
    }

    /// <summary>
    /// Places the next plot at column currentCol and row currentRow, with each step farmSpacing
    /// apart along the spawn point's right and forward; with spacing 1 and cols 5, the seventh
    /// plot goes at (+1, +1).
    /// </summary>
    private void SpawnFarmItem()
    {
        StartFarmingAnimation();

        Quaternion spawnRotation = transform.rotation;
        Vector3 spawnPosition = spawnPointFarm.position;
        spawnPosition += spawnPointFarm.right * (currentCol * farmSpacing);
        spawnPosition += spawnPointFarm.forward * (currentRow * farmSpacing);
        RaycastHit hit;
        // Casts down from height 100 to set the plot on whatever surface lies below; with no hit,
        // the spawn point's own height is kept.
        if (Physics.Raycast(new Vector3(spawnPosition.x, 100, spawnPosition.z), Vector3.down, out hit, Mathf.Infinity))
        {
            spawnPosition.y = hit.point.y;
        }

        GameObject spawnedObject = Instantiate(farmPrefab, spawnPosition, spawnRotation);
        spawnedItems.Add(spawnedObject);

        if (spawnSound != null)
        {
            AudioSource.PlayClipAtPoint(spawnSound, spawnPosition);
        }

        // Advances the grid cursor; with cols 5, after the fifth plot currentCol returns to 0 and
        // currentRow becomes 1.
        currentCol++;
        if (currentCol >= cols)
        {
            currentCol = 0;
            currentRow++;
        }

        farmCreatedCount++;
    }

    public void ClearSpawnedItems()
    {
        foreach (var item in spawnedItems)
        {
            Destroy(item);
        }
        spawnedItems.Clear();
    }

    public void StartFarmingAnimation()
    {
        if (animatorVillagerFarming != null)
        {
            animatorVillagerFarming.SetBool("isFarming", true);
        }
    }

   public void StopFarmingAnimation()
   {
      if (animatorVillagerFarming != null)
      {
         animatorVillagerFarming.SetBool("isFarming", false);
      }
      // Stopping also plays the stop clip at the farm's position when one is set.
      StopFarmingSound(); // Ses çal
   }

   public void RestartFarmingAnimation()
   {
      if (animatorVillagerFarming != null)
        {
            animatorVillagerFarming.SetBool("isFarming", true);
        }
    }
   
   private void StopFarmingSound()
   {
      if (stopFarmingSound != null)
      {
         AudioSource.PlayClipAtPoint(stopFarmingSound, transform.position);
      }
   }
   
   public void FarmerTakenSackItem()
   {
      // Only resumes the animation; the counts and FarmWorking are unchanged.
      RestartFarmingAnimation();
   }

   public void OnTakeButtonClicked()
   {
       if (inventory != null)
       {
           if (!FarmWorking)
           {
               Item farmingItem = null;
               // Takes the first slot holding an item named "Sack".
               foreach (var slotData in inventory.slotDataList)
               {
                   if (slotData.item != null && slotData.item.itemName == "Sack")
                   {
                       farmingItem = slotData.item;
                       break;
                   }
               }

               if (farmingItem != null)
               {
                   int useCount = 5;
                   // The restart happens only if UseItemSC returns true for five sacks.
                   if (inventory.UseItemSC(farmingItem, useCount))
                   {
                       // spawnTimerFarm was zeroed at the last spawn and not advanced since, so
                       // the first new plot arrives about one full interval after this restart.
                       farmCreatedCount = 0; // Miner yeniden üretim yapacak
                        FarmWorking = true;
                       StartFarmingAnimation();
                       CheckSpawnPointAndFarmItems();
                   }
                   else
                   {
                       Debug.Log("Sack item not available or inventory not found.");
                   }
               }
               else
               {
                   Debug.Log("Sack item not available.");
               }
           }
           else
           {
               Debug.Log("Worker is currently working on Kata. Cannot use Sack item.");
           }
       }
       else
       {
           Debug.Log("Inventory not found.");
       }
   }
   
   public void DeleteObject()
   {
      if (workerHammer != null)
      {
         // workerHammer handles removing this built object; the log after the branch runs either
         // way.
         workerHammer.DestroyBuiltObject(gameObject);
      }
      else
      {
         Debug.LogError("WorkerHammer referansı atanmamış!");
      }
      Debug.Log("biz zaten yokuz efendimiz");
   }
   
}
