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

        /// <summary>Stand-in only: the vertices and triangle indices collected so far.</summary>
        public IReadOnlyList<UIVertex> vertices => m_Verts;
        public IReadOnlyList<int> indices => m_Indices;

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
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

        public void Dispose()
        {
            Clear();
        }
    }
}
