using UnityEngine;

/// <summary>
/// Title and description shown under an item model in the intro menu's item viewer.
/// </summary>
[CreateAssetMenu(fileName = "New ItemInfo", menuName = "ItemInfo")]
public class ItemInfo : ScriptableObject
{
    public string itemName;
    [TextArea(3, 10)]
    public string itemDescription;
}
