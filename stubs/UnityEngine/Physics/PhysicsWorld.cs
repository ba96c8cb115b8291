// Stand-in for the physics step of UnityEngine's 2D and 3D physics (engine; not the real library).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Moves rigidbodies by velocity and gravity and sends the trigger and collision
    /// messages of overlapping axis-aligned boxes (x/y only), but for layers the matrix keeps
    /// apart. Nothing is pushed apart.</summary>
    internal static class PhysicsWorld
    {
        // Pairs touching after the last step, with whether they touch as triggers.
        static Dictionary<(Behaviour, Behaviour), bool> pairs = new Dictionary<(Behaviour, Behaviour), bool>();

        internal static void Reset()
        {
            pairs.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
            Physics2D.ignored = new int[32];
            LayerMask.ResetNames();
        }

        internal static void FixedStep(float dt)
        {
            // Kinematic bodies move by their velocity as well, without gravity (as in Unity).
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.simulated) continue;
                if (!rb.isKinematic) rb.velocity += Physics2D.gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                rb.transform.position += rb.velocity * dt;

            var now = new Dictionary<(Behaviour, Behaviour), bool>();
            Find(Object.FindObjectsOfType<Collider2D>(), now);
            Find(Object.FindObjectsOfType<Collider>(), now);
            var old = pairs;
            pairs = now;
            foreach (var p in now)
                Send(p.Key.Item1, p.Key.Item2, p.Value, Has(old, p.Key) ? "Stay" : "Enter");
            // A pair ends when it separates or one side is disabled or inactive; none for destroyed ones.
            // 3D physics, as Unity's, sends no exit for a collider disabled or made inactive.
            foreach (var p in old)
                if (!Has(now, p.Key) && p.Key.Item1 != null && p.Key.Item2 != null
                    && (p.Key.Item1 is Collider2D || Live(p.Key.Item1) && Live(p.Key.Item2)))
                    Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
        }

        static bool Has(Dictionary<(Behaviour, Behaviour), bool> set, (Behaviour, Behaviour) key)
        {
            return set.ContainsKey(key) || set.ContainsKey((key.Item2, key.Item1));
        }

        static void Find(Behaviour[] all, Dictionary<(Behaviour, Behaviour), bool> now)
        {
            var live = new List<Behaviour>();
            foreach (Behaviour c in all) if (Live(c)) live.Add(c);
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Behaviour a = live[i], b = live[j];
                    Component ra = Body(a), rb = Body(b);
                    if ((ra == null && rb == null) || ra == rb) continue;
                    // Physics2D's layer collision matrix (3D physics has its own, never set here).
                    if (a is Collider2D && (Physics2D.ignored[a.gameObject.layer] & 1 << b.gameObject.layer) != 0) continue;
                    bool trigger = Trigger(a) || Trigger(b);
                    // A collision needs a dynamic body; a trigger needs any body.
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    Vector2 amin, amax, bmin, bmax;
                    Box(a, out amin, out amax);
                    Box(b, out bmin, out bmax);
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y)
                        now[(a, b)] = trigger;
                }
        }

        static void Send(Behaviour a, Behaviour b, bool trigger, string phase)
        {
            bool twoD = a is Collider2D;
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + (twoD ? "2D" : "");
            To(a, name, trigger ? b : twoD ? new Collision2D { collider = (Collider2D)b } : (object)new Collision { collider = (Collider)b });
            To(b, name, trigger ? a : twoD ? new Collision2D { collider = (Collider2D)a } : (object)new Collision { collider = (Collider)a });
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void To(Behaviour self, string name, object arg)
        {
            self.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            Component body = Body(self);
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static bool Live(Behaviour c)
        {
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            Rigidbody2D rb = c is Collider2D c2 ? c2.attachedRigidbody : null;
            return rb == null || rb.simulated;
        }

        static Component Body(Behaviour c)
        {
            return c is Collider2D c2 ? c2.attachedRigidbody : (Component)((Collider)c).attachedRigidbody;
        }

        static bool Trigger(Behaviour c)
        {
            return c is Collider2D c2 ? c2.isTrigger : ((Collider)c).isTrigger;
        }

        static bool Dynamic(Component body)
        {
            return body is Rigidbody2D rb ? !rb.isKinematic : body != null;
        }

        /// <summary>The collider's axis-aligned box in world x/y.</summary>
        internal static void Box(Behaviour c, out Vector2 min, out Vector2 max)
        {
            Transform t = c.transform;
            Vector3 s = t.lossyScale;
            Vector2 center, half;
            if (c is Collider2D c2)
            {
                center = t.TransformPoint(c2.offset);
                half = c2.Half(s);
            }
            else
            {
                var box = c as BoxCollider;
                center = t.position;
                half = box != null ? new Vector2(Mathf.Abs(box.size.x * s.x), Mathf.Abs(box.size.y * s.y)) * 0.5f : Vector2.zero;
            }
            min = center - half;
            max = center + half;
        }
    }
}
