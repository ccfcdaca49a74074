using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

namespace AreaSegmentationEditor
{
    /// <summary>
    /// 区域
    /// </summary>
    public class Area
    {
        /// <summary>
        /// 区域线数据
        /// </summary>
        public List<Line> Lines;

        /// <summary>
        /// 区域数据
        /// </summary>
        public SurfaceArea AreaData;

        /// <summary>
        /// 游戏物体父物体
        /// </summary>
        Transform parent;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="vertices"></param>
        public Area(Vector3[] vertices,Transform m_Parent)
        {
            parent = m_Parent;
            Lines = new List<Line>();
            // Joins consecutive vertices only. No line closes the last vertex back to the first,
            // and fewer than two vertices give no lines.
            for (int i = 1,c = vertices.Length; i < c; ++i)
            {
                var line = new Line(vertices[i - 1], vertices[i], m_Parent);
                Lines.Add(line);
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="lines"></param>
        public Area(List<Line> lines)
        {
            // Keeps the caller's list itself, not a copy, so changes through either reference are
            // shared. parent is left unset here.
            Lines = lines;
        }
    }
}
