// Stand-in for Unity's physics queries (UnityEngine): box and quad mesh colliders, Physics.Raycast.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        // Ray in this object's local space (direction unnormalised, so t is the world distance).
        internal abstract bool Hit(Vector3 origin, Vector3 dir, out float t, out Vector2 uv);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector2 uv)
        {
            uv = Vector2.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x - center.x, o.y - center.y, o.z - center.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > hs[i]) { t = 0; return false; }
                    continue;
                }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            // When the ray starts inside the box this takes the exit distance and still reports a
            // hit, whereas Unity's Physics.Raycast does not detect a collider whose inside holds
            // the ray's origin.
            t = near >= 0 ? near : far;
            return near <= far && t >= 0;
        }
    }

    // A unit quad in the object's x-y plane at z 0.
    public class MeshCollider : Collider
    {
        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector2 uv)
        {
            uv = Vector2.zero;
            // Both faces of the quad are hit here, and any assigned mesh is ignored. Unity tests
            // the collider's mesh and, by default, skips its back faces.
            t = Math.Abs(d.z) < 1e-9f ? -1 : -o.z / d.z;
            Vector3 p = o + d * t;
            if (t < 0 || Math.Abs(p.x) > 0.5f || Math.Abs(p.y) > 0.5f) return false;
            uv = new Vector2(p.x + 0.5f, p.y + 0.5f);
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        // The nearest enabled collider on an active object whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (GameObject g in EngineHost.sceneObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).ToArray())
                foreach (Collider c in g.GetComponents<Collider>().Where(c => c.enabled))
                {
                    Transform t = g.transform;
                    if (!c.Hit(t.InverseTransformPoint(ray.origin), t.InverseTransformVector(ray.direction), out float dist, out Vector2 uv) || dist > best) continue;
                    best = dist;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * dist, distance = dist, collider = c, textureCoord = uv };
                }
            return found;
        }
    }
}
