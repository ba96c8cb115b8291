using UnityEngine;

/// <summary>
/// Raycasting 2D mover. move() casts a few rays from the box's edges in each direction of the step
/// and shortens the step so the box stops at the first collider on platformMask. Collisions are
/// only found in the directions moved, so gravity keeps isGrounded true while standing.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class CharacterController2D1 : MonoBehaviour
{
    public class CharacterCollisionState2D
    {
        public bool right, left, above, below;

        public void reset()
        {
            right = left = above = below = false;
        }
    }

    // 7 (Default, TransparentFX, Ignore Raycast) is what KOpController restores after a fall.
    public LayerMask platformMask = 7;
    [SerializeField] float skinWidth = 0.01f;
    [SerializeField] int totalRays = 4;

    [HideInInspector] public Vector3 velocity;
    [HideInInspector] public GameObject rayCastHitGO;
    [HideInInspector] public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();

    public bool isGrounded { get { return collisionState.below; } }
    public bool collidingLeft { get { return collisionState.left; } }
    public bool collidingRight { get { return collisionState.right; } }
    public bool collidingAbove { get { return collisionState.above; } }

    BoxCollider2D boxCollider;
    Vector2 raySpacing;

    void Awake()
    {
        recalculateDistanceBetweenRays();
    }

    /// <summary>
    /// Spreads the rays evenly over the box's inset edges; call it after the box changes size.
    /// </summary>
    public void recalculateDistanceBetweenRays()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        Vector3 scale = transform.lossyScale;
        Vector2 size = new Vector2(Mathf.Abs(boxCollider.size.x * scale.x), Mathf.Abs(boxCollider.size.y * scale.y));
        raySpacing = (size - 2f * new Vector2(skinWidth, skinWidth)) / (totalRays - 1);
    }

    public void move(Vector3 deltaMovement)
    {
        collisionState.reset();
        Vector2 half = raySpacing * (totalRays - 1) * 0.5f;
        Vector2 bottomLeft = (Vector2)transform.TransformPoint(boxCollider.offset) - half;

        Vector3 wanted = deltaMovement;
        GameObject hitX = null, hitY = null;
        if (deltaMovement.x != 0f)
        {
            bool right = deltaMovement.x > 0;
            hitX = Sweep(new Vector2(right ? bottomLeft.x + 2f * half.x : bottomLeft.x, bottomLeft.y),
                new Vector2(0, raySpacing.y), Vector2.right, ref deltaMovement.x);
            collisionState.right = hitX && right;
            collisionState.left = hitX && !right;
        }
        // The horizontal part of the step has already been settled, so the vertical rays start from there.
        if (deltaMovement.y != 0f)
        {
            bool up = deltaMovement.y > 0;
            hitY = Sweep(new Vector2(bottomLeft.x + deltaMovement.x, up ? bottomLeft.y + 2f * half.y : bottomLeft.y),
                new Vector2(raySpacing.x, 0), Vector2.up, ref deltaMovement.y);
            collisionState.above = hitY && up;
            collisionState.below = hitY && !up;
        }
        // With hits on both axes, the one that stopped more of the step counts.
        rayCastHitGO = hitY == null || (hitX != null && Mathf.Abs(wanted.x - deltaMovement.x) >= Mathf.Abs(wanted.y - deltaMovement.y)) ? hitX : hitY;

        transform.position += deltaMovement;

        if (Time.deltaTime > 0f)
            velocity = deltaMovement / Time.deltaTime;
    }

    /// <summary>
    /// Casts totalRays rays from start, spacing apart, along axis for the step, which ends at the
    /// nearest hit less the skin the rays start inside the box. Triggers, this object's own
    /// colliders and colliders a ray starts inside are not hit.
    /// </summary>
    GameObject Sweep(Vector2 start, Vector2 spacing, Vector2 axis, ref float delta)
    {
        GameObject hitGO = null;
        float sign = Mathf.Sign(delta);
        float distance = Mathf.Abs(delta) + skinWidth;
        for (int i = 0; i < totalRays; i++)
        {
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(start + i * spacing, axis * sign, distance, platformMask))
            {
                if (hit.collider.isTrigger || hit.collider.gameObject == gameObject || hit.distance <= 0f)
                    continue;
                distance = hit.distance;
                delta = sign * (distance - skinWidth);
                hitGO = hit.collider.gameObject;
                break;
            }
        }
        return hitGO;
    }
}
