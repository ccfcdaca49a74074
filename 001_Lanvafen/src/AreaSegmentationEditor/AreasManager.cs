/*
 * Keeps a list of areas, each an ordered chain of Line segments, and edits them by splitting one
 * area along a segment between two points on its boundary, or by merging two areas that share a
 * segment. Init stores the parent transform that is handed to every Line created during a split,
 * so it must run before SegmentationArea. GenerateFirstArea takes the material of a picked object
 * and collects outline points, either from a room's wall surfaces or from one wall's area data,
 * depending on how the object's name splits on underscores. A split rewrites the matched area's
 * lines in place and appends the cut-off part as a new Area. A merge rotates both chains so the
 * shared segment drops out, joins them into the first area and removes the second.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AreaSegmentationEditor
{
    /// <summary>
    /// 区域管理器
    /// </summary>
    public class AreasManager
    {
        /// <summary>
        /// 区域集合
        /// </summary>
        List<Area> Areas = new List<Area>();

        /// <summary>
        /// 区域材质
        /// </summary>
        Material mat;

        /// <summary>
        /// 游戏物体父物体
        /// </summary>
        Transform parent;

        /// <summary>
        /// Leaves parent unset. Call Init before any split, because every Line built by the private
        /// SegmentationArea receives parent.
        /// </summary>
        public AreasManager()
        {
            
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(Transform m_parent)
        {
            // 获取父物体
            parent = m_parent;           
        }

        /// <summary>
        /// 生成初始化区域
        /// </summary>
        /// <param name="obj"></param>
        public void GenerateFirstArea(GameObject obj)
        {
            // Requires a MeshRenderer on obj. Its material is kept in mat.
            mat = obj.GetComponent<MeshRenderer>().material;
            List<Vector3> aabb = new List<Vector3>();

            // 通过物体名字进行判断是编辑哪一种区域（目前使用地板）
            string[] names = obj.name.Split('_');

            // A name such as "A_7" splits into two parts and is read as room "7". A name with no
            // underscore is read as a wall surface whose id is its parent's name. Any other number
            // of parts collects no points.
            if(names.Length == 2)
            {
                Lanvafen.MelvoVio.Models.Room uiRoom = HousePlanHelper.Plan.Rooms.Find(r => r.Id == names[1]);
                if(uiRoom != null)
                {
                    foreach (var item in uiRoom.WallSurfaces)
                    {
                        // Takes vertex 1 of each wall surface of the room. The 2D result goes back
                        // into a Vector3 through Unity's implicit conversion, which sets z to
                        // zero.
                        Vector3 startPoint = Helper.Vec3ToVec2(Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.Id].wallVertArray[1]);
                        aabb.Add(startPoint);
                    }                   
                }
            }
            else if(names.Length == 1)
            {
                string wallId = obj.transform.parent.name;
                WallSurfacesController wallController = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wallId];
                // WallAreaData replaces the empty list. The reordering below reads indices 0 to 3,
                // so it needs at least four points.
                aabb = wallController.WallAreaData();

                // Orders the first pair. When both points share x, index 0 ends up with the
                // smaller z. Otherwise index 0 ends up with the larger x. Example: (1,0,0) and
                // (3,0,0) differ in x, 1 < 3, so they swap to (3,0,0), (1,0,0).
                if (aabb[0].x == aabb[1].x)
                {
                    if (aabb[0].z > aabb[1].z)
                    {
                        Vector3 tempV = aabb[0];
                        aabb[0] = aabb[1];
                        aabb[1] = tempV;
                    }
                }
                else
                {
                    if (aabb[0].x < aabb[1].x)
                    {
                        Vector3 tempV = aabb[0];
                        aabb[0] = aabb[1];
                        aabb[1] = tempV;
                    }
                }

                // Orders the second pair so that index 2 has the larger z when x is shared, or the
                // larger x when it is not.
                if (aabb[2].x == aabb[3].x)
                {
                    if (aabb[2].z < aabb[3].z)
                    {
                        Vector3 tempV = aabb[2];
                        aabb[2] = aabb[3];
                        aabb[3] = tempV;
                    }
                }
                else
                {
                    if(aabb[2].x < aabb[3].x)
                    {
                        Vector3 tempV = aabb[2];
                        aabb[2] = aabb[3];
                        aabb[3] = tempV;
                    }
                }
            }        
        }

        /// <summary>
        /// 分割区域
        /// </summary>
        /// <param name="APoint"></param>
        /// <param name="BPoint"></param>
        public void SegmentationArea(Vector3 APoint,Vector3 BPoint)
        {
            // count is read once, so areas appended during this loop are not scanned again in the
            // same call.
            for (int i = 0,count = Areas.Count; i < count; ++i)
            {
                // lineIndexB ends up holding the line that contains APoint, and lineIndexB2 the
                // line that contains BPoint. count2 + 1 lies past every valid index and means "not
                // found yet".
                int lineIndexA = 0; // 第一条交点线索引
                int count2 = Areas[i].Lines.Count;
                int lineIndexB = count2 + 1;    // 第二条交点线索引
                int lineIndexB2 = count2 + 1;    // 第二条交点线索引
                for (; lineIndexA < count2; ++lineIndexA)
                {
                    // A line that holds APoint is not also tested for BPoint. The split check runs
                    // after each line.
                    if (MyMathf.PointInLineSegment(Areas[i].Lines[lineIndexA].StartPoint, Areas[i].Lines[lineIndexA].EndPoint,APoint))
                    {
                        lineIndexB = lineIndexA;
                    }
                    else
                    {
                        if (MyMathf.PointInLineSegment(Areas[i].Lines[lineIndexA].StartPoint, Areas[i].Lines[lineIndexA].EndPoint, BPoint))
                        {
                            lineIndexB2 = lineIndexA;
                        }
                    }

                    if (lineIndexB != count2 + 1 && lineIndexB2 != count2 + 1)
                    {
                        string id1 = Areas[i].Lines[lineIndexB].ID;
                        string id2 = Areas[i].Lines[lineIndexB2].ID;
                        // Once both lines are known, the area is cut. The part returned is
                        // appended and the scan of this area stops. The outer loop goes on, so any
                        // other area whose boundary holds both points is split too.
                        Area area = this.SegmentationArea(Areas[i], id1, APoint, id2, BPoint);
                        Areas.Add(area);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 合并区域
        /// </summary>
        /// <param name="APoint"></param>
        /// <param name="BPoint"></param>
        public void CombineArea(Vector3 APoint, Vector3 BPoint)
        {
            int sameLineCount = 0;
            int firstArea = -1, secondArea = -1;
            int firstLine = -1, secondLine = -1;
            for (int i = 0, c = Areas.Count; i < c; ++i)
            {
                int lineCount = Areas[i].Lines.Count;
                for (int t = 0; t < lineCount; ++t)
                {
                    // Unity's Vector3 == compares within a small tolerance. The segment matches in
                    // either direction.
                    if ((Areas[i].Lines[t].StartPoint == APoint && Areas[i].Lines[t].EndPoint == BPoint) ||
                        Areas[i].Lines[t].StartPoint == BPoint && Areas[i].Lines[t].EndPoint == APoint)
                    {
                        ++sameLineCount;
                        if (firstArea == -1)
                        {
                            firstArea = i;
                            firstLine = t;
                        }
                        else
                        {
                            secondArea = i;
                            secondLine = t;
                        }
                        // At most one matching line counts per area, so the two matches always
                        // come from different areas.
                        break;
                    }
                }
                if (sameLineCount == 2)
                {
                    break;
                }
            }
            // Needs the segment to be shared by two areas; otherwise an index stays -1. The chain
            // is rotated to start just after the shared line and to leave it out. Example: [L0,
            // L1, L2, L3] with firstLine 1 gives the tail [L2, L3] plus the head [L0], which is
            // [L2, L3, L0].
            int bcount = Areas[firstArea].Lines.Count;
            List<Line> listPearA = Areas[firstArea].Lines.GetRange(firstLine + 1, bcount - (firstLine + 1));
            Areas[firstArea].Lines.RemoveRange(firstLine, bcount - firstLine);
            listPearA.AddRange(Areas[firstArea].Lines);
            Areas[firstArea].Lines = listPearA;

            bcount = Areas[secondArea].Lines.Count;
            List<Line> listPearB = Areas[secondArea].Lines.GetRange(secondLine + 1, bcount - (secondLine + 1));
            Areas[secondArea].Lines.RemoveRange(secondLine, bcount - secondLine);
            listPearB.AddRange(Areas[secondArea].Lines);
            Areas[secondArea].Lines = listPearB;

            // The second area's rotated chain is appended to the first area's chain, giving one
            // loop without the shared segment.
            Areas[firstArea].Lines.AddRange(Areas[secondArea].Lines);
            // secondArea is found after firstArea, so removing it does not shift firstArea.
            Areas.RemoveAt(secondArea);
        }

        /// <summary>
        /// 分割区域
        /// </summary>
        /// <param name="area"></param>
        /// <param name="AID"></param>
        /// <param name="APoint"></param>
        /// <param name="BID"></param>
        /// <param name="BPoint"></param>
        /// <returns></returns>
        private Area SegmentationArea(Area area,string AID,Vector3 APoint,string BID,Vector3 BPoint)
        {
            // The lines are looked up again by ID, and the first line with each ID is used.
            var lineA = area.Lines.Find(item => item.ID == AID);
            var lineB = area.Lines.Find(item => item.ID == BID);
            var indexA = area.Lines.IndexOf(lineA);
            var indexB = area.Lines.IndexOf(lineB);
            // The two lines must differ. With equal indices count is 0, and GetRange would get a
            // length of -1.
            var count = Math.Abs(indexA - indexB);
            // Example with indexA 4 and indexB 1: lines L2 and L3 form the new area, closed by
            // L4.start→A, A→B and B→L1.end. In the original chain, L1 to L4 are replaced by
            // L1.start→B, B→A and A→L4.end.
            if (indexA > indexB)
            {
                var list = area.Lines.GetRange(indexB + 1, count - 1);
                var line1 = new Line(lineA.StartPoint, APoint, parent);
                var line2 = new Line(APoint, BPoint, parent);
                var line3 = new Line(BPoint, lineB.EndPoint, parent);
                list.AddRange(new Line[] { line1, line2, line3 });
                // count + 1 removes both cut lines and every line between them.
                area.Lines.RemoveRange(indexB, count + 1);
                var line11 = new Line(lineB.StartPoint, BPoint, parent);
                var line22 = new Line(BPoint, APoint, parent);
                var line33 = new Line(APoint, lineA.EndPoint, parent);
                area.Lines.InsertRange(indexB, new Line[] { line11, line22, line33 });
                return new Area(list);
            }
            else
            {
                // Example with indexA 1 and indexB 4: the new area is L2, L3, then L4.start→B, B→A
                // and A→L1.end, which is L2's start. The original keeps L0 and L5, and L1 to L4
                // become L1.start→A, A→B and B→L4.end.
                var list = area.Lines.GetRange(indexA + 1, count - 1);
                var line1 = new Line(lineB.StartPoint, BPoint, parent);
                var line2 = new Line(BPoint, APoint, parent);
                var line3 = new Line(APoint, lineA.EndPoint, parent);
                list.AddRange(new Line[] { line1, line2, line3 });
                area.Lines.RemoveRange(indexA, count + 1);
                var line11 = new Line(lineA.StartPoint, APoint, parent);
                var line22 = new Line(APoint, BPoint, parent);
                var line33 = new Line(BPoint, lineB.EndPoint, parent);
                area.Lines.InsertRange(indexA, new Line[] { line11, line22, line33 });
                return new Area(list);
            }
        }
    }


}
