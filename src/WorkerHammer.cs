using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The worker's builder. buildingPrefabs must follow the order of GroundPlacementController's
/// prefabs, since the placement index picks the building. A build hammers for buildTime, then
/// makes the building, hands this WorkerHammer to its scripts and remembers it for removal.
/// </summary>
public class WorkerHammer : MonoBehaviour
{
    [Header("Building Settings")]
    public GameObject[] buildingPrefabs; // GroundPlacementController ile aynı sırada
    public float buildTime = 3f; // İnşaat süresi
    public Animator animator; // Boşsa Awake'te worker'dan alınır

    /// <summary>
    /// True from the start of a build until the building stands; the worker ignores input meanwhile.
    /// </summary>
    public bool isBuilding = false;
    public bool IsBuilding => isBuilding;

    private readonly List<GameObject> builtObjects = new List<GameObject>();

    private static readonly int HashIsBuilding = Animator.StringToHash("isBuilding");

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    /// <summary>
    /// False where another non-ground collider stands inside the prefab's box at that pose. Ground
    /// is a TerrainCollider, or a collider tagged "Terrain"; triggers do not count.
    /// </summary>
    public bool CanBuildHere(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return false;

        // The box comes from the prefab's root BoxCollider, or a unit box, in the prefab's scale.
        Vector3 scale = prefab.transform.localScale;
        Vector3 center = Vector3.zero;
        Vector3 size = Vector3.one;
        BoxCollider box = prefab.GetComponent<BoxCollider>();
        if (box != null)
        {
            center = box.center;
            size = box.size;
        }

        Vector3 worldCenter = position + rotation * Vector3.Scale(center, scale);
        Vector3 halfExtents = Vector3.Scale(size, scale) * 0.5f;

        Collider[] hits = Physics.OverlapBox(worldCenter, halfExtents, rotation);
        foreach (Collider hit in hits)
        {
            if (hit == null || hit.isTrigger) continue;
            if (IsGround(hit)) continue;

            return false;
        }

        return true;
    }

    private bool IsGround(Collider col)
    {
        return col is TerrainCollider || col.gameObject.CompareTag("Terrain");
    }

    public void BuildingStructure(int prefabIndex, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = buildingPrefabs[prefabIndex];
        if (!CanBuildHere(prefab, position, rotation))
        {
            Debug.Log("Buraya inşa edilemez: " + prefab.name);
            return;
        }

        StartCoroutine(BuildRoutine(prefab, position, rotation));
    }

    private IEnumerator BuildRoutine(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        isBuilding = true;
        if (animator != null)
        {
            animator.SetBool(HashIsBuilding, true);
        }
        Debug.Log("İnşaat başladı: " + prefab.name);

        yield return new WaitForSeconds(buildTime);

        GameObject building = Instantiate(prefab, position, rotation);
        AssignWorkerHammer(building);
        builtObjects.Add(building);

        if (animator != null)
        {
            animator.SetBool(HashIsBuilding, false);
        }
        isBuilding = false;
        Debug.Log("İnşaat tamamlandı: " + building.name);
    }

    /// <summary>
    /// Every script on the building, inactive children included, with a WorkerHammer field named
    /// workerHammer gets this worker, public or private.
    /// </summary>
    private void AssignWorkerHammer(GameObject building)
    {
        foreach (MonoBehaviour script in building.GetComponentsInChildren<MonoBehaviour>(true))
        {
            FieldInfo field = script.GetType().GetField("workerHammer", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null && field.FieldType == typeof(WorkerHammer))
            {
                field.SetValue(script, this);
            }
        }
    }

    /// <summary>
    /// Destroys the building this worker built that is, or holds, the given object; anything else
    /// is left alone.
    /// </summary>
    public void DestroyBuiltObject(GameObject obj)
    {
        if (obj == null) return;

        builtObjects.RemoveAll(built => built == null);

        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (builtObjects.Contains(t.gameObject))
            {
                builtObjects.Remove(t.gameObject);
                Destroy(t.gameObject);
                Debug.Log("İnşa edilen obje yok edildi: " + t.gameObject.name);
                return;
            }
        }

        Debug.LogWarning("Bu obje bu worker tarafından inşa edilmedi: " + obj.name);
    }
}
