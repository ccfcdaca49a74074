/*
 * Plain data: a wall segment from startPos to endPos with its width.
 */
using UnityEngine;

namespace CAD
{
    /// <summary>
    /// 单面墙：两条平行边界线的中线与墙宽
    /// </summary>
    public class SingleWall
    {
        public Vector2 startPos;
        public Vector2 endPos;
        public float width;
    }
}
