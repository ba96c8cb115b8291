// Stand-in for UnityEngine's Collision2D (engine; not the real library).
namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>The other collider.</summary>
        public Collider2D collider { get; internal set; }
    }
}
