/*
 * Tracks the interactable whose trigger was entered last and exposes it through a static Instance
 * set in each Awake.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class PlayerInteractionHandler : MonoBehaviour
{
    public static PlayerInteractionHandler Instance;
    private IInteractable currentInteractable;

    private void Awake()
    {
        Instance = this;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out IInteractable interactable))
        {
            currentInteractable = interactable;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The equality check keeps leaving an older trigger from clearing a newer one: after
        // entering A, entering B and exiting A, B stays current.
        if (other.TryGetComponent(out IInteractable interactable) && currentInteractable == interactable)
        {
            currentInteractable = null;
        }
    }

    public IInteractable GetCurrentInteractable()
    {
        return currentInteractable;
    }
}
