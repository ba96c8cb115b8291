// Stand-in for UnityEngine's Rigidbody2D and ForceMode2D (engine; not the real library).
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }
}
