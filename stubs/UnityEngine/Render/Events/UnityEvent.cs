// Stand-in for UnityEngine.Events' UnityAction and UnityEvent (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // A listener that is a method of an Object keeps that Object and the method's name, as the
        // scene's wiring does, so Instantiate points a copied event at the copied Object. Other
        // listeners (lambdas, static methods) are not copied.
        class Call { public Object target; public string method; [NonSerialized] public Delegate d; }

        readonly List<Call> m_Calls = new List<Call>();

        protected void Add(Delegate d)
        {
            Object o = d.Target as Object;
            m_Calls.Add(new Call { d = d, target = o, method = (object)o != null ? d.Method.Name : null });
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        static Delegate Get(Call c, Type type)
        {
            if (c.d == null && c.method != null) c.d = Delegate.CreateDelegate(type, c.target, c.method);
            return c.d;
        }

        // A snapshot, so listeners added or removed while invoking count from the next Invoke; a
        // method of a destroyed Object is skipped, as in Unity.
        protected IEnumerable<T> Calls<T>() where T : Delegate
        {
            foreach (Call c in m_Calls.ToArray())
            {
                if (c.method != null && c.target == null) continue;
                Delegate d = Get(c, typeof(T));
                if (d != null) yield return (T)d;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Calls<UnityAction>()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls<UnityAction<T0>>()) a(arg0); }
    }
}
