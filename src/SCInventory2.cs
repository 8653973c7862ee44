using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// ScriptableObject data: changes made in play mode write to the asset and persist in the editor.
/// </summary>
[CreateAssetMenu(fileName = "SCInventoryData", menuName = "SCInventoryData/SCInventory2")]
public class SCInventory2 : ScriptableObject
{
    // Envanter listesi (8 sabit space)
    public List<SlotData2> slotDataList2 = new List<SlotData2>();
    private const int MAX_STACK_SIZE = 10;

    public void ShouldAddToUseableSCInventory2(Item item)
    {
        // Aynı item varsa ve stack limitine ulaşmadıysa, o slota ekle
        SlotData2 existingSlot = FindNonFullSlotWithItem(item);
        if (existingSlot != null)
        {
            // Always positive here, since FindNonFullSlotWithItem already required fewer than 10.
            int spaceLeft = MAX_STACK_SIZE - existingSlot.itemCount;
            if (spaceLeft > 0)
            {
                existingSlot.itemCount++;
                UpdateItemCountTextUI(existingSlot);
                InventoryEventManager.TriggerInventoryUpdate();
                return;
            }
        }

        // Eğer yer yoksa, yeni slot bul
        SlotData2 newSlot = GetEmptySlot();
        // When every slot is full, the item is silently dropped.
        if (newSlot != null)
        {
            newSlot.item = item;
            newSlot.itemCount = 1;
            UpdateItemCountTextUI(newSlot);
            InventoryEventManager.TriggerInventoryUpdate();
        }
    }

    private void UpdateItemCountTextUI(SlotData2 slot)
    {
        if (slot.itemCountText != null)
        {
            slot.itemCountText.text = slot.itemCount > 1 ? slot.itemCount.ToString() : "";
        }
    }

    /// <summary>
    /// Takes from matching slots in order. For example, with counts 4 and 7 and amount 6, the first
    /// drops to 0 and is emptied, the second drops to 5. Without enough in total nothing is taken.
    /// </summary>
    public bool UseItemSC(Item item, int amount)
    {
        if (!HasEnoughItems(item, amount)) return false; // Yeterli sayıda yoksa hiçbir slota dokunma

        List<SlotData2> matchingSlots = FindAllSlotsWithItem(item);
        int remaining = amount;

        foreach (var slot in matchingSlots)
        {
            if (slot.itemCount >= remaining)
            {
                slot.itemCount -= remaining;
                if (slot.itemCount == 0) slot.item = null; // Biten slot boşalır
                UpdateItemCountTextUI(slot);
                InventoryEventManager.TriggerInventoryUpdate();
                return true;
            }
            else
            {
                remaining -= slot.itemCount;
                // A slot emptied this way drops its item, so it can take a different one.
                slot.itemCount = 0;
                slot.item = null;
                UpdateItemCountTextUI(slot);
            }
        }

        return false; // Yeterli sayıda bulunamadı
    }

    public bool HasEnoughItems(Item item, int requiredAmount)
    {
        List<SlotData2> matchingSlots = FindAllSlotsWithItem(item);
        int totalCount = 0;

        foreach (var slot in matchingSlots)
        {
            totalCount += slot.itemCount;
            if (totalCount >= requiredAmount)
                return true;
        }

        return false;
    }

    private SlotData2 GetEmptySlot()
    {
        foreach (var slot in slotDataList2)
        {
            if (slot.item == null)
            {
                return slot;
            }
        }
        return null;
    }

    private SlotData2 FindNonFullSlotWithItem(Item item)
    {
        foreach (var slot in slotDataList2)
        {
            // Matches by itemName, not id.
            if (slot.item != null && slot.item.itemName == item.itemName && slot.itemCount < MAX_STACK_SIZE)
            {
                return slot;
            }
        }
        return null;
    }

    private List<SlotData2> FindAllSlotsWithItem(Item item)
    {
        List<SlotData2> result = new List<SlotData2>();
        foreach (var slot in slotDataList2)
        {
            if (slot.item != null && slot.item.itemName == item.itemName)
            {
                result.Add(slot);
            }
        }
        return result;
    }

    public void OnItemDoubleClicked2(SlotData2 clickedSlot)
    {
    }

    [System.Serializable]
    public class SlotData2
    {
        public Item item; // Slot'taki item
        public int itemCount; // Item sayısı
        public Sprite itemIcon; // Item'in ikonu
        public TextMeshProUGUI itemCountText; // Item sayısını gösteren TMP Text modülü
    }
}
