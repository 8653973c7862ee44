using UnityEngine;

/// <summary>
/// Both references must be set, or a click only logs a warning and nothing is removed.
/// </summary>
public class RemoveWorkerButton : MonoBehaviour
{
    public WorkerHammer workerHammer; // WorkerHammer bileşeni
    public GameObject builtObject; // Silinecek inşa edilmiş obje

    public void OnClicked()
    {
        if (workerHammer != null && builtObject != null)
        {
            Debug.Log("Silme işlemi başlatıldı.");
            workerHammer.DestroyBuiltObject(builtObject); // İnşa edilmiş objeyi silme işlemi
        }
        else
        {
            Debug.LogWarning("WorkerHammer veya builtObject null.");
        }
    }
}
