using UnityEngine;

/// <summary>
/// Olric's power: brings the worker to a point near the hero. Initialize takes the scene's worker,
/// or makes one from the prefab when the scene has none.
/// </summary>
public class WorkerTeleportSystem : MonoBehaviour
{
    private GameObject worker; // Işınlanacak worker

    public void Initialize(GameObject workerPrefab)
    {
        WorkerController sceneWorker = FindObjectOfType<WorkerController>();

        if (sceneWorker != null)
        {
            worker = sceneWorker.gameObject;
        }
        else if (workerPrefab != null)
        {
            worker = Instantiate(workerPrefab);
            Debug.Log("Sahnede worker yok, prefab'dan oluşturuldu: " + worker.name);
        }
        else
        {
            Debug.LogWarning("Worker prefab atanmamış!");
        }
    }

    /// <summary>
    /// A worker that was never taken, or was destroyed, is taken again first.
    /// </summary>
    public void TeleportWorker(GameObject workerPrefab, Vector3 destination)
    {
        if (worker == null)
        {
            Initialize(workerPrefab);
        }

        if (worker == null) return;

        worker.transform.position = destination;

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.teleportSound, destination);
        }

        Debug.Log("Worker ışınlandı: " + destination);
    }
}
