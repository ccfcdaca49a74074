// Stand-in for the Unity engine (UnityEngine.UI.VertexHelper): collects the vertices and triangles a Graphic builds in OnPopulateMesh.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;

        /// <summary>Stand-in only: the vertices and triangle indices collected so far.</summary>
        public IReadOnlyList<UIVertex> vertices => m_Verts;
        public IReadOnlyList<int> indices => m_Indices;

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Verts[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Verts[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Verts.Add(v);
        }

        public void AddVert(UIVertex v)
        {
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        /// <summary>Adds four vertices and the two triangles (0,1,2) and (2,3,0) of the quad.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++)
                AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        /// <summary>Adds a triangle list: every three vertices form one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            m_Verts.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3)
                AddTriangle(start + i, start + i + 1, start + i + 2);
        }

        /// <summary>Expands the indexed triangles into a flat triangle list.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null) return;
            stream.Clear();
            foreach (int i in m_Indices)
                stream.Add(m_Verts[i]);
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
