/// <summary>
/// Pooled hit effect kinds; EffectManager maps each to its EffectPool key.
/// </summary>
public enum EffectType
{
    SwordHit,
    SpiderHit,
    EnemyHit
}
