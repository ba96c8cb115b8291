// Stand-in for UnityEngine's BoxCollider (3D, used in x/y only; engine; not the real library).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }
}
