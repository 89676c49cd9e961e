// Stand-in for UnityEngine's physics: colliders with axis-aligned bounds taken from their transforms,
// Physics.Raycast hitting the nearest enabled collider in the mask, OnTrigger*/OnCollision* raised each frame
// for overlapping pairs, CharacterController.Move, and layer names read from Resources/Layers.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 size { get { return extents * 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
        /// <summary>Slab test: distance along the ray to the box, or -1.</summary>
        internal float RayDistance(Ray r)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return -1; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        bool on = true;
        public bool isTrigger;
        public Collider() { all.Add(this); }
        public bool enabled { get { return on; } set { on = value; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                var t = transform;
                // The box is the local size scaled per axis by lossyScale around the transformed
                // center. Rotation is ignored, unlike Unity, whose bounds enclose the rotated
                // collider. A sphere here also stretches per axis instead of taking the largest
                // scale.
                return new Bounds(t.TransformPoint(LocalCenter), Vector3.Scale(t.lossyScale, LocalSize));
            }
        }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize { get { return size; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    /// <summary>
    /// A MeshCollider is a unit box here, unlike Unity, which uses its mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>Moves by the asked motion; the ground is the plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public bool isGrounded { get; private set; } = true;
        public Vector3 velocity { get; private set; }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// Only the plane y = 0 stops the motion and other colliders are passed through, unlike
        /// Unity, where the controller collides with them.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0.0001f;
            if (p.y < 0) p.y = 0;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            transform.position = p;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    /// <summary>
    /// Nothing moves a Rigidbody in this stub: velocity is only stored, unlike Unity, which
    /// simulates the body.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct LayerMask
    {
        static string[] names;
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        static string[] Names
        {
            get
            {
                if (names != null) return names;
                names = new string[32];
                string f = Path.Combine(Resources.Root, "Layers.txt");
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        var w = line.Trim();
                        if (w.Length == 0 || w.StartsWith("#")) continue;
                        int sp = w.IndexOf(' ');
                        names[int.Parse(w.Substring(0, sp))] = w.Substring(sp + 1).Trim();
                    }
                return names;
            }
        }
        public static int NameToLayer(string name) { return Array.IndexOf(Names, name); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<long> touching = new HashSet<long>();

        internal static IEnumerable<Collider> Live()
        {
            Collider.all.RemoveAll(c => c.destroyed);
            return Collider.all.Where(c => c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// An origin inside a box hits it at distance 0, unlike Unity, whose raycasts don't detect
        /// colliders containing the origin. Spheres and capsules are hit as their boxes.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.bounds.RayDistance(ray);
                if (d < 0 || d > maxDistance || d >= best) continue;
                best = d;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hit.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.MaxValue, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        static long Key(Collider a, Collider b) { return ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id); }

        /// <summary>Raises trigger and collision messages for the pairs that overlap this frame.</summary>
        internal static void Step()
        {
            var cs = Live().ToList();
            var now = new HashSet<long>();
            var pairs = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var a = cs[i]; var b = cs[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add(Key(a, b));
                    pairs.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            foreach (var p in pairs) Send(p.Key, p.Value, touching.Contains(Key(p.Key, p.Value)) ? "Stay" : "Enter");
            var byId = cs.ToDictionary(c => c.id);
            foreach (var k in touching.Where(k => !now.Contains(k)).ToList())
            {
                Collider a, b;
                if (byId.TryGetValue((int)(k >> 32), out a) && byId.TryGetValue((int)(k & 0xffffffff), out b)) Send(a, b, "Exit");
            }
            touching.Clear();
            foreach (var k in now) touching.Add(k);
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (a.destroyed || b.destroyed) return;
            // Trigger messages go to any overlapping pair with a trigger, and neither side needs a
            // Rigidbody, unlike Unity, which needs one. A CharacterController alone also gets
            // collision messages, which in Unity it does not raise.
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b);
                if (!b.destroyed && !a.destroyed) b.gameObject.SendMessage("OnTrigger" + phase, a);
            }
            else if (a is CharacterController || b is CharacterController || a.attachedRigidbody != null || b.attachedRigidbody != null)
            {
                a.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = b });
                if (!b.destroyed && !a.destroyed) b.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = a });
            }
        }
    }
}
