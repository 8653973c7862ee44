// Stand-in for the engine's UI canvas (UnityEngine.Canvas): a plain component whose enabled flag shows or hides its UI.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
