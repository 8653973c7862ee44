/*
 * Converts the inventory's Item array to and from a file named inventory.json under
 * Application.persistentDataPath, using the path that Awake sets. Each Item becomes an ItemDatas
 * record wrapped in SerializationWrapper for JsonUtility, and loading builds fresh Item instances
 * from those records. Icons are stored only as sprite names. They are reloaded from an Icons
 * folder under Resources, and sprites that are found go into a cache.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ItemDataBase : MonoBehaviour
{
    [Header("Inspector üzerinden tüm itemleri buradan yönetebilirsiniz")]
    public List<Item> allItemsDatabase;
    private string saveFilePath;
    /// <summary>
    /// Reused between saves and rebuilt only when the slot count changes. Empty entries keep their
    /// old fields and are marked only by isEmpty.
    /// </summary>
    private ItemDatas[] cachedSlots; // JSON serializable version
    private Dictionary<string, Sprite> iconCache = new Dictionary<string, Sprite>(); // Sprite cache

    private void Awake()
    {
        saveFilePath = Path.Combine(Application.persistentDataPath, "inventory.json");
    }

    public void SaveInventory(Item[] inventoryItems)
    {
        if (cachedSlots == null || cachedSlots.Length != inventoryItems.Length)
        {
            cachedSlots = new ItemDatas[inventoryItems.Length];
        }

        for (int i = 0; i < inventoryItems.Length; i++)
        {
            if (cachedSlots[i] == null)
            {
                cachedSlots[i] = new ItemDatas();
            }

            if (inventoryItems[i] != null)
            {
                cachedSlots[i].isEmpty = false;
                cachedSlots[i].id = inventoryItems[i].id;
                cachedSlots[i].itemName = inventoryItems[i].itemName;
                cachedSlots[i].itemType = inventoryItems[i].itemType;
                cachedSlots[i].value = inventoryItems[i].value;
                cachedSlots[i].canStackable = inventoryItems[i].canStackable;
                // Item.itemCount is saved; InventoryManager sets it to the slot's stack count.
                cachedSlots[i].itemCount = inventoryItems[i].itemCount;
                cachedSlots[i].additionalInfo = inventoryItems[i].additionalInfo;
                cachedSlots[i].isUsable = inventoryItems[i].isUsable;
                // Only the sprite name is stored, so loading finds the icon only if a sprite with
                // that name is in Resources/Icons.
                cachedSlots[i].itemIconPath = inventoryItems[i].itemIcon != null ? inventoryItems[i].itemIcon.name : ""; // sprite'ı ismiyle kaydedelim
            }
            else
            {
                cachedSlots[i].isEmpty = true;
            }
        }

        var wrapper = new SerializationWrapper<ItemDatas>(cachedSlots);
        string json = JsonUtility.ToJson(wrapper, prettyPrint: false); // pretty formatting'e gerek yok runtime'da

        File.WriteAllText(saveFilePath, json);
        Debug.Log("Inventory saved to: " + saveFilePath);
    }

    public Item[] LoadInventory()
    {
        if (!File.Exists(saveFilePath))
        {
            Debug.LogWarning("Save dosyası bulunamadı, boş inventory yükleniyor.");
            // A missing file gives a zero-length array rather than null, so callers can loop over
            // it without a check.
            return new Item[0];
        }

        string json = File.ReadAllText(saveFilePath);
        SerializationWrapper<ItemDatas> wrapper = JsonUtility.FromJson<SerializationWrapper<ItemDatas>>(json);
        ItemDatas[] slots = wrapper.items;

        Item[] loadedItems = new Item[slots.Length];

        for (int i = 0; i < slots.Length; i++)
        {
            // Null records and records flagged isEmpty both come back as null slots.
            if (slots[i] != null && !slots[i].isEmpty)
            {
                // Loaded items are new runtime instances, not the assets listed in
                // allItemsDatabase, so they do not equal those assets by reference.
                Item newItem = ScriptableObject.CreateInstance<Item>();

                newItem.id = slots[i].id;
                newItem.itemName = slots[i].itemName;
                newItem.itemType = slots[i].itemType;
                newItem.value = slots[i].value;
                newItem.canStackable = slots[i].canStackable;
                newItem.itemCount = slots[i].itemCount;
                newItem.additionalInfo = slots[i].additionalInfo;
                newItem.isUsable = slots[i].isUsable;

                // Sprite yükleme işlemi burada yapılıyor:
                if (!string.IsNullOrEmpty(slots[i].itemIconPath))
                {
                    // Only sprites that were found get cached, so a failed name is looked up again
                    // on each load, and the item gets a null icon.
                    if (!iconCache.TryGetValue(slots[i].itemIconPath, out Sprite sprite))
                    {
                        sprite = Resources.Load<Sprite>("Icons/" + slots[i].itemIconPath);
                        if (sprite != null)
                        {
                            iconCache[slots[i].itemIconPath] = sprite;
                        }
                        else
                        {
                            Debug.LogWarning("Item icon yüklenemedi: " + slots[i].itemIconPath);
                        }
                    }
                    newItem.itemIcon = sprite;
                }
                else
                {
                    newItem.itemIcon = null;
                }

                loadedItems[i] = newItem;
            }
            else
            {
                loadedItems[i] = null;
            }
        }

        return loadedItems;
    }
}
