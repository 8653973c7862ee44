/*
 * Spawns spiders in waves from a reusable pool around this object while the player is nearby.
 * Update starts WaveLoop once the player comes within detectionDistance; beyond despawnDistance it
 * stops the loop and forces every active spider back. WaveLoop fills up to maxSpiderCount in
 * random groups with random pauses, then rests for longBreakTime. activeSpiders is the shared
 * count: spawns add to it and each spider calls SpiderDied to leave it, while ReturnSpiderToPool
 * deactivates the object so it can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SpiderSystem : MonoBehaviour
{
    [Header("Spawn Ayarları")]
    public GameObject spiderPrefab;
    public Transform  player;

    public int    maxSpiderCount = 30;
    public float  spawnRadius    = 10f;

    [Tooltip("Dalga başlatma mesafesi. Oyuncu bu mesafeye girerse üretim başlar.")]
    public float detectionDistance = 50f;

    [Header("Wave Ayarları")]
    public int   minGroupSize  = 3;
    public int   maxGroupSize  = 5;
    public float minGroupDelay = 1f;
    public float maxGroupDelay = 3f;
    public float longBreakTime = 90f;

    [Header("Despawn")]
    [Tooltip("Oyuncu bu mesafenin dışına çıkarsa aktif örümcekler havuza geri alınır.")]
    public float despawnDistance = 200f;

    [Header("Havuz")]
    public int poolSize = 35;

    /// <summary>
    /// Each instantiated spider stays in this list for good; an inactive object is free to reuse.
    /// </summary>
    private readonly List<GameObject>   spiderPool    = new List<GameObject>();
    /// <summary>
    /// A set, so removing a spider that is absent or already removed is harmless.
    /// </summary>
    private readonly HashSet<GameObject> activeSpiders = new HashSet<GameObject>();

    private bool      isWaveRunning;
    private Coroutine waveCoroutine;

    private void Start()
    {
        // Pool instances start inactive, with their system and player already wired.
        for (int i = 0; i < poolSize; i++)
        {
            var go     = Instantiate(spiderPrefab);
            go.SetActive(false);
            var spider = go.GetComponent<SpiderScript>();
            spider.system = this;
            spider.SetPlayer(player);
            spiderPool.Add(go);
        }
    }

    private void Update()
    {
        if (player == null) return;

        float dist = Vector3.Distance(player.position, transform.position);

        // WaveLoop sets isWaveRunning on its first step, which StartCoroutine runs immediately, so
        // the next frame does not start a second loop.
        if (!isWaveRunning && dist < detectionDistance)
        {
            waveCoroutine = StartCoroutine(WaveLoop());
        }

        // Between detectionDistance and despawnDistance (50 and 200 by default) nothing starts or
        // stops; despawning repeats every frame while far, returning early once the set is empty.
        if (dist >= despawnDistance)
        {
            if (isWaveRunning && waveCoroutine != null)
            {
                StopCoroutine(waveCoroutine);
                waveCoroutine  = null;
                isWaveRunning  = false;
            }

            DespawnAllActive();
        }
    }

    private IEnumerator WaveLoop()
    {
        isWaveRunning = true;
        while (isWaveRunning)
        {
            while (activeSpiders.Count < maxSpiderCount)
            {
                // The integer Range excludes its upper bound, so the +1 makes maxGroupSize
                // reachable: 3 and 5 yield 3, 4 or 5.
                int groupCount = Random.Range(minGroupSize, maxGroupSize + 1);
                for (int i = 0; i < groupCount; i++)
                {
                    if (activeSpiders.Count >= maxSpiderCount) break;

                    // The random point can sit above or below this object; a point with no NavMesh
                    // within 10 units just skips that slot.
                    Vector3 spawnPos = Random.insideUnitSphere * spawnRadius + transform.position;

                    if (NavMesh.SamplePosition(spawnPos, out NavMeshHit hit, 10f, NavMesh.AllAreas))
                    {
                        spawnPos = hit.position;
                        GameObject spider = GetSpiderFromPool(spawnPos);
                        if (spider != null)
                            activeSpiders.Add(spider);
                    }
                    else
                    {
                        Debug.LogWarning($"Spawn pozisyonu NavMesh üzerinde değil: {spawnPos}");
                    }
                }

                float delay = Random.Range(minGroupDelay, maxGroupDelay);
                yield return new WaitForSeconds(delay);
            }

            // After the count reaches the cap, the long break passes before the inner loop checks
            // again.
            yield return new WaitForSeconds(longBreakTime);
        }
        isWaveRunning = false;
    }

    /// <summary>
    /// Reuses the first inactive spider, or instantiates and keeps a new one, so poolSize is a
    /// starting size rather than a limit.
    /// </summary>
    private GameObject GetSpiderFromPool(Vector3 position)
    {
        for (int i = 0; i < spiderPool.Count; i++)
        {
            if (!spiderPool[i].activeInHierarchy)
            {
                spiderPool[i].GetComponent<SpiderScript>().OnSpawn(position, player, this);
                spiderPool[i].SetActive(true);
                return spiderPool[i];
            }
        }

        var newSpider = Instantiate(spiderPrefab);
        newSpider.GetComponent<SpiderScript>().OnSpawn(position, player, this);
        spiderPool.Add(newSpider);
        newSpider.SetActive(true);
        return newSpider;
    }

    public void SpiderDied(GameObject spider)
    {
        if (spider != null && activeSpiders.Contains(spider))
            activeSpiders.Remove(spider);
    }

    public void ReturnSpiderToPool(GameObject spider)
    {
        if (spider == null) return;
        spider.SetActive(false);
    }

    /// <summary>
    /// Copying first lets ForceDespawnToPool remove entries from activeSpiders without changing the
    /// set during enumeration.
    /// </summary>
    private readonly List<GameObject> _despawnBuffer = new List<GameObject>(64);

    private void DespawnAllActive()
    {
        if (activeSpiders.Count == 0) return;
        _despawnBuffer.Clear();
        foreach (var spider in activeSpiders)
            if (spider != null)
                _despawnBuffer.Add(spider);

        for (int i = 0; i < _despawnBuffer.Count; i++)
        {
            var spider = _despawnBuffer[i];
            var script = spider.GetComponent<SpiderScript>();

            if (script != null)
            {
                script.ForceDespawnToPool();
            }
            else
            {
                SpiderDied(spider);
                ReturnSpiderToPool(spider);
            }
        }

        _despawnBuffer.Clear();
    }
}
