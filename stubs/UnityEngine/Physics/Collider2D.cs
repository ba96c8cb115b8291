// Stand-in for UnityEngine's Collider2D (engine; not the real library).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // Half the size of the axis-aligned box in world units.
        internal virtual Vector2 Half(Vector3 scale) { return Vector2.zero; }
    }
}
