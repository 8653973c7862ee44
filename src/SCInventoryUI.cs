using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Builds one slot object per entry in the inventory's slot list and shows or hides the inventory
/// panel.
/// </summary>
public class SCInventoryUI : MonoBehaviour
{
    public GameObject slotPrefab;   // Slot prefabı
    public Transform slotParent;    // Slotların instantiate edileceği "Scroll View Content" parent nesnesi
    public SCInventory1 inventory; // Envanter referansı
    public GameObject inventoryPanel; // Envanter paneli

    private bool isInventoryOpen = false; // Envanterin açık olup olmadığını kontrol etmek için
    void Start()
    {

        CreateInventorySlots();
    }

    /// <summary>
    /// Rebuilds the whole grid: slot objects follow the list order, and an entry with no item still
    /// gets an empty slot, so the grid size equals slotDataList.Count.
    /// </summary>
    void CreateInventorySlots()
    {
        // Mevcut slot verilerini alıyoruz
        List<SCInventory1.SlotData> slotDataList = inventory.slotDataList;  // Inventory'den SlotData listesini alıyoruz

        int slotCount = slotDataList.Count;  // Şu an kaç slot olduğunu alıyoruz
        Debug.Log("Mevcut Slot Sayısı: " + slotCount);  // Slot sayısını konsola yazdırıyoruz

        // Slotları instantiate ederken, mevcut slot sayısına göre işlem yapıyoruz
        foreach (Transform child in slotParent)
        {
            // Destroy takes effect at the end of the frame, so old children are still present
            // while the new slots are added in the same call.
            Destroy(child.gameObject);  // Mevcut slotları temizliyoruz
        }

        // Mevcut slotları ekliyoruz
        foreach (var slotData in slotDataList)
        {
            GameObject slotObj = Instantiate(slotPrefab, slotParent);  // Slotları yerleştiriyoruz
            SCInventorySlot slot = slotObj.GetComponent<SCInventorySlot>();

            if (slotData.item != null)
            {
                slot.SetSlotData(slotData);  // Slot verisini ayarlıyoruz
            }
            else
            {
                slot.ClearSlot();  // Boş slot ayarlıyoruz
            }
        }
    }

    // Envanter paneli açma fonksiyonu
    public void ToggleInventory()
    {
        // The flag starts false and is not read from the panel, so the first toggle always opens
        // it even if the panel was already active in the scene.
        isInventoryOpen = !isInventoryOpen; // Açık ise kapat, kapalı ise aç

        if (isInventoryOpen)
        {
            OpenInventory(); // Envanteri aç
        }
        else
        {
            CloseInventory(); // Envanteri kapat
        }
    }

    // Envanter Paneli Kapatma
    void CloseInventory()
    {
        inventoryPanel.SetActive(false); // Envanter paneli gizlenir
    }

    // Envanter Paneli Açma
    void OpenInventory()
    {
        inventoryPanel.SetActive(true); // Envanter paneli aktif edilir
    }

}
