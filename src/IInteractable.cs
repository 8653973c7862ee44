/// <summary>
/// An object the hero can use an item on.
/// </summary>
public interface IInteractable
{
    bool CanInteract(Item item);
    void Interact(Item item);
}
