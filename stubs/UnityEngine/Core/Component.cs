// Stand-in for UnityEngine's Component and Behaviour (engine; not the real library).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;

        /// <summary>
        /// Still gives the object after this component is destroyed, where Unity throws a
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled != value) { _enabled = value; Engine.EnabledChanged(this); } }
        }

        // As in Unity, false until OnEnable has been called (so also in Awake).
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy && !destroyed && enabledCalled;
    }
}
