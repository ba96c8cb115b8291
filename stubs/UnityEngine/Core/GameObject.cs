// Stand-in for UnityEngine's GameObject (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;      // DontDestroyOnLoad
        internal bool asset;     // a prefab/resource: not in the scene
        internal bool dying;     // being destroyed
        Transform _transform;

        public int layer;
        /// <summary>
        /// A plain field that keeps any string, unlike Unity, where assigning a tag that is not
        /// defined in the project's tag list throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type tt = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)Engine.NewComponent(tt, this);
            Engine.Register(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !dying && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(_transform)) return _transform;
                _transform = Engine.ReplaceTransform(this, type);
                return _transform;
            }
            return Engine.AddComponent(this, type);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Engine.Collect<T>(this, true, false, true);
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = Engine.Collect<T>(this, includeInactive, true, false); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Collect<T>(this, includeInactive, true, true);
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, options, false);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, parameter, options, true);

        public static GameObject Find(string name) => Engine.FindByPath(name);
    }
}
