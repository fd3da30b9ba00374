// Stand-in for the Unity engine: plain physics. The ground is the plane y = 0, colliders are
// axis-aligned boxes, and bodies only fall, drag and stop on the ground.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// step moves each Rigidbody that no enabled CharacterController drives. It then collects
    /// overlapping pairs in which either side is a trigger and compares them with the previous
    /// step's pairs, kept in sOverlaps, to send OnTriggerEnter and OnTriggerExit. Raycast tests the
    /// ground and each collider's box with a slab test and keeps the nearest hit.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Vector3 ClosestPointOnBounds(Vector3 aPoint)
        {
            return bounds.ClosestPoint(aPoint);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = Vector3.zero;

        private float mFallSpeed;

        /// <summary>
        /// The box around the capsule.
        /// </summary>
        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2)); }
        }

        public bool isGrounded { get { return bounds.min.y <= 1e-4f; } }

        /// <summary>
        /// Moves and stops on the ground.
        /// </summary>
        public void Move(Vector3 aMotion)
        {
            transform.position += aMotion;
            float bottom = bounds.min.y;
            if (bottom < 0) {
                transform.position -= Vector3.up * bottom;
            }
        }

        public bool SimpleMove(Vector3 aSpeed)
        {
            mFallSpeed = isGrounded ? 0 : mFallSpeed + Physics.gravity.y * Time.deltaTime;
            Move(new Vector3(aSpeed.x, mFallSpeed, aSpeed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;

        public void AddForce(Vector3 aForce, ForceMode aMode = ForceMode.Force)
        {
            // Both modes ignore mass here, unlike Unity, which divides the force by the body's
            // mass; Unity's Acceleration and VelocityChange modes are absent from this enum.
            velocity += aMode == ForceMode.Impulse ? aForce : aForce * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        /// <summary>
        /// Null for the ground.
        /// </summary>
        public Collider collider;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Unity's built-in layers; -1 for any other name.
        /// </summary>
        public static int NameToLayer(string aName)
        {
            switch (aName) {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static readonly bool[,] sIgnored = new bool[32, 32];
        private static Dictionary<long, (Collider, Collider)> sOverlaps = new Dictionary<long, (Collider, Collider)>();

        public static void IgnoreLayerCollision(int aLayer1, int aLayer2, bool aIgnore = true)
        {
            sIgnored[aLayer1, aLayer2] = sIgnored[aLayer2, aLayer1] = aIgnore;
        }

        public static bool GetIgnoreLayerCollision(int aLayer1, int aLayer2)
        {
            return sIgnored[aLayer1, aLayer2];
        }

        private static Collider[] liveColliders()
        {
            return System.Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);
        }

        private static bool isLive(Collider aCollider)
        {
            return aCollider && aCollider.enabled && aCollider.gameObject.activeInHierarchy;
        }

        internal static void step(float aDelta)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                CharacterController controller = body.GetComponent<CharacterController>();
                if (controller != null && controller.enabled) {
                    continue;
                }
                body.velocity += gravity * aDelta;
                body.velocity *= Mathf.Clamp01(1 - body.drag * aDelta);
                Vector3 position = body.transform.position + body.velocity * aDelta;
                // The ground stops a body that reaches it.
                if (position.y <= 0) {
                    position.y = 0;
                    body.velocity = Vector3.zero;
                }
                body.transform.position = position;
            }

            Collider[] colliders = liveColliders();
            Dictionary<long, (Collider, Collider)> overlaps = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Any pair with a trigger side gets trigger messages here, while Unity sends
                    // them only when at least one of the two also has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.transform.root != b.transform.root &&
                        !sIgnored[a.gameObject.layer, b.gameObject.layer] && a.bounds.Intersects(b.bounds)) {
                        overlaps[((long)a.mID << 32) | (uint)b.mID] = (a, b);
                    }
                }
            }

            Dictionary<long, (Collider, Collider)> before = sOverlaps;
            sOverlaps = overlaps;
            foreach (KeyValuePair<long, (Collider, Collider)> pair in overlaps) {
                if (!before.ContainsKey(pair.Key)) {
                    pair.Value.Item1.SendMessage("OnTriggerEnter", pair.Value.Item2);
                    pair.Value.Item2.SendMessage("OnTriggerEnter", pair.Value.Item1);
                }
            }
            foreach (KeyValuePair<long, (Collider, Collider)> pair in before) {
                (Collider a, Collider b) = pair.Value;
                // A pair that ended because a collider went away sends nothing.
                if (!overlaps.ContainsKey(pair.Key) && isLive(a) && isLive(b)) {
                    a.SendMessage("OnTriggerExit", b);
                    b.SendMessage("OnTriggerExit", a);
                }
            }
        }

        /// <summary>
        /// Hits the ground and the bounds of enabled non-trigger colliders on the mask's layers,
        /// except one that holds the origin; the nearest hit wins.
        /// </summary>
        public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, out RaycastHit aHit, float aMaxDistance = float.PositiveInfinity, int aLayerMask = -5)
        {
            Vector3 direction = aDirection.normalized;
            aHit = new RaycastHit();
            float nearest = aMaxDistance;
            bool found = false;

            if ((aLayerMask & 1) != 0 && direction.y < 0 && aOrigin.y >= 0 && aOrigin.y / -direction.y <= nearest) {
                nearest = aOrigin.y / -direction.y;
                found = true;
            }
            foreach (Collider c in liveColliders()) {
                Bounds b = c.bounds;
                // Triggers are always skipped here, whereas Unity's raycasts hit triggers by
                // default; the ground hit above has no Unity counterpart.
                if (c.isTrigger || (aLayerMask & (1 << c.gameObject.layer)) == 0 || b.Contains(aOrigin)) {
                    continue;
                }
                float distance = enter(b, aOrigin, direction);
                if (distance < float.PositiveInfinity && distance <= nearest) {
                    nearest = distance;
                    found = true;
                    aHit.collider = c;
                }
            }
            if (found) {
                aHit.distance = nearest;
                aHit.point = aOrigin + direction * nearest;
            }
            return found;
        }

        /// <summary>
        /// How far along the ray it enters the box, or infinity when it misses.
        /// </summary>
        private static float enter(Bounds aBox, Vector3 aOrigin, Vector3 aDirection)
        {
            float near = 0;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                if (Mathf.Abs(aDirection[i]) < 1e-8f) {
                    if (aOrigin[i] < aBox.min[i] || aOrigin[i] > aBox.max[i]) {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (aBox.min[i] - aOrigin[i]) / aDirection[i];
                float t2 = (aBox.max[i] - aOrigin[i]) / aDirection[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }
}
