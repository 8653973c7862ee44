/// <summary>
/// Tells every enabled slot UI to refresh its count after an inventory change.
/// </summary>
public static class InventoryEventManager
{
    public static event System.Action OnInventoryUpdate;

    public static void TriggerInventoryUpdate()
    {
        OnInventoryUpdate?.Invoke();
    }
}
