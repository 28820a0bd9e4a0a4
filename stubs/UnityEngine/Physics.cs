// Stand-in for the Unity engine (UnityEngine), which can't be had here: colliders as boxes taken
// from their transforms (position and scale), ray casts against them, and the enter messages for
// pairs that begin to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        internal (Vector3 min, Vector3 max) Box
        {
            get
            {
                // The box ignores rotation and any collider size or centre, unlike Unity, whose
                // colliders turn with the object. Every collider kind, sphere and mesh too, is
                // this box.
                Vector3 scale = transform.lossyScale;
                var half = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)) * 0.5f;
                return (transform.position - half, transform.position + half);
            }
        }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class SphereCollider : Collider { }

    public class CharacterController : Collider
    {
        /// <summary>Off: other colliders pass through it and it gets no enter messages.</summary>
        public bool detectCollisions = true;

        /// <summary>
        /// The move ignores collisions here, unlike Unity, whose Move stops and slides at colliders
        /// and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity and gravity never move the body here, unlike Unity.
        /// </summary>
        public Vector3 velocity;
        public bool useGravity = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    }

    public class Collision
    {
        public Collision(Collider collider) => this.collider = collider;
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest enabled collider on a layer of the mask within maxDistance; a collider the
        /// ray starts in is passed over.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var collider in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var (min, max) = collider.Box;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < min[i] || o > max[i]) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near > 0 && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = near };
            }
            return hitInfo.collider != null;
        }

        static IEnumerable<Collider> Colliders() => Engine.Behaviours<Collider>().Where(c => c.enabled);

        /// <summary>
        /// Pairs that began to overlap this frame: OnTriggerEnter(Collider) to both when one is a
        /// trigger, else OnCollisionEnter(Collision).
        /// </summary>
        internal static void Step()
        {
            // Enter messages need no Rigidbody here, and no stay or exit messages are sent, unlike
            // Unity.
            var colliders = Colliders().Where(c => !(c is CharacterController cc) || cc.detectCollisions).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !Overlap(a.Box, b.Box)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                    foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (self && other) Engine.Send(script, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)other : new Collision(other));
            }
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            for (int i = 0; i < 3; i++)
                if (a.max[i] <= b.min[i] || b.max[i] <= a.min[i]) return false;
            return true;
        }
    }
}
