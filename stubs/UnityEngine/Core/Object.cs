// Stand-in for UnityEngine's Object (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;

        internal string objName;

        public string name
        {
            get => this is Component c && c.go != null ? c.go.objName : objName;
            set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() => instanceId;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var all = Engine.FindAll(type, true); return all.Count > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(type: typeof(T), first: false).ConvertAll(o => (T)o).ToArray();
    }
}
