using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one item model at a time with its ItemInfo text, and rotates it with a mouse drag.
/// </summary>
public class ItemPanelController : MonoBehaviour
{
    public GameObject[] items;
    public float rotationSpeed = 300f; // Rotation speed
    public ItemInfo[] itemInfos; // ScriptableObject array

    public Text titleText;
    public Text descriptionText;
    public Text numberText;

    private int currentIndex = 0;
    public GameObject itemPanel;

    void Update()
    {
        // Run only when itemPanel is active
        if (!itemPanel.activeSelf) return;


        // Dragle döndürmek için giriş kontrolü
        if (Input.GetMouseButtonDown(0))  // Fare basılıyor
        {
            isDragging = true;
        }

        if (Input.GetMouseButtonUp(0))  // Fare bırakılıyor
        {
            isDragging = false;
        }

        if (isDragging)
        {
            // The index is checked because items can be empty or hold null slots.
            if (items != null && currentIndex < items.Length && items[currentIndex] != null)
            {
                // Eşyayı Y ekseninde döndürme işlemi
                float rotationAngle = Input.GetAxis("Mouse X") * rotationSpeed * Time.deltaTime;
                // Dragging right gives a negative angle, which turns the model around world Y.
                items[currentIndex].transform.Rotate(Vector3.up, -rotationAngle, Space.World);
            }
        }
    }

    void Start()
    {
        DeactivateAllItems(); // Tüm eşyaları kapat
        Navigate(0); // Panel açıldığında ilk eşyayı göster
    }
    public void ShowNextItem()
    {
        if (!itemPanel.activeSelf) return;
        Navigate(1);
    }

    public void ShowPreviousItem()
    {
        if (!itemPanel.activeSelf) return;
        Navigate(-1);
    }
    void ShowItem(int index)
    {
        // Run only when itemPanel is active
        if (!itemPanel.activeSelf) return;

        DeactivateAllItems(); // Diğer tüm eşyaları kapat
        if (items[index] != null) items[index].SetActive(true); // Seçili eşyayı aktif yap

        // Ensure the ScriptableObject for the item is not null and index is valid
        if (itemInfos != null && index < itemInfos.Length)
        {
            titleText.text = itemInfos[index].itemName;
            descriptionText.text = itemInfos[index].itemDescription;
            numberText.text = (index + 1) + " / " + items.Length;
        }
        else
        {
            Debug.LogWarning("ItemInfo eksik veya atanmadı!");
        }
    }

    private bool isDragging = false;

    void Navigate(int direction)
    {
        if (items == null || items.Length == 0) // Eşya yoksa çık
        {
            Debug.LogWarning("No items assigned!");
            return;
        }

        // items.Length is added so that moving back from index 0 wraps round: with 4 items,
        // (4+0-1)%4 = 3.
        currentIndex = (items.Length + currentIndex + direction) % items.Length;
        ShowItem(currentIndex);
    }

    void OnDisable()
    {
        DeactivateAllItems(); // Panel kapatıldığında tüm itemları devre dışı bırak
    }

    /// <summary>
    /// OnEnable runs before Start, so at that point the currently chosen item is shown before Start
    /// resets everything.
    /// </summary>
    void OnEnable()
    {
        Navigate(0); // Panel tekrar açıldığında mevcut itemı göster (eşya yoksa çık)
    }



    void DeactivateAllItems()
    {
        foreach (GameObject item in items)
        {
            if (item != null)
            {
                item.SetActive(false);
            }
        }
    }
}
