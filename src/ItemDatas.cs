/// <summary>
/// One saved inventory slot, written to and read from inventory.json through JsonUtility.
/// </summary>
[System.Serializable]
public class ItemDatas
{
    public bool isEmpty;
    public int id;
    public string itemName;
    public Item.ItemType itemType;
    public int value;
    public bool canStackable;
    public int itemCount;
    public string additionalInfo;
    public bool isUsable;
    public string itemIconPath; // Sprite adı, Resources/Icons altında aranır
}
