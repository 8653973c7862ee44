using UnityEngine;

/// <summary>
/// Marks a world object as a find-mission target. Ch40Controller compares Item with the current
/// mission's target and, unless isPersistent, destroys this object on success.
/// </summary>
public class ItemController : MonoBehaviour
{
    public Item Item; // Görev hedefi olan item
    public bool isPersistent = false; // Görev bitince sahnede kalsın mı
}
