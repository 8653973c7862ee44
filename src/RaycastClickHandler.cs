/*
 * On each left-click, casts a ray from mainCamera through the cursor. If the collider hit is
 * tagged RemoveButton and carries RemoveWorkerButton, workerHammer is asked to destroy that
 * button's builtObject.
 */
using UnityEngine;

public class RaycastClickHandler : MonoBehaviour
{
    public Camera mainCamera;
    public WorkerHammer workerHammer;

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) // Sol fare tuşu
        {
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

            // Only the nearest hit is examined, so any collider in front of the button takes the
            // click.
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                // Eğer tıklanan objenin tagi RemoveButton ise
                if (hit.collider.CompareTag("RemoveButton"))
                {
                    Debug.Log("Silme butonuna tıklandı: " + hit.collider.gameObject.name);

                    RemoveWorkerButton removeButton = hit.collider.GetComponent<RemoveWorkerButton>();
                    if (removeButton != null && workerHammer != null)
                    {
                        workerHammer.DestroyBuiltObject(removeButton.builtObject);
                    }
                }
            }
        }
    }
}
