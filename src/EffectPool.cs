// EffectPool.cs
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prewarms inactive instances for each configured key in Awake and hands them out in a fixed
/// rotation.
/// </summary>
public class EffectPool : MonoBehaviour
{
    public static EffectPool Instance;

    [System.Serializable]
    public class Pool
    {
        public string key;
        public GameObject prefab;
        public int size;
    }

    public List<Pool> pools;
    /// <summary>
    /// Each queue keeps its size for good, because SpawnFromPool puts the object it takes straight
    /// back at the rear; with size 3, the fourth spawn reuses the first object even if it is still
    /// active.
    /// </summary>
    private Dictionary<string, Queue<GameObject>> poolDictionary;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools)
        {
            Queue<GameObject> objectPool = new Queue<GameObject>();

            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            // Dictionary.Add throws on a repeated key, which stops the setup of any later pools.
            poolDictionary.Add(pool.key, objectPool);
        }
    }

    public GameObject SpawnFromPool(string key, Vector3 position, Quaternion rotation)
    {
        if (!poolDictionary.ContainsKey(key))
        {
            Debug.LogWarning("Pool with key " + key + " doesn't exist.");
            return null;
        }

        GameObject obj = poolDictionary[key].Dequeue();

        // Activating the object runs its OnEnable, such as PooledEffect restarting its particles
        // and its timer.
        obj.SetActive(true);
        obj.transform.position = position;
        obj.transform.rotation = rotation;

        poolDictionary[key].Enqueue(obj);
        return obj;
    }
}
