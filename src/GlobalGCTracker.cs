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

        foreach (MonoBehaviour script in scripts)
        {
            if (script == null) continue;

            string scriptName = script.GetType().Name;
            // This is the size of the whole managed heap, not the part used by one script, so the
            // growth is credited to whichever type comes first.
            long currentAlloc = Profiler.GetMonoUsedSizeLong();

            long lastAlloc = lastAllocPerScript.ContainsKey(scriptName) ? lastAllocPerScript[scriptName] : currentAlloc;
            long allocDiff = currentAlloc - lastAlloc;

            if (allocDiff > 0)
            {
                Debug.Log($"[GC Alloc] {scriptName} bu framede {allocDiff} byte GC oluşturdu.");
            }

            lastAllocPerScript[scriptName] = currentAlloc;
        }
    }
}
