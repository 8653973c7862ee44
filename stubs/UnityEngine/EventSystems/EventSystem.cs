// Stand-in for the engine's UI event system (UnityEngine.EventSystems): knows whether the host's pointer is on UI.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Engine.Live<EventSystem>().FirstOrDefault();

        public bool IsPointerOverGameObject() => Input.PointerOverUI;
    }
}
