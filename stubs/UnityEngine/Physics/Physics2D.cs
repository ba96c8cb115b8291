// Stand-in for UnityEngine's Physics2D queries (engine; not the real library).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        // The layer collision matrix: bit b of ignored[a] keeps layers a and b from touching.
        internal static int[] ignored = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        // Unity's DefaultRaycastLayers: every layer but 2, "Ignore Raycast".
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~4)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
        }

        /// <summary>Every enabled collider on the ray's layers, nearest first; a ray that starts
        /// inside a box hits it at distance 0. Triggers are hit too (queriesHitTriggers).</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~4)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!PhysicsWorld.Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 min, max;
                PhysicsWorld.Box(c, out min, out max);
                float near = 0f, far = distance;
                float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    if (d[axis] == 0f) { hit = o[axis] >= lo[axis] && o[axis] <= hi[axis]; continue; }
                    float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    near = Mathf.Max(near, t1);
                    far = Mathf.Min(far, t2);
                    hit = near <= far;
                }
                if (hit)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * near, distance = near });
            }
            // List.Sort is not stable; equal distances keep the colliders' order.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(hits, h => h.distance));
        }
    }
}
