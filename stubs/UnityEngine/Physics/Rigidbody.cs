// Stand-in for UnityEngine's Rigidbody (3D; engine; not the real library).
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }
}
