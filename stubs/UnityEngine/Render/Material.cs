// Stand-in for UnityEngine's Material and MaterialPropertyBlock (engine; not the real library). A property block keeps the textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Would bind the texture for drawing; nothing is drawn or reads it back here.
        public void SetTexture(string name, Texture value) { }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
        public void Clear() { m_Textures.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other) { foreach (var kv in other.m_Textures) m_Textures[kv.Key] = kv.Value; }
    }
}
