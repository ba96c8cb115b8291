// Stand-in for UnityEngine's Rigidbody2D and ForceMode2D (engine; not the real library).
namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;

        // An impulse (the only mode the game uses) changes the velocity by force / mass, and mass is 1.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!isKinematic) velocity += force;
        }
    }
}
