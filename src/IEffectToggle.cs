using UnityEngine;

/// <summary>
/// An effect that EffectManager turns on near the player and off when the player is far away.
/// </summary>
public interface IEffectToggle
{
    Transform transform { get; }
    void SetEffectState(bool active);
}
