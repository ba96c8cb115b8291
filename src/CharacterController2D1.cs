using UnityEngine;

/// <summary>
/// Raycasting 2D mover. move() casts a few rays from the box's edges (inset by skinWidth) in each
/// direction of the step and shortens the step so the box stops at the first collider on
/// platformMask. Collisions are only found in the directions moved, so gravity keeps isGrounded
/// true while standing. Triggers, this object's own colliders and colliders the rays start inside
/// are not hit.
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
    [SerializeField] int totalHorizontalRays = 4;
    [SerializeField] int totalVerticalRays = 4;

    [HideInInspector] public Vector3 velocity;
    [HideInInspector] public GameObject rayCastHitGO;
    [HideInInspector] public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();

    public bool isGrounded { get { return collisionState.below; } }
    public bool collidingLeft { get { return collisionState.left; } }
    public bool collidingRight { get { return collisionState.right; } }
    public bool collidingAbove { get { return collisionState.above; } }

    BoxCollider2D boxCollider;
    float horizontalDistanceBetweenRays;
    float verticalDistanceBetweenRays;
    Vector2 bottomLeft, topRight;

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
        Vector2 size = BoxSize();
        horizontalDistanceBetweenRays = (size.x - 2f * skinWidth) / (totalVerticalRays - 1);
        verticalDistanceBetweenRays = (size.y - 2f * skinWidth) / (totalHorizontalRays - 1);
    }

    public void move(Vector3 deltaMovement)
    {
        collisionState.reset();
        if (boxCollider == null)
            recalculateDistanceBetweenRays();

        Vector2 center = transform.TransformPoint(boxCollider.offset);
        Vector2 half = BoxSize() * 0.5f - new Vector2(skinWidth, skinWidth);
        bottomLeft = center - half;
        topRight = center + half;

        Vector3 wanted = deltaMovement;
        GameObject hitX = null, hitY = null;
        if (deltaMovement.x != 0f)
            hitX = moveHorizontally(ref deltaMovement);
        if (deltaMovement.y != 0f)
            hitY = moveVertically(ref deltaMovement);
        // With hits on both axes, the one that stopped more of the step counts.
        rayCastHitGO = hitY == null || (hitX != null && Mathf.Abs(wanted.x - deltaMovement.x) >= Mathf.Abs(wanted.y - deltaMovement.y)) ? hitX : hitY;

        transform.position += deltaMovement;

        if (Time.deltaTime > 0f)
            velocity = deltaMovement / Time.deltaTime;
    }

    GameObject moveHorizontally(ref Vector3 deltaMovement)
    {
        GameObject hitGO = null;
        bool goingRight = deltaMovement.x > 0;
        float rayDistance = Mathf.Abs(deltaMovement.x) + skinWidth;
        Vector2 direction = goingRight ? Vector2.right : Vector2.left;
        float x = goingRight ? topRight.x : bottomLeft.x;

        for (int i = 0; i < totalHorizontalRays; i++)
        {
            Vector2 origin = new Vector2(x, bottomLeft.y + i * verticalDistanceBetweenRays);
            RaycastHit2D hit = Cast(origin, direction, rayDistance);
            if (!hit)
                continue;

            // The step ends at the hit point, less the skin the ray started inside the box.
            deltaMovement.x = hit.point.x - origin.x;
            rayDistance = Mathf.Abs(deltaMovement.x);
            if (goingRight)
            {
                deltaMovement.x -= skinWidth;
                collisionState.right = true;
            }
            else
            {
                deltaMovement.x += skinWidth;
                collisionState.left = true;
            }
            hitGO = hit.collider.gameObject;
        }
        return hitGO;
    }

    GameObject moveVertically(ref Vector3 deltaMovement)
    {
        GameObject hitGO = null;
        bool goingUp = deltaMovement.y > 0;
        float rayDistance = Mathf.Abs(deltaMovement.y) + skinWidth;
        Vector2 direction = goingUp ? Vector2.up : Vector2.down;
        // The horizontal part of the step has already been settled, so the rays start from there.
        Vector2 start = new Vector2(bottomLeft.x + deltaMovement.x, goingUp ? topRight.y : bottomLeft.y);

        for (int i = 0; i < totalVerticalRays; i++)
        {
            Vector2 origin = new Vector2(start.x + i * horizontalDistanceBetweenRays, start.y);
            RaycastHit2D hit = Cast(origin, direction, rayDistance);
            if (!hit)
                continue;

            deltaMovement.y = hit.point.y - origin.y;
            rayDistance = Mathf.Abs(deltaMovement.y);
            if (goingUp)
            {
                deltaMovement.y -= skinWidth;
                collisionState.above = true;
            }
            else
            {
                deltaMovement.y += skinWidth;
                collisionState.below = true;
            }
            hitGO = hit.collider.gameObject;
        }
        return hitGO;
    }

    RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, direction, distance, platformMask))
        {
            if (!hit.collider.isTrigger && hit.collider.gameObject != gameObject && hit.distance > 0f)
                return hit;
        }
        return default(RaycastHit2D);
    }

    Vector2 BoxSize()
    {
        Vector3 scale = transform.lossyScale;
        return new Vector2(Mathf.Abs(boxCollider.size.x * scale.x), Mathf.Abs(boxCollider.size.y * scale.y));
    }
}
