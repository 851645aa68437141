// Stand-in of the Unity engine's physics and navigation parts, written from the game's calls: colliders (box, sphere,
// capsule taken as its box), Rigidbody that keeps its state, Physics.Raycast against the active enabled colliders
// (nearest hit first, layer mask honoured), and NavMeshAgent that walks straight at its speed to its destination, on
// the scene's NavMesh when it has one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_bEnabled = true;

        public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }

        // Distance along the ray (a unit direction) to where it enters the collider; the origin must be outside.
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }

        // A ray against a box given in this collider's local space: the slab test in local space, the distance in world units.
        internal bool IntersectBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(ray.origin), ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
            float[] o = { lo.x, lo.y, lo.z }, d = { ld.x, ld.y, ld.z }, c = { center.x, center.y, center.z }, sz = { size.x, size.y, size.z };
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int iAxis = -1;
            float fSign = 0f;
            for (int i = 0; i < 3; ++i)
            {
                float half = MathF.Abs(sz[i]) * 0.5f, min = c[i] - half, max = c[i] + half;
                if (MathF.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min || o[i] > max) return false;
                    continue;
                }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
                if (t1 > tEnter) { tEnter = t1; iAxis = i; fSign = s; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            if (iAxis < 0 || tEnter < 0f) return false;
            Vector3 scale = t.lossyScale;
            float[] n = new float[3], sc = { scale.x, scale.y, scale.z };
            n[iAxis] = fSign / (sc[iAxis] == 0f ? 1f : sc[iAxis]);
            normal = (t.rotation * new Vector3(n[0], n[1], n[2])).normalized;
            distance = tEnter;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_vCenter;
        Vector3 m_vSize = Vector3.one;
        public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
        public Vector3 size { get { return m_vSize; } set { m_vSize = value; } }
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal) { return IntersectBox(ray, m_vCenter, m_vSize, out distance, out normal); }
    }

    public class SphereCollider : Collider
    {
        Vector3 m_vCenter;
        float m_fRadius = 0.5f;
        public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
        public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            float r = m_fRadius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            Vector3 c = transform.TransformPoint(m_vCenter), oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
            if (q < 0f) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - MathF.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 m_vCenter;
        float m_fRadius = 0.5f, m_fHeight = 2f;
        int m_iDirection = 1;
        public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
        public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
        public float height { get { return m_fHeight; } set { m_fHeight = value; } }
        public int direction { get { return m_iDirection; } set { m_iDirection = value; } }
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            float w = 2f * m_fRadius, h = MathF.Max(m_fHeight, w);
            Vector3 size = m_iDirection == 0 ? new Vector3(h, w, w) : m_iDirection == 2 ? new Vector3(w, w, h) : new Vector3(w, h, w);
            return IntersectBox(ray, m_vCenter, size, out distance, out normal);
        }
    }

    public class Rigidbody : Component
    {
        Vector3 m_vVelocity;
        bool m_bIsKinematic;
        public Vector3 velocity { get { return m_vVelocity; } set { m_vVelocity = value; } }
        public bool isKinematic { get { return m_bIsKinematic; } set { m_bIsKinematic = value; } }
    }

    public struct RaycastHit
    {
        Collider m_kCollider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_kCollider; } internal set { m_kCollider = value; } }
        public Transform transform { get { return m_kCollider == null ? null : m_kCollider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits;
            foreach (Collider c in Engine.Live().OfType<Collider>())
            {
                float d; Vector3 n;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Intersect(ray, out d, out n) || d > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), normal = n, distance = d });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, maxDistance, layerMask).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 m_vDestination, m_vVelocity;
        bool m_bHasPath, m_bStopped, m_bUpdatePosition = true, m_bUpdateRotation = true;
        float m_fSpeed = 3.5f, m_fAngularSpeed = 120f, m_fAcceleration = 8f, m_fRadius = 0.5f, m_fHeight = 2f;

        public float speed { get { return m_fSpeed; } set { m_fSpeed = value; } }
        public float angularSpeed { get { return m_fAngularSpeed; } set { m_fAngularSpeed = value; } }
        public float acceleration { get { return m_fAcceleration; } set { m_fAcceleration = value; } }
        public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
        public float height { get { return m_fHeight; } set { m_fHeight = value; } }
        public bool isStopped { get { return m_bStopped; } set { m_bStopped = value; if (value) m_vVelocity = Vector3.zero; } }
        public Vector3 velocity { get { return m_vVelocity; } set { m_vVelocity = value; } }
        public Vector3 destination { get { return m_bHasPath ? m_vDestination : transform.position; } set { SetDestination(value); } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            Rect? mesh = Engine.ms_kNavMesh;
            m_vDestination = mesh == null ? target
                : new Vector3(Mathf.Clamp(target.x, mesh.Value.xMin, mesh.Value.xMax), target.y, Mathf.Clamp(target.z, mesh.Value.yMin, mesh.Value.yMax));
            m_bHasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { m_bStopped = false; }
        public void Move(Vector3 offset) { transform.position += offset; }

        // One frame of walking: straight toward the destination, turning toward where it walks.
        internal void Step(float deltaTime)
        {
            if (!m_bHasPath || m_bStopped || !isActiveAndEnabled || deltaTime <= 0f) { m_vVelocity = Vector3.zero; return; }
            Vector3 pos = transform.position, to = m_vDestination - pos;
            float dist = to.magnitude, left = dist;
            if (left <= 1e-4f) { m_vVelocity = Vector3.zero; return; }
            Vector3 dir = to / dist;
            float step = MathF.Min(m_fSpeed * deltaTime, left);
            m_vVelocity = dir * m_fSpeed;
            if (m_bUpdatePosition) transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (m_bUpdateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), m_fAngularSpeed * deltaTime);
        }
    }
}
