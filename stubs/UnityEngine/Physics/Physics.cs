// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, QueryTriggerInteraction): scene queries (raycasts, overlaps) computed against the colliders of active objects; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private int m_TriangleIndex;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance, int triangleIndex)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_TriangleIndex = triangleIndex;
        }

        public Collider collider => m_Collider;
        public Vector3 point { get => m_Point; set => m_Point = value; }
        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }

        /// <summary>The hit triangle of a mesh collider (index into triangles / 3); -1 for other shapes.</summary>
        public int triangleIndex => m_TriangleIndex;

        /// <summary>The rigidbody the collider belongs to, if any.</summary>
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        /// <summary>The rigidbody's transform when there is one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }


        // ------------------------------------------------------------ raycasts

        /// <summary>Every collider hit along the ray within maxDistance, nearest first.</summary>
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query, Collider exclude = null)
        {
            var hits = new List<RaycastHit>();
            if (float.IsNaN(maxDistance) || maxDistance < 0f) return hits;
            float len = direction.magnitude;
            if (len < 1e-12f || float.IsNaN(len)) return hits;
            Vector3 dir = direction / len;
            var ray = new Ray(origin, dir);
            foreach (Collider c in Candidates(layerMask, query))
            {
                if (exclude != null && ReferenceEquals(c, exclude)) continue;
                Bounds b = c.bounds;
                if (!PhysicsMath.RayBox(origin, dir, b.min, b.max, out float tb, out _, true) || tb > maxDistance) continue;
                if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray) => Raycast(ray.origin, ray.direction);
        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, maxDistance);
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) => Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Unity returns RaycastAll hits in no set order, but this stub sorts them nearest first.
        /// Code that treats element 0 as the nearest hit works here and can fail in Unity.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => RaycastAll(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        /// <summary>All hits along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results) => RaycastNonAlloc(ray, results, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance) => RaycastNonAlloc(ray, results, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask) => RaycastNonAlloc(ray, results, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        /// <summary>
        /// As with RaycastAll, the hits here come nearest first, and a results array that is too
        /// short keeps the nearest ones; Unity sets neither the order nor which hits are kept.
        /// Unlike Unity, this call still builds a full list of hits before copying them.
        /// </summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Linecast(start, end, out hitInfo, DefaultRaycastLayers);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }

        // ------------------------------------------------------------ overlaps

        /// <summary>Colliders whose shape comes within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask, QueryTriggerInteraction.UseGlobal);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var result = new List<Collider>();
            float r2 = radius * radius;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (c.bounds.SqrDistance(position) > r2) continue;
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= r2) result.Add(c);
            }
            return result.ToArray();
        }

        /// <summary>Colliders whose world bounds meet the (rotated) box.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity, AllLayers, QueryTriggerInteraction.UseGlobal);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation) => OverlapBox(center, halfExtents, orientation, AllLayers, QueryTriggerInteraction.UseGlobal);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) => OverlapBox(center, halfExtents, orientation, layerMask, QueryTriggerInteraction.UseGlobal);

        /// <summary>
        /// Unity tests each collider's actual shape against the oriented box. This stub compares
        /// each collider's axis-aligned world bounds with the axis-aligned box around the rotated
        /// one, so it can return colliders Unity would not. For example, with halfExtents (1,1,1)
        /// turned 45° about y, the enclosing box spans about ±1.41 on x and z, so a collider at
        /// (1.3, 0, 1.3) counts even though that point lies outside the turned box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            // The box around the rotated box, tested against each collider's world bounds.
            Matrix4x4 m = Matrix4x4.TRS(center, orientation, Vector3.one);
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), max = -min;
            for (int i = 0; i < 8; i++)
            {
                var p = m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            var box = new Bounds((min + max) * 0.5f, max - min);
            var result = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
                if (c.bounds.Intersects(box)) result.Add(c);
            return result.ToArray();
        }

        /// <summary>The active colliders a query looks at: on a layer in layerMask, and triggers only when the query takes them.</summary>
        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Collider.Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !triggers) continue;
                yield return c;
            }
        }
    }

    /// <summary>Ray and shape intersection helpers.</summary>
    internal static class PhysicsMath
    {
        /// <summary>
        /// Slab test of a ray against an axis-aligned box. The entry parameter and the face normal
        /// there; a ray starting inside misses unless allowInside (then the parameter is 0).
        /// </summary>
        public static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal, bool allowInside = false)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axisIn = -1;
            float signIn = 0f;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z;
                float da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = a == 0 ? Math.Min(min.x, max.x) : a == 1 ? Math.Min(min.y, max.y) : Math.Min(min.z, max.z);
                float hi = a == 0 ? Math.Max(min.x, max.x) : a == 1 ? Math.Max(min.y, max.y) : Math.Max(min.z, max.z);
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < lo || oa > hi) { t = 0f; normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tmin) { tmin = t1; axisIn = a; signIn = sign; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) { t = 0f; normal = Vector3.zero; return false; }
            }
            if (tmax < 0f) { t = 0f; normal = Vector3.zero; return false; }
            if (tmin < 0f)
            {
                normal = Vector3.zero;
                t = 0f;
                return allowInside;
            }
            t = tmin;
            normal = axisIn == 0 ? new Vector3(signIn, 0f, 0f) : axisIn == 1 ? new Vector3(0f, signIn, 0f) : new Vector3(0f, 0f, signIn);
            return true;
        }

        /// <summary>Ray (unit direction) against a sphere from outside; distance to the entry point.</summary>
        public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d);
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f) return false; // starts inside
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }

        /// <summary>Ray (unit direction) against a capsule (segment a-b, radius r) from outside.</summary>
        public static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if ((ClosestOnSegment(o, a, b) - o).sqrMagnitude <= r * r) return false; // starts inside
            float best = float.PositiveInfinity;
            Vector3 ab = b - a;
            float abLen2 = Vector3.Dot(ab, ab);
            if (abLen2 > 1e-12f)
            {
                // Side of the cylinder.
                Vector3 ao = o - a;
                float abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
                float qa = abLen2 - abd * abd;
                float qb = abLen2 * Vector3.Dot(ao, d) - abao * abd;
                float qc = abLen2 * Vector3.Dot(ao, ao) - abao * abao - r * r * abLen2;
                if (Math.Abs(qa) > 1e-12f)
                {
                    float disc = qb * qb - qa * qc;
                    if (disc >= 0f)
                    {
                        float tc = (-qb - (float)Math.Sqrt(disc)) / qa;
                        float s = abao + tc * abd;
                        if (tc >= 0f && s >= 0f && s <= abLen2) best = tc;
                    }
                }
            }
            if (RaySphere(o, d, a, r, out float ta) && ta < best) best = ta;
            if (RaySphere(o, d, b, r, out float tb) && tb < best) best = tb;
            if (float.IsPositiveInfinity(best)) return false;
            t = best;
            Vector3 p = o + d * t;
            normal = (p - ClosestOnSegment(p, a, b)).normalized;
            return true;
        }

        public static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l2 = Vector3.Dot(ab, ab);
            if (l2 < 1e-12f) return a;
            float s = Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
            return a + ab * s;
        }

        public static Vector3 ClosestOnCapsule(Vector3 p, Vector3 a, Vector3 b, float r)
        {
            Vector3 c = ClosestOnSegment(p, a, b), d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }

        private const float EdgeMargin = 1e-5f;

        /// <summary>
        /// Möller–Trumbore; front faces only (clockwise seen from the ray, Unity's winding) unless backfaces are queried.
        /// A ray through the edge two triangles share hits (a small margin, as the physics engine keeps), so
        /// the exact middle of a quad, on its diagonal, is not missed.
        /// </summary>
        public static bool RayTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float t, out float u, out float v)
        {
            t = u = v = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Physics.queriesHitBackfaces ? Math.Abs(det) < 1e-12f : det < 1e-12f) return false;
            float inv = 1f / det;
            Vector3 s = o - a;
            u = Vector3.Dot(s, p) * inv;
            if (u < -EdgeMargin || u > 1f + EdgeMargin) return false;
            Vector3 q = Vector3.Cross(s, e1);
            v = Vector3.Dot(d, q) * inv;
            if (v < -EdgeMargin || u + v > 1f + EdgeMargin) return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f;
        }

        /// <summary>A local-space normal carried to the world (inverse transpose, so non-uniform scale is right).</summary>
        public static Vector3 NormalToWorld(Transform t, Vector3 n)
        {
            Matrix4x4 m = t.worldToLocalMatrix;
            var w = new Vector3(m.m00 * n.x + m.m10 * n.y + m.m20 * n.z,
                                m.m01 * n.x + m.m11 * n.y + m.m21 * n.z,
                                m.m02 * n.x + m.m12 * n.y + m.m22 * n.z);
            return w.normalized;
        }

        public static bool IsMirrored(Transform t) => t.localToWorldMatrix.determinant < 0f;

        /// <summary>The capsule's segment ends and radius in the world (radius scaled by the larger cross axis).</summary>
        public static void CapsuleWorld(Collider col, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
        {
            Transform t = col.transform;
            Vector3 s = t.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
            float axisScale = direction == 0 ? sx : direction == 2 ? sz : sy;
            float crossScale = direction == 0 ? Math.Max(sy, sz) : direction == 2 ? Math.Max(sx, sy) : Math.Max(sx, sz);
            r = Math.Abs(radius) * crossScale;
            float halfSeg = Math.Max(0f, Math.Abs(height) * axisScale * 0.5f - r);
            Vector3 axisLocal = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 axis = t.TransformDirection(axisLocal);
            Vector3 c = t.TransformPoint(center);
            a = c - axis * halfSeg;
            b = c + axis * halfSeg;
        }

        public static Bounds CapsuleBounds(Collider col, Vector3 center, float radius, float height, int direction)
        {
            CapsuleWorld(col, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
            Vector3 min = Vector3.Min(a, b) - new Vector3(r, r, r), max = Vector3.Max(a, b) + new Vector3(r, r, r);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
