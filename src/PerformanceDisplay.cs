using UnityEngine;
using UnityEngine.Profiling;

/// <summary>
/// FPS comes from the last frame's delta, so 0.02 s reads 50.0. Memory values are bytes divided
/// down to KB.
/// </summary>
public class PerformanceDisplay : MonoBehaviour
{
    // IMGUI (Immediate Mode GUI) FPS bildirmek iin OnGUI kullanlr
    void OnGUI()
    {
        // FPS'i hesapla
        GUILayout.Label("FPS: " + (1.0f / Time.deltaTime).ToString("F1"));

        // GC (Garbage Collection) belleini gster
        GUILayout.Label("GC Alloc: " + (Profiler.GetTotalAllocatedMemoryLong() / 1024).ToString() + " KB");

        // Mono bellek kullanmn gster
        GUILayout.Label("Mono Used: " + (Profiler.GetMonoUsedSizeLong() / 1024).ToString() + " KB");
    }
}
