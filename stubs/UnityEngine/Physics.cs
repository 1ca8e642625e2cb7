// Stand-in for Unity's physics (UnityEngine): colliders as axis-aligned boxes, raycasts, triggers, mouse messages
// and the CharacterController. Written from Unity's documented behaviour, in its plainest form.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        /// <summary>The world-space box the collider fills.</summary>
        internal abstract (Vector3 min, Vector3 max) Box();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3, Vector3) Box()
        {
            // The box ignores the object's rotation in this stub, unlike Unity, whose box collider
            // turns with its transform.
            Vector3 c = transform.TransformPoint(center), half = Vector3.Scale(size, transform.lossyScale) / 2;
            half = new(MathF.Abs(half.x), MathF.Abs(half.y), MathF.Abs(half.z));
            return (c - half, c + half);
        }
    }

    public class CharacterController : Collider
    {
        const float Skin = 0.01f;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>Whether the last Move stood on a collider beneath.</summary>
        public bool isGrounded { get; private set; }

        internal override (Vector3, Vector3) Box()
        {
            Vector3 half = new(radius, height / 2, radius);
            return (transform.position - half, transform.position + half);
        }

        /// <summary>Moves by the motion, stopping its downward part on top of a solid collider beneath.</summary>
        public void Move(Vector3 motion)
        {
            var (min, max) = Box();
            isGrounded = false;
            // Only falling motion is stopped here; Unity's CharacterController is a capsule that
            // also blocks sideways and upward motion against colliders.
            if (motion.y < 0)
                foreach (var other in Physics.Colliders().Where(c => c != this && !c.isTrigger))
                {
                    var (otherMin, otherMax) = other.Box();
                    bool above = min.x + motion.x < otherMax.x && max.x + motion.x > otherMin.x
                        && min.z + motion.z < otherMax.z && max.z + motion.z > otherMin.z;
                    if (above && otherMax.y <= min.y + Skin && otherMax.y >= min.y + motion.y)
                    {
                        motion.y = otherMax.y - min.y;
                        isGrounded = true;
                    }
                }
            transform.position += motion;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider trigger, Collider other)> touching = new();
        internal static Collider hovered;

        internal static IEnumerable<Collider> Colliders() => Host.Live<Collider>();

        /// <summary>The nearest collider that the ray enters within maxDistance; one it starts inside is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var collider in Colliders())
            {
                var (min, max) = collider.Box();
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis);
                    float t1 = (Axis(min, axis) - o) / d, t2 = (Axis(max, axis) - o) / d;
                    if (d == 0 && (o < Axis(min, axis) || o > Axis(max, axis))) far = -1;
                    if (d == 0) continue;
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                    inside &= MathF.Min(t1, t2) < 0;
                }
                if (near <= far && !inside && (hitInfo.collider is null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider is not null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>Sends OnTriggerEnter to a trigger's object when a collider starts to overlap it.</summary>
        internal static void Step()
        {
            var all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var other in all.Where(c => c != trigger && Overlap(trigger, c)))
                    if (now.Add((trigger, other)) && !touching.Contains((trigger, other)))
                        Host.SendTo(trigger.gameObject, "OnTriggerEnter", other);
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(Collider a, Collider b)
        {
            var (aMin, aMax) = a.Box();
            var (bMin, bMax) = b.Box();
            return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z;
        }

        /// <summary>Casts from the main camera through the mouse: OnMouseEnter, OnMouseExit and OnMouseDown.</summary>
        internal static void MouseEvents()
        {
            Camera camera = Camera.main;
            Collider now = null;
            if (camera && Raycast(camera.ScreenPointToRay(Device.mousePosition), out var hit, float.PositiveInfinity))
                now = hit.collider;
            if (now != hovered)
            {
                if (hovered) Host.SendTo(hovered.gameObject, "OnMouseExit");
                if (now) Host.SendTo(now.gameObject, "OnMouseEnter");
                hovered = now;
            }
            if (now && Device.Down(KeyCode.Mouse0)) Host.SendTo(now.gameObject, "OnMouseDown");
        }
    }
}
