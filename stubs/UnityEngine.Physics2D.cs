// Stand-in for the Unity engine (UnityEngine): 2D physics queries. Box colliders are axis-aligned boxes
// (rotation is not applied). Raycasts test enabled colliders on the mask's layers, nearest first, and
// the frame loop sends OnCollisionEnter2D to both objects when two enabled colliders begin to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds
        {
            // A collider that is not a box counts as a zero-size point at its offset here, so
            // circles and polygons have no area. In Unity, bounds cover the collider's shape.
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct Ray2D
    {
        Vector2 m_Direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector2 origin { get; set; }

        public Vector2 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (dir == Vector2.zero) return hits.ToArray();
            foreach (Collider2D collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Bounds b = collider.bounds;
                float near = 0f;
                float far = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref near, ref far)) continue;
                if (!Slab(origin.y, dir.y, b.min.y, b.max.y, ref near, ref far)) continue;
                hits.Add(new RaycastHit2D { collider = collider, distance = near, point = origin + dir * near });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-6f) return start >= min && start <= max;
            float t1 = (min - start) / dir;
            float t2 = (max - start) / dir;
            if (t1 > t2)
            {
                float t = t1;
                t1 = t2;
                t2 = t;
            }
            near = Math.Max(near, t1);
            far = Math.Min(far, t2);
            return near <= far;
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D collider && collider.enabled) list.Add(collider);
            }
            return list;
        }

        /// <summary>Run by the frame loop: OnCollisionEnter2D to both sides of each new overlap.</summary>
        internal static void StepCollisions()
        {
            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Any two enabled colliders on different objects raise OnCollisionEnter2D
                    // here. Unity needs a Rigidbody2D on at least one side and neither collider
                    // set as a trigger.
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b }, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a }, SendMessageOptions.DontRequireReceiver);
                }
            }
            // Only enter events are sent. OnCollisionStay2D and OnCollisionExit2D, which Unity
            // sends, never fire in this stub.
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
