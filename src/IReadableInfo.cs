/// <summary>
/// A sign or object whose title and description the hero can read.
/// </summary>
public interface IReadableInfo
{
    string GetTitle();
    string GetDescription();
}
