// Stand-in for the Unity engine: sphere and box colliders that follow their transform, raycasts,
// ignored layer pairs, and the trigger enter/exit events the host runs once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    // A collider's shape in world space: a sphere (centre, radius) or an oriented box (centre, axes,
    // half extents).
    internal struct Shape
    {
        public bool sphere;
        public Vector3 centre;
        public float radius;
        public Vector3[] axes;
        public float[] half;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal abstract Shape WorldShape();
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Shape { sphere = true, centre = transform.TransformPoint(center), radius = radius * scale };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape()
        {
            Quaternion q = transform.rotation;
            Vector3 s = transform.lossyScale;
            return new Shape
            {
                centre = transform.TransformPoint(center),
                axes = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward },
                half = new[] { Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f, Math.Abs(size.z * s.z) / 2f }
            };
        }
    }

    public static class Physics
    {
        private static readonly bool[,] ignored = new bool[32, 32];
        private static readonly HashSet<(Collider a, Collider b)> touching = new HashSet<(Collider a, Collider b)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, distance, layerMask, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, distance, layerMask, out hitInfo);
        }

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        // Enabled colliders of live, active scene objects.
        private static List<Collider> ActiveColliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in World.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider collider && !c.destroyed && collider.enabled)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            return colliders;
        }

        // The nearest hit within distance; a ray starting inside a collider does not hit it.
        private static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f)
            {
                return false;
            }
            Collider best = null;
            float bestDistance = float.MaxValue;
            // Trigger colliders are always hit here. Unity skips them when
            // Physics.queriesHitTriggers is turned off, and this stub has no such setting.
            foreach (Collider c in ActiveColliders())
            {
                float t;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && RayHit(c.WorldShape(), origin, d, out t) && t <= distance && t < bestDistance)
                {
                    best = c;
                    bestDistance = t;
                }
            }
            if (best == null)
            {
                return false;
            }
            hitInfo = new RaycastHit { transform = best.transform, point = origin + d * bestDistance, distance = bestDistance, collider = best };
            return true;
        }

        private static bool RayHit(Shape s, Vector3 origin, Vector3 d, out float t)
        {
            t = 0f;
            Vector3 oc = origin - s.centre;
            if (s.sphere)
            {
                float b = Vector3.Dot(oc, d);
                float c = Vector3.Dot(oc, oc) - s.radius * s.radius;
                float disc = b * b - c;
                if (c < 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - (float)Math.Sqrt(disc);
                return t >= 0f;
            }
            float near = float.MinValue, far = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(oc, s.axes[i]);
                float v = Vector3.Dot(d, s.axes[i]);
                inside &= Math.Abs(o) <= s.half[i];
                if (Math.Abs(v) < 1e-9f)
                {
                    if (Math.Abs(o) > s.half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-s.half[i] - o) / v, t2 = (s.half[i] - o) / v;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            t = near;
            return !inside && near >= 0f;
        }

        // Once a frame, before Update: pairs (one at least a trigger) that begin or stop overlapping.
        internal static void RunTriggers()
        {
            List<Collider> colliders = ActiveColliders();
            HashSet<Collider> live = new HashSet<Collider>(colliders);
            touching.RemoveWhere(p => !live.Contains(p.a) || !live.Contains(p.b));
            Shape[] shapes = new Shape[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = colliders[i].WorldShape();
            }
            List<(Collider a, Collider b)> entered = new List<(Collider a, Collider b)>();
            List<(Collider a, Collider b)> left = new List<(Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject))
                    {
                        continue;
                    }
                    (Collider a, Collider b) pair = a.id < b.id ? (a, b) : (b, a);
                    // A pair needs only one trigger and no Rigidbody here. Unity also needs a
                    // Rigidbody on at least one of the two, so overlaps that raise events here can
                    // stay silent there.
                    bool now = (a.isTrigger || b.isTrigger) && !ignored[a.gameObject.layer, b.gameObject.layer] && Overlap(shapes[i], shapes[j]);
                    if (now && touching.Add(pair))
                    {
                        entered.Add(pair);
                    }
                    else if (!now && touching.Remove(pair))
                    {
                        left.Add(pair);
                    }
                }
            }
            // Only enter and exit are sent. Unity also sends OnTriggerStay on every physics step
            // while a pair keeps overlapping, which this stub never does.
            foreach ((Collider a, Collider b) pair in entered)
            {
                Send(pair, "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) pair in left)
            {
                Send(pair, "OnTriggerExit");
            }
        }

        private static void Send((Collider a, Collider b) pair, string message)
        {
            if (pair.a.destroyed || pair.b.destroyed)
            {
                return;
            }
            World.SendMessage(pair.a.gameObject, message, pair.b);
            World.SendMessage(pair.b.gameObject, message, pair.a);
        }

        private static bool Overlap(Shape a, Shape b)
        {
            if (a.sphere && b.sphere)
            {
                float r = a.radius + b.radius;
                return (a.centre - b.centre).sqrMagnitude <= r * r;
            }
            if (a.sphere || b.sphere)
            {
                Shape sphere = a.sphere ? a : b, box = a.sphere ? b : a;
                Vector3 d = sphere.centre - box.centre;
                Vector3 closest = box.centre;
                for (int i = 0; i < 3; i++)
                {
                    closest += box.axes[i] * Mathf.Clamp(Vector3.Dot(d, box.axes[i]), -box.half[i], box.half[i]);
                }
                return (sphere.centre - closest).sqrMagnitude <= sphere.radius * sphere.radius;
            }
            return BoxesOverlap(a, b);
        }

        // Separating axis test of two oriented boxes: the 3 + 3 face axes and the 9 edge cross axes.
        private static bool BoxesOverlap(Shape a, Shape b)
        {
            float[,] r = new float[3, 3], abs = new float[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i, j] = Vector3.Dot(a.axes[i], b.axes[j]);
                    abs[i, j] = Math.Abs(r[i, j]) + 1e-6f;
                }
            }
            Vector3 d = b.centre - a.centre;
            float[] t = { Vector3.Dot(d, a.axes[0]), Vector3.Dot(d, a.axes[1]), Vector3.Dot(d, a.axes[2]) };
            for (int i = 0; i < 3; i++)
            {
                float rb = b.half[0] * abs[i, 0] + b.half[1] * abs[i, 1] + b.half[2] * abs[i, 2];
                if (Math.Abs(t[i]) > a.half[i] + rb)
                {
                    return false;
                }
            }
            for (int j = 0; j < 3; j++)
            {
                float ra = a.half[0] * abs[0, j] + a.half[1] * abs[1, j] + a.half[2] * abs[2, j];
                if (Math.Abs(t[0] * r[0, j] + t[1] * r[1, j] + t[2] * r[2, j]) > ra + b.half[j])
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                for (int j = 0; j < 3; j++)
                {
                    int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    float ra = a.half[i1] * abs[i2, j] + a.half[i2] * abs[i1, j];
                    float rb = b.half[j1] * abs[i, j2] + b.half[j2] * abs[i, j1];
                    if (Math.Abs(t[i2] * r[i1, j] - t[i1] * r[i2, j]) > ra + rb)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
