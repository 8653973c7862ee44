using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows damage numbers for spiders, reusing pooled indicators instead of creating new ones.
/// </summary>
public class DamageIndicatorManager : MonoBehaviour
{
    [Header("Pooling")]
    public DamageIndicator damageIndicatorPrefab;
    public int poolSize = 20;
    private Queue<DamageIndicator> pool = new Queue<DamageIndicator>();

    private void Awake()
    {
        // Pre-populate the pool
        for (int i = 0; i < poolSize; i++)
        {
            // Indicators are parented to this manager and start inactive, which marks them as
            // free.
            DamageIndicator indicator = Instantiate(damageIndicatorPrefab, transform);
            indicator.gameObject.SetActive(false);
            pool.Enqueue(indicator);
        }
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable stops the static event from calling a
    /// disabled or destroyed manager.
    /// </summary>
    private void OnEnable()
    {
        // Subscribe to the spider damage event
        SpiderScript.OnSpiderDamaged += HandleSpiderDamage;
    }

    private void OnDisable()
    {
        // Unsubscribe from the spider damage event
        SpiderScript.OnSpiderDamaged -= HandleSpiderDamage;
    }

    public void HandleSpiderDamage(Vector3 position, float damage)
    {
        // Get an indicator from the pool and initialize it
        DamageIndicator indicator = GetFromPool();
        indicator.Initialize(position, damage);
    }

    /// <summary>
    /// Returns the first inactive indicator. If every indicator is in use, the pool grows by one,
    /// and it never shrinks.
    /// </summary>
    private DamageIndicator GetFromPool()
    {
        foreach (DamageIndicator indicator in pool)
        {
            if (!indicator.gameObject.activeInHierarchy)
            {
                return indicator;
            }
        }

        // If no inactive indicator is found in the pool, create a new one
        DamageIndicator newIndicator = Instantiate(damageIndicatorPrefab, transform);
        pool.Enqueue(newIndicator);
        return newIndicator;
    }
}
