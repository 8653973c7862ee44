/*
 * When an object tagged Player enters its trigger, hands its Item to the inventory manager and
 * hides itself only if the add succeeded.
 */
using System.Diagnostics;
using UnityEngine;

[DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
public class ItemPickup : MonoBehaviour
{
    public Item Item;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PickedAddToInventory();
        }
    }

    public void PickedAddToInventory()
    {
        if (InventoryManager.Instance.AddItemToInventory(this.Item))
        {
            this.gameObject.SetActive(false);
        }
    }

    private string GetDebuggerDisplay()
    {
        return this.ToString();
    }
}
