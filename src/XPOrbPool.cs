using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reusable experience orbs. Instance points to the last pool that ran Awake.
/// </summary>
public class XPOrbPool : MonoBehaviour
{
    public static XPOrbPool Instance;
    public GameObject orbPrefab; // The orb prefab
    public int poolSize = 20; // How many orbs to pre-instantiate

    private List<GameObject> orbPool = new List<GameObject>();

    private void Awake()
    {
        Instance = this;

        // Pre-instantiate orbs and add them to the pool
        for (int i = 0; i < poolSize; i++)
        {
            GameObject orb = Instantiate(orbPrefab, transform);
            orb.SetActive(false); // Disable initially
            orbPool.Add(orb);
        }
    }

    public void SpawnOrb(Vector3 position, Transform target)
    {
        // The result is never null, because the pool grows when every orb is active.
        GameObject orb = GetOrbFromPool();
        if (orb != null)
        {
            orb.transform.position = position;
            orb.SetActive(true); // Activate the orb
            // The orb must carry an XPOrb component.
            orb.GetComponent<XPOrb>().Initialize(target, 5f); // Initialize with the target (player)
        }
    }

    /// <summary>
    /// Returns the first inactive orb, or adds a new one. The pool grows without limit and never
    /// shrinks.
    /// </summary>
    private GameObject GetOrbFromPool()
    {
        foreach (GameObject orb in orbPool)
        {
            if (!orb.activeInHierarchy)
            {
                return orb;
            }
        }

        // Expand the pool when no inactive orb is left
        GameObject newOrb = Instantiate(orbPrefab, transform);
        orbPool.Add(newOrb);
        return newOrb;
    }

    /// <summary>
    /// Deactivating the orb is what marks it as free. The orb stays in the list.
    /// </summary>
    public void ReturnOrb(GameObject orb)
    {
        orb.SetActive(false); // Deactivate the orb so it can be reused
    }
}
