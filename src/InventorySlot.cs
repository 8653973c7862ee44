using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One UI slot showing a single item type and its stack count, up to 10.
/// </summary>
public class InventorySlot : MonoBehaviour
{
    public Image itemIcon; // Item'in ikonu
    public TextMeshProUGUI itemCountText; // Item sayısını gösteren TMP Text modülü
    public Item currentItem; // Şu anki Item
    public int itemCount = 0; // Slot içindeki item adeti

    private Ch40Controller ch40Controller;

    private void Start()
    {
        // Found once at Start, so a controller created later is not picked up.
        ch40Controller = FindObjectOfType<Ch40Controller>();

        // UI elemanlarının eksiksiz bağlandığından emin ol
        if (itemIcon == null || itemCountText == null)
        {
            Debug.LogError("HATA: UI elemanları eksik! Slot ID: " + gameObject.name);
        }
    }

    // Slot'a item ekle
    public void AddItemToSlot(Item newItem)
    {
        if (newItem == null)
        {
            Debug.LogError("HATA: Eklenecek item NULL! JSON verisini kontrol et.");
            return;
        }

        // UI bileşenleri eksikse, loglayarak hatayı tespit et
        if (itemIcon == null || itemCountText == null)
        {
            Debug.LogError("HATA: UI elemanları eksik! Slot ID: " + gameObject.name);
            return;
        }

        // Slot boşsa veya stacklenebiliyorsa itemi ekle
        if (currentItem == null)
        {
            // Boş slotu doldur
            currentItem = newItem;
            itemIcon.sprite = newItem.itemIcon;
            itemIcon.gameObject.SetActive(true);
            itemCount = 1; // İlk itemi ekle
            UpdateItemCountText(); // Slot içindeki item sayısını güncelle
        }
        else if (currentItem.canStackable && newItem.canStackable && currentItem.id == newItem.id && itemCount < 10)
        {
            // Aynı türdeki itemlerse ve slot 10'dan az item içeriyorsa stackle
            itemCount++;
            UpdateItemCountText(); // Slot içindeki item sayısını güncelle
        }

        // Butona item referansı ekleme
        UIButtonData buttonData = GetComponent<UIButtonData>();
        if (buttonData != null)
        {
            buttonData.data = newItem; // Butona item bilgisi eklenir
        }
    }

    // Slot'daki item kullanıldığında item sayısını azalt
    public void OnSlotButtonClick()
    {
        if (currentItem != null && ch40Controller.UseInventoryItem(currentItem))
        {
            itemCount--;
            if (itemCount <= 0)
            {
                // ClearSlot empties the text first; the update that follows leaves it blank
                // because the count is now 0.
                ClearSlot();
            }
            UpdateItemCountText(); // Slot içindeki item sayısını güncelle
        }
    }

    // Slotu temizlemek ve itemi kaldırmak
    public void ClearSlot()
    {
        currentItem = null;
        itemIcon.sprite = null;
        itemIcon.gameObject.SetActive(false);
        itemCount = 0;
        itemCountText.text = ""; // İçerideki item sayısını da temizle

        UIButtonData buttonData = GetComponent<UIButtonData>();
        if (buttonData != null)
        {
            buttonData.data = null; // Butondaki item bilgisini kaldır
        }

        // Keeps InventoryManager's array in step; this needs Instance set, so slots must not be
        // cleared before its Awake.
        InventoryManager.Instance.RemoveItemFromInventory(this);
    }
    public void UpdateItemCountText()
    {
        if (itemCountText != null)
        {
            // A count of 1 is left blank on purpose, so only stacks show a number.
            if (itemCount > 1)
            {
                itemCountText.text = itemCount.ToString();
            }
            else
            {
                itemCountText.text = ""; // not showing for 1 item
            }
        }
    }
}
