// Stand-in for UnityEngine's Collision (3D; engine; not the real library).
namespace UnityEngine
{
    public class Collision
    {
        /// <summary>The other collider.</summary>
        public Collider collider { get; internal set; }
    }
}
