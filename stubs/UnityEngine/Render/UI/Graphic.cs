// Stand-in for UnityEngine.UI's Graphic (engine; not the real library). Keeps state; draws nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // Unity hands out a shared default UI material when none is set; here each graphic gets its own.
        Material m_Material;
        public virtual Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }
}
