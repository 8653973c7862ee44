/*
 * Builds the UI slots for an SCInventory2 asset once at Start, one prefab instance per entry in
 * its slot list, and shows or hides a panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SC2InventoryUI : MonoBehaviour
{
    public GameObject slotPrefab;
    public Transform slotParent;
    public SCInventory2 inventory2; // SC2Inventory ScriptableObject'ini buraya atayın
    public GameObject inventoryPanel;
    private bool isInventoryOpen2 = false;

    private void Start()
    {
        CreateInventorySlots(); // UI slot'larını başlat
    }

    private void CreateInventorySlots()
    {
        var slotDataList = inventory2.slotDataList2;

        int slotCount = slotDataList.Count;
        Debug.Log("Mevcut Slot Sayısı: " + slotCount); // Debug log ile mevcut slot sayısını kontrol et

        // slotParent içindeki eski slotları temizle
        foreach (Transform child in slotParent)
        {
            // Destroy takes effect at the end of the frame, so the old children are still present
            // while the new slots are added.
            Destroy(child.gameObject);
        }

        // Yeni slotları oluşturuyoruz
        foreach (var slotData2 in slotDataList)
        {
            GameObject slotObj = Instantiate(slotPrefab, slotParent);
            SC2InventorySlot slotUI = slotObj.GetComponent<SC2InventorySlot>();

            // Filled entries set the icon and count; empty entries are reset to a blank icon and
            // text.
            if (slotData2.item != null)
            {
                slotUI.SetSlotData2(slotData2); // Item'ı set et
            }
            else
            {
                slotUI.ClearSlot2(); // Slotu temizle
            }
        }
    }

    public void ToggleInventory2()
    {
        // Toggling only flips the panel; the slots are not rebuilt here.
        isInventoryOpen2 = !isInventoryOpen2;
        if (isInventoryOpen2)
        {
            OpenInventory2();
        }
        else
        {
            CloseInventory2();
        }
    }

    private void CloseInventory2()
    {
        inventoryPanel.SetActive(false);
    }

    private void OpenInventory2()
    {
        inventoryPanel.SetActive(true);
    }
}
