using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One inventory cell in the UI, mirroring a SlotData from SCInventory1 and forwarding clicks to
/// that inventory.
/// </summary>
public class SCInventorySlot : MonoBehaviour
{
    // UI Elements
    public Image itemIcon;              // Item icon
    public TextMeshProUGUI itemCountText; // Item count text

    public SCInventory1 inventory; // Envantere referans

    // Slot data
    private SCInventory1.SlotData slotData;

    // Slot verilerini ayarlama
    public void SetSlotData(SCInventory1.SlotData data)
    {
        slotData = data;
        if (slotData.item != null)
        {
            itemIcon.sprite = slotData.item.itemIcon;
            itemCountText.text = slotData.item.itemCount.ToString();
            // Overwrites the text set just above with slotData.itemCount, so the slot's own count
            // wins over the item's count when both are set.
            UpdateItemCountTextSC(); // Item count UI'da doğru şekilde güncellenir
        }
        else
        {
            itemIcon.sprite = null;
            itemCountText.text = "";
            UpdateItemCountTextSC();          // Slot boşaldığında da metin temizlenir
        }

        // UIButtonData bileşeni varsa, güncelle
        UIButtonData uiButtonData = GetComponent<UIButtonData>();
        if (uiButtonData != null)
        {
            // slotData is non-null on this path only if the caller passed non-null data; the
            // null-conditional keeps a null argument from throwing here.
            uiButtonData.data = slotData?.item;  // Item verisini UIButtonData'ya aktar
        }

    }

    // Slot verilerini döndürme
    public SCInventory1.SlotData GetSlotData()
    {
        return slotData; // Slota özel veriyi döndürüyoruz
    }

    // Slotu temizleme
    public void ClearSlot()
    {
        // Clearing drops the data reference, so later count updates and clicks on this slot do
        // nothing until SetSlotData is called again.
        slotData = null;
        itemIcon.sprite = null;
        itemCountText.text = "";

        // UIButtonData bileşenindeki item verisini de temizleyin
        UIButtonData uiButtonData = GetComponent<UIButtonData>();
        if (uiButtonData != null)
        {
            uiButtonData.data = null;
        }
    }

    /// <summary>
    /// Also runs on every InventoryEventManager.OnInventoryUpdate while enabled; a count of zero or
    /// less shows an empty label rather than "0".
    /// </summary>
    public void UpdateItemCountTextSC()
    {
        Debug.Log("UpdateItemCountTextSC is called");

        if (itemCountText != null && slotData != null)
        {
            if (slotData.itemCount > 0)
            {
                itemCountText.text = slotData.itemCount.ToString();
            }
            else
            {
                itemCountText.text = "";  // Eğer item yoksa, metin boş kalır
            }
        }
    }
    public void OnSlotClicked()
    {
        Debug.Log("Slot clicked!");
        // Clicks on an empty or cleared slot are ignored.
        if (slotData != null)
        {
            if (inventory != null)
            {
                inventory.OnItemDoubleClicked(slotData);  // Parametreyi doğru şekilde geçiyoruz
            }
            else
            {
                Debug.LogWarning("Inventory reference is not set in SCInventorySlot!");
            }
        }
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps disabled or destroyed slots from
    /// receiving inventory update events.
    /// </summary>
    private void OnEnable()
    {
        // Eventi dinlemeye başlıyoruz
        InventoryEventManager.OnInventoryUpdate += UpdateItemCountTextSC;
    }

    private void OnDisable()
    {
        // Script devre dışı kaldığında eventi dinlemeyi bırakıyoruz
        InventoryEventManager.OnInventoryUpdate -= UpdateItemCountTextSC;
    }
}
