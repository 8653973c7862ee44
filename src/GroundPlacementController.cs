/*
 * Lets the player place a chosen prefab with a preview that follows the mouse. StartPlacement
 * takes a preview from a per-prefab pool and caches its materials; each frame Update moves it to
 * the mouse hit, turns it by the scroll wheel, tints it with invalidMaterial whenever
 * worker.CanBuildHere rejects the spot, and on left click passes the index, position and rotation
 * to worker.BuildingStructure. Escape or a click puts the preview back in its pool.
 * currentPlaceableObject and currentPrefabIndex change together, and the index must still be valid
 * when a preview is returned, since ReturnToPool finds the queue by it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundPlacementController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] placeableObjectPrefabs;
    [SerializeField]
    private WorkerHammer worker;
    [SerializeField]
    private Material invalidMaterial;
    private GameObject currentPlaceableObject;
    private float mouseWheelRotation;
    /// <summary>
    /// -1 means no placement is running.
    /// </summary>
    private int currentPrefabIndex = -1;
    /// <summary>
    /// Hidden previews waiting for reuse, one queue per prefab.
    /// </summary>
    private Dictionary<GameObject, Queue<GameObject>> previewPool = new Dictionary<GameObject, Queue<GameObject>>();
    /// <summary>
    /// Flattened sharedMaterials of each preview, in renderer order, cached once per preview
    /// object.
    /// </summary>
    private Dictionary<GameObject, Material[]> originalMaterials = new Dictionary<GameObject, Material[]>();

    void Awake()
    {
        // One preview is made for each prefab at startup; its colliders, its children's too, are
        // removed so mouse raycasts do not hit the preview itself.
        foreach (var prefab in placeableObjectPrefabs)
        {
            // A prefab listed twice gets two previews in the same queue.
            if (!previewPool.ContainsKey(prefab))
            {
                previewPool[prefab] = new Queue<GameObject>();
            }

            GameObject preview = Instantiate(prefab);
            preview.SetActive(false);

            foreach (Collider col in preview.GetComponentsInChildren<Collider>(true))
                Destroy(col); // Önizlemede çarpışma engeli olmasın

            previewPool[prefab].Enqueue(preview);
        }
    }

    void Update()
    {
        HandleObjectCancellation();

        if (currentPlaceableObject != null)
        {
            MoveCurrentObjectToMouse();
            RotateFromMouseWheel();
            UpdatePreviewMaterial(); // Dinamik olarak preview material güncelleme
            ReleaseIfClicked();
        }
    }

    public void StartPlacement(int prefabIndex)
    {
        if (currentPlaceableObject != null)
        {
            // Returned before currentPrefabIndex is overwritten, so it goes back to the queue of
            // the prefab it came from.
            ReturnToPool(currentPlaceableObject);
        }

        currentPrefabIndex = prefabIndex;
        // prefabIndex must be within placeableObjectPrefabs.
        GameObject prefab = placeableObjectPrefabs[prefabIndex];
        currentPlaceableObject = GetFromPool(prefab);

        if (currentPlaceableObject != null)
        {
            // Activated first: an inactive preview's renderers are not found, and UpdatePreviewMaterial
            // reads the cache for every active renderer.
            currentPlaceableObject.SetActive(true);
            CacheOriginalMaterials(currentPlaceableObject);
        }
        else
        {
            Debug.LogWarning("Preview pool boş! Prefab: " + prefab.name);
        }
    }

    void ReleaseIfClicked()
    {
        if (Input.GetMouseButtonDown(0) && currentPlaceableObject != null)
        {
            // The build request uses the preview's last position and rotation, read before the
            // preview is pooled and the index cleared.
            Vector3 position = currentPlaceableObject.transform.position;
            Quaternion rotation = currentPlaceableObject.transform.rotation;

            if (currentPrefabIndex >= 0)
            {
                worker.BuildingStructure(currentPrefabIndex, position, rotation); // Gerçek nesne inşaatı
            }

            // Pooled before the index is reset to -1, because ReturnToPool reads it.
            ReturnToPool(currentPlaceableObject); // Önizleme havuza geri alınsın
            currentPlaceableObject = null;
            currentPrefabIndex = -1;
            mouseWheelRotation = 0f;
        }
    }

    void MoveCurrentObjectToMouse()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // When the ray hits nothing, the preview keeps its last position and rotation.
        if (Physics.Raycast(ray, out hit))
        {
            currentPlaceableObject.transform.position = hit.point;
            // Tilts the preview so its up axis matches the surface normal.
            currentPlaceableObject.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        }
    }

    void RotateFromMouseWheel()
    {
        // The wheel total is kept, and since a ray hit resets the rotation each frame, the preview
        // is turned by total × 10 degrees about its own up axis; three scroll steps give 30
        // degrees.
        mouseWheelRotation += Input.mouseScrollDelta.y;
        currentPlaceableObject.transform.Rotate(Vector3.up, mouseWheelRotation * 10f);
    }

    private void HandleObjectCancellation()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && currentPlaceableObject != null)
        {
            ReturnToPool(currentPlaceableObject);
            currentPlaceableObject = null;
            currentPrefabIndex = -1;
            mouseWheelRotation = 0f;
        }
    }

    GameObject GetFromPool(GameObject prefab)
    {
        if (!previewPool.ContainsKey(prefab))
        {
            previewPool[prefab] = new Queue<GameObject>();
        }

        if (previewPool[prefab].Count > 0)
        {
            return previewPool[prefab].Dequeue(); // Havuzdan al
        }
        else
        {
            // Previews made here keep their colliders, unlike those built in Awake.
            GameObject newObject = Instantiate(prefab);
            newObject.SetActive(false);
            return newObject; // Yoksa yeni oluştur
        }
    }

    void ReturnToPool(GameObject obj)
    {
        obj.SetActive(false);

        // The queue is chosen by currentPrefabIndex, not by the object itself.
        GameObject prefab = placeableObjectPrefabs[currentPrefabIndex];
        if (!previewPool.ContainsKey(prefab))
        {
            previewPool[prefab] = new Queue<GameObject>();
        }

        previewPool[prefab].Enqueue(obj);
    }

    private void CacheOriginalMaterials(GameObject obj)
    {
        // Cached only the first time a preview is used; pooled previews reuse the same entry.
        if (!originalMaterials.ContainsKey(obj))
        {
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            List<Material> materials = new List<Material>();

            foreach (var renderer in renderers)
            {
                materials.AddRange(renderer.sharedMaterials);
            }

            originalMaterials[obj] = materials.ToArray();
        }
    }

    private void UpdatePreviewMaterial()
    {
        if (currentPlaceableObject == null) return;

        GameObject prefab = placeableObjectPrefabs[currentPrefabIndex];
        Vector3 position = currentPlaceableObject.transform.position;
        Quaternion rotation = currentPlaceableObject.transform.rotation;

        bool isPositionValid = worker.CanBuildHere(prefab, position, rotation);

        Renderer[] renderers = currentPlaceableObject.GetComponentsInChildren<Renderer>();

        if (isPositionValid)
        {
            // Geçerli yerse orijinal materyalleri geri ver
            if (originalMaterials.ContainsKey(currentPlaceableObject))
            {
                // The cache is read in the same renderer order it was built in: renderers with 2
                // and 1 materials, cached as a, b, c, get a, b and c.
                int matIndex = 0;

                foreach (var renderer in renderers)
                {
                    // Counts come from sharedMaterials, which the invalid branch keeps at the same
                    // length, so the flat index stays aligned.
                    int matCount = renderer.sharedMaterials.Length;
                    Material[] matsToApply = new Material[matCount];

                    for (int i = 0; i < matCount; i++)
                    {
                        matsToApply[i] = originalMaterials[currentPlaceableObject][matIndex++];
                    }

                    renderer.materials = matsToApply;
                }
            }
        }
        else
        {
            // Geçersiz yerse invalidMaterial uygula
            foreach (var renderer in renderers)
            {
                // Each slot of each renderer gets invalidMaterial, keeping the slot count
                // unchanged.
                Material[] invalidMats = new Material[renderer.sharedMaterials.Length];
                for (int i = 0; i < invalidMats.Length; i++)
                {
                    invalidMats[i] = invalidMaterial;
                }
                renderer.materials = invalidMats;
            }
        }
    }
}
