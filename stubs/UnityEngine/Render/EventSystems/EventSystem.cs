// Stand-in for UnityEngine.EventSystems' EventSystem (engine; not the real library).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseEventData m_DummyData;

        // The last one enabled; if that one is gone or off, another active and enabled one.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled)
                {
                    s_Current = null;
                    foreach (EventSystem e in FindObjectsOfType<EventSystem>())
                        if (e.isActiveAndEnabled) s_Current = e;
                }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        void OnEnable() { s_Current = this; }

        // Only the current EventSystem runs its object's input module.
        void Update()
        {
            if (current != this) return;
            StandaloneInputModule module = GetComponent<StandaloneInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_DummyData == null) m_DummyData = new BaseEventData(this);
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                foreach (IDeselectHandler h in Handlers<IDeselectHandler>(m_CurrentSelected)) h.OnDeselect(m_DummyData);
                m_CurrentSelected = selected;
                foreach (ISelectHandler h in Handlers<ISelectHandler>(m_CurrentSelected)) h.OnSelect(m_DummyData);
            }
            m_SelectionGuard = false;
        }

        // As ExecuteEvents: the target's components of that handler type, if the target is active,
        // skipping behaviours that are disabled or not yet enabled (Awake/OnEnable still to come).
        static System.Collections.Generic.List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var list = new System.Collections.Generic.List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }
    }
}
