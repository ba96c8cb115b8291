// Stand-in for UnityEngine.UI's Image (engine; not the real library). Keeps state; draws nothing.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool fillCenter { get; set; } = true;
    }
}
