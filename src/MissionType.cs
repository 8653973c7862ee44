/// <summary>
/// Kind of a mission. Find missions complete when the hero touches the target item's object.
/// </summary>
public enum MissionType
{
    Find
}
