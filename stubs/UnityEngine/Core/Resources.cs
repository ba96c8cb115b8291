// Stand-in for UnityEngine's Resources (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: what Load(path) gives. A GameObject (built inactive, so it got no messages) is
        // taken out of the scene and becomes an active prefab: a source for Instantiate only.
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject go) Engine.MakeAsset(go);
            assets[path] = obj;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!assets.TryGetValue(path, out Object o))
            {
                if (!systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return null;
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                Engine.MakeAsset(go);
                assets[path] = o = go;
            }
            if (systemTypeInstance.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
        }
    }
}
