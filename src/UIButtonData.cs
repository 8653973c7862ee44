using UnityEngine;

/// <summary>
/// Carries the item of the slot its button belongs to; the slot sets and clears it.
/// </summary>
public class UIButtonData : MonoBehaviour
{
    public Item data; // Slottaki item
}
