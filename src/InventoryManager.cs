/*
 * Keeps one scene-wide inventory. Awake sets the static Instance, Start spawns slotCount slot
 * objects and fills them from the save file, and quitting writes them back. inventoryItems and
 * slots are parallel arrays, so index i in one pairs with the slot at index i in the other. Farm,
 * Gold and Sack pickups go to the SCInventory1 asset instead. Other items stack up to 10 in a slot
 * holding the same id, or else take the first empty slot.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public int slotCount = 20; // Toplam slot sayısı (genişletilebilir)
    public GameObject slotPrefab; // Slot prefabı
    public Transform slotsParent; // Slotların yerleştirileceği parent nesne
    /// <summary>
    /// Holds the item for each slot index and is sized to slotCount in Start. For a stacked slot it
    /// keeps the first instance added, while the count lives on the slot.
    /// </summary>
    private Item[] inventoryItems; // Envanterdeki itemlar
    private InventorySlot[] slots; // Tüm slotlar
    private bool inventoryOpen;
    public GameObject inventoryPanel; // Envanter paneli
    public Item item;
    public SCInventory1 inventory; // SCInventory1 sınıfı
    public ItemDataBase itemDataBase; // Envanter veritabanı
    /// <summary>
    /// Set by the first Awake and null until then. Pickups, slots and SCInventory1 reach the
    /// manager through it.
    /// </summary>
    public static InventoryManager Instance { get; private set; }

    private void Update()
    {
        // Envanter açıkken kapatma testi
        if (inventoryOpen && Input.GetKeyDown(KeyCode.I))
        {
            CloseInventory();
        }

        // Tüm slotları temizleme testi
        if (Input.GetKeyDown(KeyCode.U))
        {
            ClearAllSlots();
            Debug.Log("Tüm slotlar temizlendi!");
        }
    }

    private void ClearAllSlots()
    {
        foreach (var slot in slots)
        {
            slot.ClearSlot();
        }
    }

    private void Awake()
    {
        // A second manager destroys its whole GameObject, leaving the first one as Instance.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Envanter başlangıcını oluştur
        inventoryItems = new Item[slotCount];
        slots = new InventorySlot[slotCount];

        // Slots are created in index order, so slot i here is the one paired with
        // inventoryItems[i].
        for (int i = 0; i < slotCount; i++)
        {
            GameObject slotObj = Instantiate(slotPrefab, slotsParent);
            slots[i] = slotObj.GetComponent<InventorySlot>();
        }

        // Loading has to follow slot creation because it writes into slots[i].
        LoadInventory(); // Envanteri yükle
    }

    private void OnApplicationQuit()
    {
        SaveInventory(); // Envanteri kaydet
    }

    public void SaveInventory()
    {
        // Aynı item birden çok slotta olabilir, bu yüzden her slotun adedi kendi kopyasıyla kaydedilir
        Item[] savedItems = new Item[inventoryItems.Length];
        for (int i = 0; i < inventoryItems.Length; i++)
        {
            if (inventoryItems[i] != null)
            {
                // The copy carries the slot's count, so the live item kept in inventoryItems is
                // not changed by saving.
                savedItems[i] = Instantiate(inventoryItems[i]);
                savedItems[i].itemCount = slots[i].itemCount;
            }
        }
        // Empty indices stay null in this array, and the database writes them as isEmpty entries.
        itemDataBase.SaveInventory(savedItems); // Envanteri kaydet
    }

    public void LoadInventory()
    {
        // With no save file this returns an empty array, so the loop below runs zero times and the
        // slots are left as created.
        Item[] loadedItems = itemDataBase.LoadInventory(); // Envanteri yükle

        // Bounded by both lengths: a save with more entries than slots drops the extras, and one
        // with fewer leaves the trailing slots untouched.
        for (int i = 0; i < slots.Length && i < loadedItems.Length; i++)
        {
            if (loadedItems[i] != null)
            {
                inventoryItems[i] = loadedItems[i];
                // AddItemToSlot on a fresh slot sets the count to 1; the saved stack size then
                // replaces it (files without one keep 1).
                slots[i].AddItemToSlot(loadedItems[i]); // Slotlara item ekle
                slots[i].itemCount = Mathf.Max(1, loadedItems[i].itemCount);
                slots[i].UpdateItemCountText(); // Slot içindeki item sayısını güncelle
            }
            else
            {
                inventoryItems[i] = null;
                slots[i].ClearSlot(); // Boş slot
            }
        }
    }


    private bool IsSpecialItem(Item item)
    {
        return item.itemName.Equals("farm", System.StringComparison.OrdinalIgnoreCase) ||
               item.itemName.Equals("gold", System.StringComparison.OrdinalIgnoreCase) ||
               item.itemName.Equals("sack", System.StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Example: a stackable id 5 pickup, with slot 0 holding id 5 at 10 and slot 3 holding id 5 at
    /// 4, lands in slot 3, which becomes 5. If no such slot exists, it takes the first empty index.
    /// It returns false when nothing takes the item.
    /// </summary>
    public bool AddItemToInventory(Item item)
    {
        if (item == null)
        {
            Debug.LogError("AddItemToInventory: Geçersiz item!");
            return false;
        }

        // SCInventory1'e eklenecek itemlar kontrol ediliyor
        if (ShouldAddToSCInventory(item))
        {
            // This branch returns true after the call, because the call gives back no result to
            // check.
            inventory.AddItemToSlotTresureData(item); // SCInventory1'e ekle
            PlayPickupSound(); // Item toplama sesi
            return true;
        }

        // Normal slotlara eklenebilir itemler kontrol ediliyor
        if (ShouldAddToSlot(item))
        {
            // Eğer iteme eşja stack edilebiliyorsa önce onu ekle
            if (item.canStackable)
            {
                // Scans in index order and stops at the first match. The limit of 10 is the same
                // one InventorySlot.AddItemToSlot checks before it increments.
                for (int i = 0; i < inventoryItems.Length; i++)
                {
                    if (inventoryItems[i] != null && inventoryItems[i].canStackable &&
                        inventoryItems[i].id == item.id && slots[i].itemCount < 10)
                    {
                        slots[i].AddItemToSlot(item);
                        PlayPickupSound(); // Item toplama sesi
                        slots[i].UpdateItemCountText();
                        return true;
                    }
                }
            }

            // Stackable değil veya boş slot varsa ekle
            for (int i = 0; i < inventoryItems.Length; i++)
            {
                if (inventoryItems[i] == null)
                {
                    inventoryItems[i] = item;
                    slots[i].AddItemToSlot(item);
                    PlayPickupSound(); // Item toplama sesi
                    slots[i].UpdateItemCountText();
                    return true;
                }
            }
        }

        // Eğer envanter doluysa veya item uygun değilse
        PlayInventoryFullSound(); // Envanter doluyken çalan ses
        return false; // Envanter dolu veya item uygun değil
    }

    private bool ShouldAddToSCInventory(Item item)
    {
        return item.itemType == Item.ItemType.Farm ||
               item.itemType == Item.ItemType.Gold ||
               item.itemType == Item.ItemType.Sack;
    }

    private bool ShouldAddToSlot(Item item)
    {
        return item.itemType != Item.ItemType.Farm &&
               item.itemType != Item.ItemType.Gold &&
               item.itemType != Item.ItemType.Sack;
    }

    // Pickup sesini çal
    private void PlayPickupSound()
    {
        if (AudioManager.Instance != null && AudioManager.Instance.pickupSound != null)
        {
            AudioManager.Instance.PlayUISound(AudioManager.Instance.pickupSound, 1f);
        }
    }

    // Envanter doluyken çalan sesi çal
    private void PlayInventoryFullSound()
    {
        if (AudioManager.Instance != null && AudioManager.Instance.envanterFullSound != null)
        {
            AudioManager.Instance.PlayUISound(AudioManager.Instance.envanterFullSound, 1f);
        }
    }


    /// <summary>
    /// Matches by reference, and a slot that is not in the array changes nothing.
    /// InventorySlot.ClearSlot calls this, so it only nulls the data entry; calling back into the
    /// slot would recurse.
    /// </summary>
    public void RemoveItemFromInventory(InventorySlot slot)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == slot)
            {
                inventoryItems[i] = null; // Envanteri boşalt
                break;
            }
        }
    }

    public static void CreateNewItem()
    {
        // Clones the template item so each created item is its own instance. Instance must already
        // be set.
        Item newItem = Instantiate(Instance.item);
        if (!Instance.AddItemToInventory(newItem))
        {
            Debug.Log("Inventory is full or item cannot be added.");
        }
    }

    /// <summary>
    /// Only decides whether a type may be used and changes no counts; consuming is left to the
    /// caller. Null items, non-usable items and the three treasure types return false.
    /// </summary>
    public bool UseItem(Item item)
    {
        if (item == null || !item.isUsable)
        {
            return false;
        }

        switch (item.itemType)
        {
            case Item.ItemType.Farm:
            case Item.ItemType.Gold:
            case Item.ItemType.Sack:
                Debug.Log("Bu itemler SCInventory üzerinden kullanılır.");
                return false;

            case Item.ItemType.Marcus:
            case Item.ItemType.Mushroom:
            case Item.ItemType.Parchment:
            case Item.ItemType.Key:
            case Item.ItemType.Potion:
            case Item.ItemType.Sword:
            case Item.ItemType.Hat:
            case Item.ItemType.DataStone:        // Veri Taşı
            case Item.ItemType.TimeStone:        // Zaman Taşı
            case Item.ItemType.LifeStone:        // Yaşam Taşı
            case Item.ItemType.RealityStone:     // Realite Taşı
            case Item.ItemType.DarkStone:        // Karanlık Taşı
            case Item.ItemType.PowerStone:       // Güç Taşı
            case Item.ItemType.SoulStone:        // Ruh Taşı
            case Item.ItemType.Rose:             // Gül
            case Item.ItemType.DavutRing:        // Davut'un Yüzüğü
            case Item.ItemType.Map:              // Haritalar
                return true; // `Ch40Controller`'dan kullanım yapılır.
            default:
                Debug.LogWarning("UseItem: Tanımlı değil " + item.itemName);
                return false;
        }
    }


    // Item miktarını azalt
    public bool ConsumeItem(Item item, int amount = 1)
    {
        // Finds the first slot holding this exact instance. Example: a count of 3 with amount 1
        // leaves 2. A count of 1 drops to 0, which clears the slot and nulls the entry. Returns
        // false only when no slot holds the instance.
        for (int i = 0; i < inventoryItems.Length; i++)
        {
            if (inventoryItems[i] == item)
            {
                slots[i].itemCount -= amount;

                if (slots[i].itemCount <= 0)
                {
                    slots[i].ClearSlot();
                    inventoryItems[i] = null;
                }
                else
                {
                    slots[i].UpdateItemCountText();
                }

                return true;
            }
        }

        return false;
    }

    public bool UseItemByType(Item.ItemType type)
    {
        for (int i = 0; i < inventoryItems.Length; i++)
        {
            var item = inventoryItems[i];
            if (item != null && item.itemType == type)
            {
                // Only the first item of this type is tried; if that use is refused, later slots
                // of the same type are not checked.
                bool used = Ch40Controller.Instance.UseInventoryItem(item);
                if (used)
                {
                    ConsumeItem(item); // 1 adet azalt
                }
                return used;
            }
        }
        return false;
    }
    public void ToggleInventory()
    {
        if (inventoryOpen)
        {
            CloseInventory();
        }
        else
        {
            OpenInventory();
        }
    }

    private void OpenInventory()
    {
        inventoryOpen = true;
        inventoryPanel.SetActive(true);
    }

    private void CloseInventory()
    {
        inventoryOpen = false;
        inventoryPanel.SetActive(false);
    }
}
