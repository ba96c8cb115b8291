// Stand-in for UnityEngine.EventSystems' BaseEventData and PointerEventData (engine; not the real library).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 delta { get; set; }
    }
}
