/// <summary>
/// Declares a plain class with no members and no base type.
/// </summary>
public class terrainCenterScript
{
}
