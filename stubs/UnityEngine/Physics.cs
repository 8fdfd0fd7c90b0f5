// Engine stand-in: plain physics (forces applied at the next physics step, axis-aligned box
// triggers, raycasts), layers, and an orthographic camera. No real physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>
    /// Bodies here feel no gravity and no drag, unlike Unity, where useGravity starts true and
    /// angular drag starts at 0.05.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        Vector3 pendingVelocity, pendingSpin;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => pendingVelocity += Change(force, mode);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => pendingSpin += Change(transform.rotation * torque, mode);

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f
        };

        // Applies the forces, then moves and turns the body (angular velocity in radians a second).
        internal void Step(float dt)
        {
            velocity += pendingVelocity;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + pendingSpin, maxAngularVelocity);
            pendingVelocity = pendingSpin = Vector3.zero;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    // An axis-aligned box at the object's position, sized by its localScale.
    public class Collider : Component
    {
        public bool isTrigger;

        internal bool Overlaps(Collider o)
        {
            Vector3 d = transform.position - o.transform.position, s = transform.localScale, t = o.transform.localScale;
            return Math.Abs(d.x) * 2 < Math.Abs(s.x) + Math.Abs(t.x) && Math.Abs(d.y) * 2 < Math.Abs(s.y) + Math.Abs(t.y)
                && Math.Abs(d.z) * 2 < Math.Abs(s.z) + Math.Abs(t.z);
        }

        // The distance along the ray to where it enters the box, or -1 when it misses.
        internal float Hit(Ray ray)
        {
            // A ray that starts inside the box hits at distance 0 here, while Unity's Raycast does
            // not report colliders that contain the ray's origin.
            float near = 0, far = float.MaxValue;
            Vector3 p = transform.position, s = transform.localScale;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { p.x - Math.Abs(s.x) / 2, p.y - Math.Abs(s.y) / 2, p.z - Math.Abs(s.z) / 2 };
            float[] hi = { p.x + Math.Abs(s.x) / 2, p.y + Math.Abs(s.y) / 2, p.z + Math.Abs(s.z) / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class LayerMask
    {
        public static int GetMask(params string[] layerNames) => layerNames.Where(Engine.layers.ContainsKey).Aggregate(0, (m, n) => m | 1 << Engine.layers[n]);
        public static int NameToLayer(string layerName) => Engine.layers.TryGetValue(layerName, out int l) ? l : -1;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Moves the bodies, then sends OnTriggerEnter to both sides of each pair that began to
        // overlap where one side is a trigger.
        internal static void Step()
        {
            foreach (var body in Engine.Live<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            var colliders = Engine.Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            // Any overlapping pair with a trigger counts, even when neither side has a Rigidbody,
            // which Unity requires; and only OnTriggerEnter is sent, never Stay or Exit.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            var began = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            foreach (var (a, b) in began)
            {
                Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
            }
        }

        // The nearest collider on a layer in the mask that the ray hits within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Engine.Live<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0))
            {
                float t = c.Hit(ray);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo.point = ray.origin + ray.direction * t;
                }
            }
            return best <= maxDistance;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 800 by 600, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public class Camera : Behaviour
    {
        const float orthographicSize = 5;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Always orthographic with size 5, unlike a Unity camera, which is perspective by
            // default.
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 origin = transform.position + transform.right * ((position.x - Screen.width / 2f) * unit)
                + transform.up * ((position.y - Screen.height / 2f) * unit);
            return new Ray(origin, transform.forward);
        }
    }
}
