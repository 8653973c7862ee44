/// <summary>
/// Channel a sound is played on. Gameplay is 2D; PatrickExclusive stops the other exclusive sounds
/// first.
/// </summary>
public enum AudioChannel
{
    Gameplay,
    UI,
    Enemy,
    PatrickExclusive
}
