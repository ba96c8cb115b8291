using System.Reflection;

// Sets and reads the fields an inspector would hold (private [SerializeField] ones included).
public static class Inspector
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static FieldInfo Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, All);
            if (f != null) return f;
        }
        throw new System.MissingFieldException(o.GetType().Name, name);
    }

    public static T Set<T>(this T o, string name, object value) { Field(o, name).SetValue(o, value); return o; }

    public static V Get<V>(this object o, string name) => (V)Field(o, name).GetValue(o);
}
