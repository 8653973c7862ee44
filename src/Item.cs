using UnityEngine;

/// <summary>
/// Text shown for an item in the UI.
/// </summary>
public interface IDescribable
{
    string GetName();
    string GetDescription();
}

[CreateAssetMenu(fileName = "New Item", menuName = "New Item/Create New Item")]
public class Item : ScriptableObject, IDescribable
{
    /// <summary>
    /// Stacking in the slot inventory compares id, while the SC inventories compare itemName, so
    /// both must be unique per kind.
    /// </summary>
    public int id; //reference for the item to find by script, if gets longer may be usefull when scalling the game
    public string itemName; //name for the item
    /// <summary>
    /// The values are saved to JSON as numbers, so inserting or reordering members changes the
    /// meaning of existing saves.
    /// </summary>
    public enum ItemType
    {
        None,
        Farm,
        Gold,
        Sack,
        Potion,
        Rose,
        Key,
        Marcus,
        Parchment,
        Mushroom,
        DavutRing,
        Sword,
        Hat,
        TimeStone,
        LifeStone,
        DataStone,
        DarkStone,
        PowerStone,
        SoulStone,
        RealityStone,
        Map
    }
    public ItemType itemType;
    public int value;
    public Sprite itemIcon; //icon to be seen in inventory etc
    public bool canStackable; //attribute this for item which can be repeated like eg. food stack
    public bool isUsable;
    public int itemCount;
    public string additionalInfo;

    // GetName metodu ile ItemName döndürülür
    public string GetName()
    {
        return itemName;
    }

    // GetDescription metodu ile itemin açıklaması döndürülür
    public string GetDescription()
    {
        // Name, type and value each end with a newline, followed by additionalInfo.
        return itemName + "\n" +
               string.Format("Tür: {0}\n", itemType) +
               string.Format("Değer: {0}\n", value) +
               additionalInfo;
    }

}
