// Stand-in for UnityEngine's Collision2D (engine; not the real library).
namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>The other collider; otherCollider is the receiver's own.</summary>
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
