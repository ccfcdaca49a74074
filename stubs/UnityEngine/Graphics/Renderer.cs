// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer): materials and settings kept, world bounds computed; nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool[] m_Owned = new bool[0];
        // The instance id of the renderer whose copies m_Owned marks (a copied renderer owns none yet).
        private int m_OwnerId;
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public int realtimeLightmapIndex { get; set; } = -1;
        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public Transform probeAnchor { get; set; }

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                EnsureSlots(1);
                m_Materials[0] = value;
                SyncOwner();
                m_Owned[0] = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => ReplaceAll(value, false);
        }

        /// <summary>
        /// This renderer's own first material: on first access a copy of the shared one
        /// (named "... (Instance)") replaces it, so changes stay on this renderer.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                return OwnSlot(0);
            }
            set
            {
                EnsureSlots(1);
                m_Materials[0] = value;
                SyncOwner();
                m_Owned[0] = true;
            }
        }

        /// <summary>All materials, each made this renderer's own copy on first access.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) OwnSlot(i);
                return (Material[])m_Materials.Clone();
            }
            set => ReplaceAll(value, true);
        }

        private void ReplaceAll(Material[] value, bool owned)
        {
            m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            m_Owned = new bool[m_Materials.Length];
            if (owned) Array.Fill(m_Owned, true);
            m_OwnerId = GetInstanceID();
        }

        private void SyncOwner()
        {
            if (m_OwnerId == GetInstanceID() && m_Owned.Length == m_Materials.Length) return;
            if (m_OwnerId != GetInstanceID()) m_Owned = new bool[m_Materials.Length];
            else System.Array.Resize(ref m_Owned, m_Materials.Length);
            m_OwnerId = GetInstanceID();
        }

        private Material OwnSlot(int i)
        {
            SyncOwner();
            var m = m_Materials[i];
            if (m == null) return null;
            if (!m_Owned[i])
            {
                var copy = new Material(m);
                copy.name = m.name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }

        private void EnsureSlots(int n)
        {
            if (m_Materials.Length >= n) return;
            Array.Resize(ref m_Materials, n);
        }

        public void GetMaterials(System.Collections.Generic.List<Material> m)
        {
            m.Clear();
            m.AddRange(materials);
        }

        /// <summary>The world-space box around what this renderer draws.</summary>
        public Bounds bounds => ComputeWorldBounds();

        internal virtual Bounds ComputeLocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        internal virtual Bounds ComputeWorldBounds() => BoundsUtil.ToWorld(transform, ComputeLocalBounds());
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds ComputeLocalBounds()
        {
            var mf = GetComponent<MeshFilter>();
            var mesh = mf != null ? mf.sharedMesh : null;
            return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4,
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Bounds? m_LocalBounds;

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; } = SkinQuality.Auto;

        internal override Bounds ComputeLocalBounds()
        {
            if (m_LocalBounds.HasValue) return m_LocalBounds.Value;
            return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>Writes the current shape into the given mesh. Nothing animates the bones, so that is the rest pose: the shared mesh's data.</summary>
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);

        /// <summary>
        /// useScale is ignored and nothing skins the mesh, so either overload writes the shared
        /// mesh's data. In Unity the flag decides whether the renderer's Transform scale is applied
        /// to the baked vertices.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));
            if (sharedMesh == null) { mesh.Clear(); return; }
            mesh.CopyDataFrom(sharedMesh);
        }

    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2,
    }

    public class SpriteRenderer : Renderer
    {
        private Vector2? m_Size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public SpriteDrawMode drawMode { get; set; } = SpriteDrawMode.Simple;

        public Vector2 size
        {
            get
            {
                if (m_Size.HasValue) return m_Size.Value;
                if (sprite == null) return new Vector2(0f, 0f);
                var s = sprite.bounds.size;
                return new Vector2(s.x, s.y);
            }
            set => m_Size = value;
        }

        internal override Bounds ComputeLocalBounds()
        {
            if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            var b = sprite.bounds;
            if (drawMode != SpriteDrawMode.Simple && m_Size.HasValue)
                b = new Bounds(b.center, new Vector3(m_Size.Value.x, m_Size.Value.y, b.size.z));
            return b;
        }
    }

    /// <summary>World-space boxes from local ones: the box around the eight transformed corners.</summary>
    internal static class BoundsUtil
    {
        public static Bounds ToWorld(Transform t, Bounds local)
        {
            if (t == null) return local;
            Vector3 c = local.center, e = local.extents;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                var p = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                var w = t.TransformPoint(p);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        public static Bounds FromPoints(System.Collections.Generic.IList<Vector3> pts)
        {
            if (pts == null || pts.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 min = pts[0], max = pts[0];
            foreach (var p in pts)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
