/*
 * Deactivates a pooled particle object once its effect should be over. Awake computes duration
 * plus the largest start lifetime, and each enable restarts the particles and a timer for that
 * many seconds.
 */
using UnityEngine;
using UnityEngine.ParticleSystemJobs;

public class PooledEffect : MonoBehaviour
{
    private ParticleSystem ps;
    private float maxLifetime;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();

        // hesab et
        if (ps != null)
        {
            var main = ps.main;
            // A 1 second duration with a start lifetime of up to 2 gives 3 seconds; constantMax
            // takes the upper bound of a random range.
            maxLifetime = main.duration + main.startLifetime.constantMax;
        }

        }

        void OnEnable()
        {
        if (ps != null) ps.Play();

        // Invoke ile timer kur
        CancelInvoke(); // önceki timer'ları iptal et
        Invoke(nameof(DisableSelf), maxLifetime);
    }

    void DisableSelf()
    {
        gameObject.SetActive(false);
    }
}
