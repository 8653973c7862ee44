/*
 * Registers one particle effect with EffectManager, which turns it on while the player is within
 * range and off beyond it; the effect starts stopped, and Start needs EffectManager.Instance to be
 * set already.
 */
using UnityEngine;

public class EffectDistanceToggle : MonoBehaviour, IEffectToggle
{
    public ParticleSystem effect;

    private void Start()
    {
        if (effect != null)
            effect.Stop();

        EffectManager.Instance.RegisterEffect(this);
    }

    private void OnDestroy()
    {
        if (EffectManager.Instance != null)
            EffectManager.Instance.UnregisterEffect(this);
    }

    public void SetEffectState(bool active)
    {
        if (effect == null) return;

        if (active && !effect.isPlaying)
            effect.Play();
        else if (!active && effect.isPlaying)
            effect.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    Transform IEffectToggle.transform => transform;
}
