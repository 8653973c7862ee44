using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SC2InventorySlot : MonoBehaviour
{
    public Image itemIcon; // Item'in ikonu
    public TextMeshProUGUI itemCountText; // Item sayısını gösteren TMP Text modülü
    public SCInventory2 inventory2; // SCInventory referansı

    private SCInventory2.SlotData2 slotData2;

    /// <summary>
    /// Holds a reference to the shared slot data, so later count changes show up on the next update
    /// event.
    /// </summary>
    public void SetSlotData2(SCInventory2.SlotData2 data) // SlotData2, SCInventory2 sınıfı içinde tanımlı
    {
        slotData2 = data;
        if (slotData2.item != null)
        {
            itemIcon.sprite = slotData2.item.itemIcon;
            itemCountText.text = slotData2.item.itemCount.ToString();
            UpdateItemCountTextSC2(); // UI'yi güncellemek için
        }
        else
        {
            itemIcon.sprite = null;
            itemCountText.text = "";
            UpdateItemCountTextSC2(); // UI'yi sıfırlamak için
        }
    }

    public SCInventory2.SlotData2 GetSlotData()
    {
        return slotData2; // SlotData2 döndür
    }

    public void ClearSlot2()
    {
        slotData2 = null; // slotData'yı null yap
        itemIcon.sprite = null; // Slot temizleniyor
        itemCountText.text = ""; // Sayıyı sıfırlıyoruz
    }

    public void UpdateItemCountTextSC2()
    {
        Debug.Log("UpdateItemCountTextSC2 is called");

        // Cleared slots have null data and keep an empty label through updates.
        if (itemCountText != null && slotData2 != null)
        {
            if (slotData2.itemCount > 0)
            {
                itemCountText.text = slotData2.itemCount.ToString();
            }
            else
            {
                itemCountText.text = ""; // Boşsa sayıyı gösterme
            }
        }
    }

    // Button'ın ScInventorySlot'taki OnClick() event'ini tetikleyelim
    public void OnSlotClicked2()
    {
        Debug.Log("Slot clicked!"); // Doğru tıklama olay zincirini doğrulamak için.

        // Clicks on empty slots are ignored.
        if (slotData2 != null)
        {
            // Item'in tıklanmasına göre ScInventory2'ye olayları yaymak
            if (inventory2 != null)
            {
                inventory2.OnItemDoubleClicked2(slotData2); // ScInventorySlot'taki veriyle ScInventory2'ye veri aktarımı yapılıyor
            }
            else
            {
                Debug.LogWarning("Inventory reference is not set in SCInventorySlot!");
            }
        }
    }

    private void OnEnable()
    {
        // Subscribes only while enabled, so disabled slots are not refreshed and no handler
        // outlives the object.
        InventoryEventManager.OnInventoryUpdate += UpdateItemCountTextSC2; // Event subscription
    }

    private void OnDisable()
    {
        InventoryEventManager.OnInventoryUpdate -= UpdateItemCountTextSC2; // Aboneliği kaldırıyoruz
    }
}
