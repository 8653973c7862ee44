using UnityEngine;
using UnityEngine.Profiling;
using System.Collections.Generic;

/// <summary>
/// Logs the managed heap growth each frame, keyed by the names of script types.
/// </summary>
public class GlobalGCTracker : MonoBehaviour
{
    private Dictionary<string, long> lastAllocPerScript = new Dictionary<string, long>();

    void Update()
    {
        MonoBehaviour[] scripts = FindObjectsOfType<MonoBehaviour>();
        // This is the size of the whole managed heap, not the part used by one script, so it is read
        // once a frame and each type is told the whole heap's growth since that type was last seen.
        long currentAlloc = Profiler.GetMonoUsedSizeLong();

        foreach (MonoBehaviour script in scripts)
        {
            if (script == null) continue;

            string scriptName = script.GetType().Name;

            long lastAlloc = lastAllocPerScript.ContainsKey(scriptName) ? lastAllocPerScript[scriptName] : currentAlloc;
            long allocDiff = currentAlloc - lastAlloc;

            if (allocDiff > 0)
            {
                Debug.Log($"[GC Alloc] {scriptName} son görüldüğünden beri tüm heap {allocDiff} byte büyüdü.");
            }

            lastAllocPerScript[scriptName] = currentAlloc;
        }
    }
}
