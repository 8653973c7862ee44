/*
 * Keeps the Farm, Gold and Sack items in a list of slots stored in this asset, which
 * InventoryManager fills when such items are picked up. Slots match items by itemName, so pickups
 * with the same name add to the first matching slot with no upper limit. Each change raises
 * InventoryEventManager's update event. A double click on ten of the item named Farm turns them
 * into a new item in the main inventory.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

[CreateAssetMenu(fileName = "SCInventoryData", menuName = "SCInventoryData/SCInventory")]
public class SCInventory1 : ScriptableObject
{
    // Envanter listesi (Farm, Gold, Sack için sabit 3 space)
    public List<SlotData> slotDataList = new List<SlotData>();

    public void AddItemToSlotTresureData(Item item)
    {
        // Aynı item varsa itemCount artır
        SlotData existingSlot = FindSlotWithItem(item);
        // When no slot has this name and none is empty, the item is dropped with no event or
        // message.
        if (existingSlot != null)
        {
            existingSlot.itemCount++;
            UpdateItemCountTextUI(existingSlot.itemCountText, existingSlot);
            InventoryEventManager.TriggerInventoryUpdate(); // Envanter güncellenince tetiklenir
        }
        else
        {
            // Boş bir slot bul ve itemi ekle
            SlotData emptySlot = GetEmptySlot();
            if (emptySlot != null)
            {
                emptySlot.item = item;
                emptySlot.itemCount = 1;
                UpdateItemCountTextUI(emptySlot.itemCountText, emptySlot);
                InventoryEventManager.TriggerInventoryUpdate(); // Envanter güncellenince tetiklenir
            }
        }
    }

    private void UpdateItemCountTextUI(TextMeshProUGUI itemCountText, SlotData slot)
    {
        if (itemCountText != null)
        {
            // A count of 1 or 0 shows blank text, the same as InventorySlot.
            if (slot.itemCount > 1)
            {
                itemCountText.text = slot.itemCount.ToString();
            }
            else
            {
                itemCountText.text = ""; // not showing for 1 item
            }
        }
    }

    public bool UseItemSC(Item item, int amount)
    {
        SlotData slot = FindSlotWithItem(item);
        // Needs the whole amount in the single matching slot and a usable item. A slot that
        // reaches 0 keeps its item.
        if (slot != null && slot.itemCount >= amount)
        {
            if (item.isUsable)
            {
                slot.itemCount -= amount; // İtem sayısını azalt
                InventoryEventManager.TriggerInventoryUpdate(); // Envanter güncellenince tetiklenir
                return true;
            }
        }
        return false;
    }

    public bool HasEnoughItems(Item item, int requiredAmount)
    {
        SlotData slot = FindSlotWithItem(item);
        return slot != null && slot.itemCount >= requiredAmount;
    }

    /// <summary>
    /// Returns the first slot with no item, or null when every slot is taken.
    /// </summary>
    private SlotData GetEmptySlot()
    {
        foreach (var slot in slotDataList)
        {
            if (slot.item == null)
            {
                return slot;
            }
        }
        return null;
    }

    private SlotData FindSlotWithItem(Item item)
    {
        foreach (var slot in slotDataList)
        {
            if (slot.item != null && slot.item.itemName == item.itemName) // ID yerine itemName kullan
            {
                return slot;
            }
        }
        return null;
    }

    public Item GetItemByName(string name)
    {
        foreach (var slot in slotDataList)
        {
            if (slot.item != null && slot.item.itemName == name)
            {
                return slot.item;
            }
        }
        return null;
    }

    public void OnItemDoubleClicked(SlotData clickedSlot)
    {
        if (clickedSlot != null && clickedSlot.item != null)
        {
            // The name is compared case-sensitively, so only an item named exactly Farm starts
            // crafting.
            if (clickedSlot.item.itemName == "Farm")
            {
                UseFarmItem(clickedSlot);
            }
        }
    }

    private void UseFarmItem(SlotData farmSlot)
    {
        // Example: 23 Farm becomes 13, and InventoryManager.CreateNewItem adds one copy of its
        // template item. At 9, nothing changes.
        if (farmSlot.itemCount >= 10)
        {
            farmSlot.itemCount -= 10;
            InventoryEventManager.TriggerInventoryUpdate(); // Envanter güncellenince tetiklenir
            InventoryManager.CreateNewItem();
            Debug.Log("10 farm used to create 1 kendir pot.");
            UpdateItemCountTextUI(farmSlot.itemCountText, farmSlot);
        }
        else
        {
            Debug.Log("Not enough farm items to create a green pot.");
        }
    }

    [System.Serializable]
    public class SlotData
    {
        public Item item; // Slot'taki item
        public int itemCount; // Item sayısı
        public Sprite itemIcon; // Item'in ikonu
        /// <summary>
        /// Text that the count updates write to; when it is null, the text is left untouched.
        /// </summary>
        public TextMeshProUGUI itemCountText; // Item sayısını gösteren TMP Text modülü
    }
}
