// Stand-in for the Unity engine: Physics queries, answered from the enabled colliders of the
// active objects in the scene, filtered by their objects' layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var list = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if (c.DistanceTo(position) <= radius) list.Add(c);
            return list.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

        // The nearest collider the moving sphere meets; those it already overlaps at the start are
        // not hit, as in the engine.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            foreach (Collider c in Colliders(layerMask))
            {
                float t = c.Enter(origin, dir, radius);
                if (t <= best)
                {
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.distance = t;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
