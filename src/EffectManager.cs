/*
 * Keeps the distance-based effects and toggles each of them every frame by comparing its squared
 * distance to the player against a threshold. It also maps effect types to EffectPool keys for
 * one-shot spawns. Each effect is registered at most once, and a type with no key is ignored
 * without a message.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    [Header("Character Reference")]
    public Transform player;

    [Header("Distance Based Effects")]
    public float activateDistance = 15f;
    private readonly List<IEffectToggle> distanceEffects = new List<IEffectToggle>();

    [Header("Effect Pool Keys")]
    [SerializeField]
    private Dictionary<EffectType, string> effectKeys =
        new Dictionary<EffectType, string>
        {
            {EffectType.SwordHit, "SwordHit"},
            {EffectType.SpiderHit, "SpiderHit"},
            {EffectType.EnemyHit, "EnemyHit"},
        };

    private float activateDistanceSqr;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        // Squared once in Awake, so later changes to activateDistance have no effect; with 15 the
        // threshold is 225, which lets Update compare sqrMagnitude and skip a square root.
        activateDistanceSqr = activateDistance * activateDistance;
    }

    void Update()
    {
        if (player == null) return;
        Vector3 playerPos = player.position;

        // Sadece DistanceBasedEffect'terleri kontrol et
        foreach (IEffectToggle effect in distanceEffects)
        {
            if (effect == null) continue;

            float sqrDist = (playerPos - effect.transform.position).sqrMagnitude;
            // The comparison is strict, so an effect exactly 15 units away is switched off.
            effect.SetEffectState(sqrDist < activateDistanceSqr);
        }
    }

    public void RegisterEffect(IEffectToggle effect)
    {
        if (!distanceEffects.Contains(effect))
            distanceEffects.Add(effect);
    }

    public void UnregisterEffect(IEffectToggle effect)
    {
        distanceEffects.Remove(effect);
    }

    public void PlayEffect(
        EffectType type,
        Vector3 position,
        Quaternion rotation = default)
    {
        if (!effectKeys.TryGetValue(type, out var poolKey)) return;

        // A default Quaternion is all zeros, which is not a usable rotation, so it becomes
        // identity; an all-zero rotation passed in explicitly is replaced the same way.
        EffectPool.Instance.SpawnFromPool(
            poolKey,
            position,
            rotation.Equals(default(Quaternion)) ? Quaternion.identity : rotation
        );
    }


}
