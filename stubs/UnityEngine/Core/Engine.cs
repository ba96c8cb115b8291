// Host side of the engine stand-in: frame step, reset, object registry and lifecycle (not part of Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static double timeD, unscaledD;
        internal static int fixedCount;
        static double fixedAcc;
        static bool inStep, loading, inLoad;
        static string pendingScene;

        // ---- host side ----

        // One frame of `seconds`: fixed steps, Start, Update, coroutines and Invokes, LateUpdate,
        // end-of-frame coroutines, due destroys, then a scene load the game asked for.
        public static void Step(float seconds)
        {
            inStep = true;
            try
            {
                Time.frameCount++;
                Input.NewFrame();
                Time.unscaledDelta = seconds;
                // Delta time is never capped here, unlike Unity, which limits Time.deltaTime to
                // Time.maximumDeltaTime, so one long Step can move time further than a Unity frame
                // would.
                Time.frameDelta = seconds * Time.timeScale;
                timeD += Time.frameDelta; unscaledD += seconds;
                Time.time = (float)timeD;
                fixedAcc += Time.frameDelta;
                // Fixed steps are not capped either: Step(1f) with a fixedDeltaTime of 0.02 runs
                // 50 of them in a row, where Unity's Time.maximumDeltaTime would limit how many
                // run in one frame.
                while (Time.fixedDeltaTime > 0f && fixedAcc >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedAcc -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    RunStarts();
                    ForEachLive("FixedUpdate");
                    PhysicsWorld.FixedStep(Time.fixedDeltaTime);
                    fixedCount++;
                    Coroutines.RunFixed();
                    Time.inFixedStep = false;
                }
                RunStarts();
                ForEachLive("Update");
                Coroutines.RunFrame();
                ForEachLive("LateUpdate");
                Coroutines.RunEndOfFrame();
                // Destroys fall due only after end-of-frame coroutines, so those coroutines still
                // see an object destroyed earlier in the frame, while Unity finishes destruction
                // before rendering, ahead of WaitForEndOfFrame.
                for (int i = 0; i < doomed.Count;)
                    if (doomed[i].at <= timeD) { var d = doomed[i].obj; doomed.RemoveAt(i); DestroyNow(d); }
                    else i++;
            }
            finally { Time.inFixedStep = false; inStep = false; }
            RunPendingLoads();
        }

        // Clears every object and all engine state, and the other stand-ins' state.
        public static void Reset()
        {
            foreach (var go in objects) Forget(go);
            foreach (var o in Resources.assets.Values) if (o is GameObject g) Forget(g); else o.destroyed = true;
            objects.Clear(); doomed.Clear(); Resources.assets.Clear();
            Coroutines.Reset(); Time.Reset(); Input.Reset(); Screen.Reset(); SceneManager.Reset();
            Debug.Errors.Clear();
            PhysicsWorld.Reset();
            XInputDotNetPure.GamePad.Reset();
            FMODUnity.RuntimeManager.Reset();
            Steamworks.SteamAPI.Reset();
            Application.quitRequested = false;
            Application.persistentDataPath = System.IO.Path.GetTempPath();
            timeD = unscaledD = fixedAcc = 0; fixedCount = 0;
            inStep = loading = inLoad = false; pendingScene = null;
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var t in go.transform.children) Forget(t.gameObject);
        }

        // ---- registry ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void MakeAsset(GameObject go)
        {
            if (go.activeInHierarchy) { go.active = false; Sync(go); }
            go.transform.SetParent(null, true);
            RemoveTree(go);
            go.asset = true;
            go.active = true;
        }

        static void RemoveTree(GameObject go)
        {
            objects.Remove(go);
            foreach (var t in go.transform.children) RemoveTree(t.gameObject);
        }

        internal static List<Object> FindAll(Type type, bool first)
        {
            var found = new List<Object>();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                else foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (first && found.Count > 0) break;
            }
            return found;
        }

        internal static GameObject FindByPath(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in objects)
            {
                if (go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform.parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static T[] Collect<T>(GameObject go, bool includeInactive, bool recursive, bool all)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                foreach (var c in g.components)
                    if (!c.destroyed && c is T t) { list.Add(t); if (!all) return; }
                if (recursive) foreach (var ch in g.transform.children) { Walk(ch.gameObject); if (!all && list.Count > 0) return; }
            }
            Walk(go);
            return list.ToArray();
        }

        // ---- components and activation ----

        internal static Component NewComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, nonPublic: true);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null) go.AddComponent(r.m_Type0);
            var c = NewComponent(type, go);
            SyncComponent(c);
            return c;
        }

        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            var t = (Transform)Activator.CreateInstance(type, nonPublic: true);
            t.go = go;
            t.lp = old.lp; t.lr = old.lr; t.ls = old.ls; t.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            foreach (var ch in old.children) { ch.parentT = t; t.children.Add(ch); }
            go.components[go.components.IndexOf(old)] = t;
            old.destroyed = true;
            return t;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            go.active = value;
            Sync(go);
        }

        internal static void ActivityMaybeChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy != wasActive) Sync(go);
        }

        internal static void EnabledChanged(Behaviour b) { if (b.go != null) SyncComponent(b); }

        // Brings the messages of go and its children in line with their state: Awake and OnEnable on
        // what became active (and enabled), OnDisable on what stopped being so.
        static void Sync(GameObject go)
        {
            if (loading || go.asset) return;
            foreach (var c in go.components.ToArray()) SyncComponent(c);
            foreach (var t in go.transform.children.ToArray()) Sync(t.gameObject);
        }

        static void SyncComponent(Component c)
        {
            if (loading || c.destroyed || c.go.asset) return;
            if (c.go.activeInHierarchy && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
            bool on = !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b._enabled);
            if (on && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
            else if (!on && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            if (!c.go.activeInHierarchy && c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
        }

        static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b._enabled);

        static IEnumerable<Component> AllComponents()
        {
            var list = new List<Component>();
            foreach (var go in objects.ToArray()) list.AddRange(go.components);
            return list;
        }

        // Objects made by a Start get theirs in the same pass, as in Unity.
        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var c in AllComponents())
                    if (!c.started && c.awoken && Live(c))
                    {
                        c.started = more = true;
                        if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, "Start");
                    }
            }
        }

        static void ForEachLive(string message)
        {
            foreach (var c in AllComponents())
                if (c.started && Live(c)) Call(c, message);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((obj as GameObject ?? (obj as Component)?.go)?.asset == true)
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            else doomed.Add((obj, timeD + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.dying = true;
                Sync(go);
                CallOnDestroy(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
                c.destroyed = true;
                if (c is MonoBehaviour mb) Coroutines.Forget(mb);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.awoken) Call(c, "OnDestroy");
                if (c is MonoBehaviour mb) Coroutines.Forget(mb);
                c.destroyed = true;
            }
            foreach (var t in go.transform.children.ToArray()) CallOnDestroy(t.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null) go.keep = true;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            pendingScene = name;
            // Outside a Step the scene loads at once, where Unity's LoadScene only takes effect in
            // the next frame.
            if (!inStep && !inLoad) RunPendingLoads();
        }

        static void RunPendingLoads()
        {
            while (pendingScene != null) { string s = pendingScene; pendingScene = null; DoLoad(s); }
        }

        static void DoLoad(string name)
        {
            inLoad = true;
            try
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
                doomed.RemoveAll(d => d.obj.destroyed);
                SceneManager.active = new Scene { name = name };
                loading = true;
                // A name with no builder gives an empty scene without any error, unlike Unity,
                // which logs an error for a scene not in the build settings and keeps the current
                // one.
                try { if (SceneManager.builders.TryGetValue(name, out Action build)) build(); }
                finally { loading = false; }
                foreach (var go in objects.ToArray()) if (go.transform.parent == null) Sync(go);
            }
            finally { inLoad = false; }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                var o = (Object)New(original.GetType());
                o.instanceId = ++Object.nextId;
                CopyFields(original, o, original.GetType(), typeof(Object), map);
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject copy = CloneTree(src, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c)
                {
                    var n = (Component)pair.Value;
                    if (c is Transform t) { var nt = (Transform)n; nt.lp = t.lp; nt.lr = t.lr; nt.ls = t.ls; }
                    if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
                    CopyFields(c, n, c.GetType(), c is Transform ? typeof(Transform) : c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component), map);
                }
            copy.name = src.name + "(Clone)";
            Transform ct = copy.transform;
            if (parent != null) { ct.SetParent(parent, false); }
            if (placed) { ct.position = position; ct.rotation = rotation; }
            else if (parent == null) { ct.position = src.transform.position; ct.rotation = src.transform.rotation; }
            copy.active = src.active;
            Sync(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform.GetType()) { layer = src.layer, tag = src.tag };
            g.active = false;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
                if (!c.destroyed && !(c is Transform)) map[c] = NewComponent(c.GetType(), g);
            foreach (var ch in src.transform.children)
            {
                GameObject cg = CloneTree(ch.gameObject, map);
                cg.active = ch.gameObject.active;
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        // Copies what Unity would serialize: for the game's types the public and [SerializeField]
        // fields; for the stand-ins' own types every field (their state is the engine's). References into
        // the copied hierarchy go to the copies; arrays, lists and serializable classes are copied.
        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType)) continue;
                    if (!stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested arrays and lists pass here (an int[][] or a List<List<int>> is copied), while
            // Unity's serializer skips such fields.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.Assembly == typeof(Engine).Assembly || !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (t.Assembly != typeof(Engine).Assembly) CopyFields(v, v, t, typeof(ValueType), map);
                return v;
            }
            // A plain object met twice is copied once and shared by both fields, and null stays
            // null, unlike Unity's serializer, which copies each reference to a custom class
            // separately and turns null into a new instance.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            object n = New(t);
            map[v] = n;
            CopyFields(v, n, t, typeof(object), map);
            return n;
        }

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, nonPublic: true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            return methods[(type, name)] = list.ToArray();
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // A lifecycle message: the parameterless method of that name, if the type has one.
        static object Call(Component c, string name)
        {
            if (c.destroyed) return null;
            foreach (var m in Methods(c.GetType(), name))
                if (m.GetParameters().Length == 0) return Invoke(c, m, null);
            return null;
        }

        // Calls c's method `name` that takes no argument or one that fits value; returns its result.
        internal static object CallMessage(Component c, string name, object value, out bool found, bool logMissing)
        {
            found = false;
            foreach (var m in Methods(c.GetType(), name))
            {
                var ps = m.GetParameters();
                Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = value;
                if (pt != null && pt.IsPrimitive && value != null && value.GetType().IsPrimitive) arg = Convert.ChangeType(value, pt);
                if (pt != null && !(arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) continue;
                found = true;
                return Invoke(c, m, pt == null ? null : new[] { arg });
            }
            if (logMissing) Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called.");
            return null;
        }

        // SendMessage (to go), BroadcastMessage (to go and everything below it).
        internal static void Send(GameObject go, string name, object value, SendMessageOptions options, bool down)
        {
            var targets = new List<GameObject>();
            void Add(GameObject g) { targets.Add(g); if (down) foreach (var t in g.transform.children) Add(t.gameObject); }
            Add(go);
            bool any = false;
            foreach (var g in targets)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    object r = CallMessage(c, name, value, out bool found, false);
                    any |= found;
                    if (r is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null);
                }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
