// Stand-in for UnityEngine's RectTransform (engine; not the real library). No layout is done.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        // Anchors are taken to sit at the parent's pivot, so this is the local position's x and y.
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
