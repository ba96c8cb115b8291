// Stand-in for UnityEngine's Collider (3D; engine; not the real library).
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
}
