// Stand-in for UnityEngine.EventSystems (EventSystem, pointer event data, UI raycast results); no UI is drawn, so nothing is hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem s_Detached;

        // the scene's EventSystem if there is one, else a detached one created on demand
        public static EventSystem current
        {
            get
            {
                EventSystem es = Object.FindObjectOfType<EventSystem>();
                if (es != null) return es;
                return s_Detached ?? (s_Detached = new EventSystem());
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }
}
