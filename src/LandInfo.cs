using UnityEngine;

/// <summary>
/// One entry of the intro menu's lands viewer: its name, story and picture.
/// </summary>
[CreateAssetMenu(fileName = "New LandInfo", menuName = "LandInfo")]
public class LandInfo : ScriptableObject
{
    public string landName;
    [TextArea(5, 10)]
    public string landStory;
    public Sprite landImage;
}
