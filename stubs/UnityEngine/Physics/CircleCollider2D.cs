// Stand-in for UnityEngine's CircleCollider2D (engine; not the real library).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The circle is taken as its bounding box; Unity scales the radius by the larger of x and y.
        internal override Vector2 Half(Vector3 scale)
        {
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Vector2(r, r);
        }
    }
}
