// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider): collision shapes with world bounds and ray tests computed from the transform; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's PhysicMaterial, this stub keeps no friction or bounciness values, so nothing
    /// set on a collider's material changes how it behaves.
    /// </summary>
    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        private static readonly List<Collider> s_All = new List<Collider>();

        private bool m_Enabled = true;

        public Collider()
        {
            s_All.Add(this);
        }

        /// <summary>Colliders that take part in queries: alive, enabled, on an active object in the scene (not an asset).</summary>
        internal static List<Collider> Active()
        {
            s_All.RemoveAll(c => !IsAlive(c));
            var list = new List<Collider>(s_All.Count);
            var scene = new HashSet<Transform>(Transform.RootsSnapshot());
            foreach (var c in s_All)
                if (c.m_Enabled && c.gameObject != null && c.gameObject.activeInHierarchy && scene.Contains(c.transform.root)) list.Add(c);
            return list;
        }

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        /// <summary>
        /// In this stub, material is the same object as sharedMaterial, and setting it sets
        /// sharedMaterial. Unity's getter instead gives the collider its own copy of a shared
        /// material.
        /// </summary>
        public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The world-space axis-aligned box around the shape.</summary>
        public Bounds bounds => ComputeBounds();

        internal virtual Bounds ComputeBounds() => new Bounds(transform.position, Vector3.zero);

        /// <summary>The first point where the ray enters the shape within maxDistance (rays starting inside miss, as in PhysX).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (ray.direction == Vector3.zero) return false;
            if (!IntersectRay(ray, maxDistance, out float dist, out Vector3 normal, out int tri)) return false;
            if (dist < 0f || dist > maxDistance) return false;
            hitInfo = new RaycastHit(this, ray.origin + ray.direction * dist, normal, dist, tri);
            return true;
        }

        internal virtual bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            return IntersectWorldBounds(ray, out distance, out normal);
        }

        internal bool IntersectWorldBounds(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            return PhysicsMath.RayBox(ray.origin, ray.direction, b.min, b.max, out distance, out normal);
        }

        /// <summary>The point of the shape nearest to the given point (the point itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 position) => ClosestPointCore(position);

        /// <summary>
        /// MeshCollider does not override this, so here it gets the nearest point of its
        /// world-space box. For a convex mesh collider, Unity returns the nearest point on the
        /// mesh's hull.
        /// </summary>
        internal virtual Vector3 ClosestPointCore(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>Largest absolute scale axis of the object (sphere and capsule radii grow with it).</summary>
        internal float MaxAbsScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center;
        private Vector3 m_Size = Vector3.one;
        private bool m_Fitted;

        /// <summary>
        /// A box added to an object with a mesh fits that mesh's bounds (as the engine does on add).
        /// Here that happens at the first use; a query made before the object has a mesh doesn't fix
        /// the default size.
        /// </summary>
        private void Fit(bool final)
        {
            if (m_Fitted) return;
            var mf = GetComponent<MeshFilter>();
            Mesh mesh = mf != null ? mf.sharedMesh : null;
            if (mesh == null)
            {
                var smr = GetComponent<SkinnedMeshRenderer>();
                mesh = smr != null ? smr.sharedMesh : null;
            }
            if (mesh != null && mesh.vertexCount > 0)
            {
                m_Center = mesh.bounds.center;
                m_Size = mesh.bounds.size;
                m_Fitted = true;
            }
            else if (final) m_Fitted = true;
        }

        public Vector3 center
        {
            get { Fit(true); return m_Center; }
            set { Fit(true); m_Center = value; }
        }

        public Vector3 size
        {
            get { Fit(true); return m_Size; }
            set { Fit(true); m_Size = value; }
        }

        private Vector3 QCenter { get { Fit(false); return m_Center; } }
        private Vector3 QSize { get { Fit(false); return m_Size; } }

        internal override Bounds ComputeBounds() => BoundsUtil.ToWorld(transform, new Bounds(QCenter, QSize));

        /// <summary>Ray against the box in the object's own space (so rotation and scale count).</summary>
        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(ray.origin);
            Vector3 ld = t.InverseTransformVector(ray.direction);
            Vector3 sz = QSize, ctr = QCenter;
            Vector3 half = new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)) * 0.5f;
            if (!PhysicsMath.RayBox(lo, ld, ctr - half, ctr + half, out float tParam, out Vector3 localNormal))
            {
                distance = 0f;
                normal = Vector3.zero;
                return false;
            }
            // The local ray runs at the same parameter as the world one (direction is unit length in the world).
            distance = tParam;
            normal = PhysicsMath.NormalToWorld(t, localNormal);
            return true;
        }

        internal override Vector3 ClosestPointCore(Vector3 position)
        {
            Transform t = transform;
            Vector3 lp = t.InverseTransformPoint(position);
            Vector3 half = QSize * 0.5f;
            Vector3 min = QCenter - half, max = QCenter + half;
            Vector3 c = new Vector3(Mathf.Clamp(lp.x, Math.Min(min.x, max.x), Math.Max(min.x, max.x)),
                                    Mathf.Clamp(lp.y, Math.Min(min.y, max.y), Math.Max(min.y, max.y)),
                                    Mathf.Clamp(lp.z, Math.Min(min.z, max.z), Math.Max(min.z, max.z)));
            return t.TransformPoint(c);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        private Vector3 WorldCenter => transform.TransformPoint(center);
        private float WorldRadius => Math.Abs(radius) * MaxAbsScale();

        internal override Bounds ComputeBounds()
        {
            float r = WorldRadius;
            return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
        }

        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            Vector3 c = WorldCenter;
            if (!PhysicsMath.RaySphere(ray.origin, ray.direction, c, WorldRadius, out distance))
            {
                normal = Vector3.zero;
                return false;
            }
            normal = (ray.origin + ray.direction * distance - c).normalized;
            return true;
        }

        internal override Vector3 ClosestPointCore(Vector3 position)
        {
            Vector3 c = WorldCenter, d = position - c;
            float r = WorldRadius;
            return d.magnitude <= r ? position : c + d.normalized * r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis the capsule runs along: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds ComputeBounds() => PhysicsMath.CapsuleBounds(this, center, radius, height, direction);

        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            PhysicsMath.CapsuleWorld(this, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
            return PhysicsMath.RayCapsule(ray.origin, ray.direction, a, b, r, out distance, out normal);
        }

        internal override Vector3 ClosestPointCore(Vector3 position)
        {
            PhysicsMath.CapsuleWorld(this, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
            return PhysicsMath.ClosestOnCapsule(position, a, b, r);
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh m_Mesh;
        private bool m_MeshSet;

        /// <summary>The mesh collided with; until set, the object's MeshFilter mesh (as the engine picks on add).</summary>
        public Mesh sharedMesh
        {
            get
            {
                if (!m_MeshSet)
                {
                    var mf = GetComponent<MeshFilter>();
                    if (mf != null && mf.sharedMesh != null)
                    {
                        m_Mesh = mf.sharedMesh;
                        m_MeshSet = true;
                    }
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_MeshSet = true;
            }
        }

        public bool convex { get; set; }

        internal override Bounds ComputeBounds()
        {
            Mesh m = sharedMesh;
            if (m == null) return new Bounds(transform.position, Vector3.zero);
            return BoundsUtil.ToWorld(transform, m.bounds);
        }

        /// <summary>
        /// Ray against the mesh's triangles (front faces only, as PhysX does for mesh colliders);
        /// a convex collider is tested as the box around its mesh.
        /// </summary>
        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            distance = 0f;
            normal = Vector3.zero;
            Mesh m = sharedMesh;
            if (m == null) return false;
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(ray.origin);
            Vector3 ld = t.InverseTransformVector(ray.direction);
            Bounds lb = m.bounds;
            if (!PhysicsMath.RayBox(lo, ld, lb.min, lb.max, out float _, out Vector3 boxNormal, true)) return false;
            if (convex)
            {
                if (!PhysicsMath.RayBox(lo, ld, lb.min, lb.max, out distance, out boxNormal)) return false;
                normal = PhysicsMath.NormalToWorld(t, boxNormal);
                return true;
            }
            Vector3[] v = m.RawVertices;
            bool mirrored = PhysicsMath.IsMirrored(t);
            float best = float.PositiveInfinity;
            int triBase = 0;
            foreach (int[] tris in m.RawSubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
                    if (mirrored) { var tmp = b; b = c; c = tmp; }
                    if (PhysicsMath.RayTriangle(lo, ld, a, b, c, out float tt, out float u, out float w) && tt < best && tt <= maxDistance)
                    {
                        best = tt;
                        triangleIndex = triBase + i / 3;
                        normal = Vector3.Cross(b - a, c - a);
                    }
                }
                triBase += tris.Length / 3;
            }
            if (triangleIndex < 0) return false;
            distance = best;
            normal = PhysicsMath.NormalToWorld(t, normal.normalized);
            return true;
        }
    }
}
