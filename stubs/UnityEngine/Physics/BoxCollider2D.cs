// Stand-in for UnityEngine's BoxCollider2D (engine; not the real library).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Half(Vector3 scale)
        {
            return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f;
        }
    }
}
