// Stand-in for UnityEngine's Renderer, MeshRenderer and SpriteRenderer (engine; not the real library). They keep state; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        MaterialPropertyBlock m_Block;

        // Fills dest with the values last given to SetPropertyBlock (none at first).
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_Block != null) dest.CopyFrom(m_Block);
        }

        // Keeps a copy of the block's values.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block = null;
            if (properties != null) { m_Block = new MaterialPropertyBlock(); m_Block.CopyFrom(properties); }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
    }
}
