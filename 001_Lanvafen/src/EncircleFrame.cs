/*
 * Finds an axis-aligned box around an object by scanning out from each of its sides to the nearest
 * map side that overlaps it. Init stores the map sides and splits them by angle. BoundBoxInit
 * builds the object's own sides from its collider bounds into boxsides. GetBound scans from those
 * sides both ways and turns the found edges into a Bound. Both must run before GetBound, otherwise
 * the scans return 0 and the box collapses to the origin.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 物流框：以最外围的边能组成的矩形边界
///         基于当前房间，向当前房间内部扫描
/// </summary>
public class EncircleFrame
{
    /// <summary>
    /// 箱子边框
    /// </summary>
    public List<Map_Side> boxsides = new List<Map_Side>();

    /// <summary>
    /// Map sides with any sideangle but 0; each scan sorts this list in place, so its order changes
    /// between calls.
    /// </summary>
    private List<Map_Side> vsides = new List<Map_Side>();
    private List<Map_Side> hsides = new List<Map_Side>();
    private List<Map_Side> Sides = new List<Map_Side>();

    public EncircleFrame()
    {
    }
    
    public void Init()
    {
        SidesClasssify();
    }

    public void Init(List<Map_Side> _sides)
    {
        Sides = _sides;
        SidesClasssify();
    }

    /// <summary>
    /// 指定需要计算的边
    /// </summary>
    /// <param name="target"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    public List<Map_Side> BoundBoxInit(GameObject target,int p)
    {
        List<Map_Side> boxsides1 = new List<Map_Side>();
        // World bounds of the collider, with the centre then lowered by half the height to the
        // base.
        Vector3 size = target.GetComponent<Collider>().bounds.size;
        Vector3 halfsize = size * 0.5f;
        Vector3 centerv3 = target.GetComponent<Collider>().bounds.center;
        centerv3.y -= size.y * 0.5f;
        Vector3 rotatedir = new Vector3(1,1,1);
        if (p == 0)//长方体切面
        {
            halfsize.y = 0;
            // Each pass scales halfsize by rotatedir put through ExMath.VectorRotate at i·90° and
            // at i·90° − 90°, giving the two ends of one side; sideangle runs 90, 0, 90, 0 and
            // sideid runs 1 to 4.
            for (int i = 0; i < 4; i++)
            {
                float randian = i * 90 * Mathf.Deg2Rad;
                Vector3 sideu = ExVector.Mul(halfsize, ExMath.VectorRotate(rotatedir, randian));
                Vector3 sided = ExVector.Mul(halfsize, ExMath.VectorRotate(rotatedir, randian-90*Mathf.Deg2Rad));

                Map_Side ms = new Map_Side(ExVector.V3TV2(sideu + centerv3), ExVector.V3TV2(sided + centerv3), (i + 1) % 2 * 90, 1);
                ms.sideid = i + 1;
                boxsides1.Add(ms);
            }
        }else if(p == 1)//tiles
        {
            // Two lines crossing at the centre, one along x (angle 0) and one along z (angle 90),
            // with no sideid set.
            halfsize.y = 0;
            Vector3 startleft = new Vector3(-halfsize.x,0,0);
            Vector3 endleft = new Vector3(halfsize.x,0,0);
            Map_Side ms = new Map_Side(ExVector.V3TV2(startleft+centerv3), ExVector.V3TV2(endleft + centerv3), 0, 1);
            boxsides1.Add(ms);

            startleft = new Vector3(0,0,-halfsize.z);
            endleft = new Vector3(0,0,halfsize.z);
            ms = new Map_Side(ExVector.V3TV2(startleft + centerv3), ExVector.V3TV2(endleft + centerv3), 90, 1);
            boxsides1.Add(ms);
        }else if(p == 2)//方桌
        {
            // At most one axis collapses: x if the object is at most 0.5 wide in x, otherwise z if
            // it is that thin in z; unlike p 0, halfsize.y is kept.
            if(size.x <= 0.5f)
            {
                halfsize.x = 0;
            }
            else if(size.z <= 0.5f)
            {
                halfsize.z = 0;
            }
            for (int i = 0; i < 4; i++)
            {
                float randian = i * 90 * Mathf.Deg2Rad;
                Vector3 sideu = ExVector.Mul(halfsize, ExMath.VectorRotate(rotatedir, randian));
                Vector3 sided = ExVector.Mul(halfsize, ExMath.VectorRotate(rotatedir, randian - 90 * Mathf.Deg2Rad));

                Map_Side ms = new Map_Side(ExVector.V3TV2(sideu + centerv3), ExVector.V3TV2(sided + centerv3), (i + 1) % 2 * 90, 1);
                ms.sideid = i + 1;
                boxsides1.Add(ms);
            }
        }
        // Any other p leaves the list empty.
        boxsides = boxsides1;
        return boxsides1;
    }

    /// <summary>
    /// 得到实际的物流框
    /// </summary>
    /// <returns></returns>
    public Bound GetBound()
    {

        Vector3 leftup = new Vector3();
        Vector3 rightdown = new Vector3();
        // Later box sides overwrite earlier results; sides other than 90 set the z edges from
        // horizontal map sides and 90 sides set the x edges, with a map side's vertex1.y written
        // as z.
        foreach (Map_Side det in boxsides)
        {
            //是否是包含在墙体的面，如果是墙体的面也需要计算
            //包含水平边，分垂直与水平扫描，
            if (det.sideangle != 90)
            {
                leftup.z = SidesScan(hsides,det, scandir.d2u);//上
                rightdown.z = SidesScan(hsides, det, scandir.u2d);//下
            }
            else
            {
                leftup.x = SidesScan(vsides,det, scandir.r2l);//左
                rightdown.x = SidesScan(vsides, det, scandir.l2r);//右
            }
        }
        // Example: leftup (−2, 0, 4) and rightdown (3, 0, 1) give pos (0.5, 0, 2.5) and size (5,
        // 0, 3); y stays 0.
        Bound bound = new Bound
        {
            boundpos = (leftup + rightdown) * 0.5f,
            boundsize = ExtVector3.Abs( leftup - rightdown)
        };
        return bound;


    }

    /// <summary>
    /// 扫描到最外边的的坐标
    /// </summary>
    /// <returns></returns>
    private float SidesScan(List<Map_Side> ends,Map_Side scanside, scandir dir)
    {
        // Sorting puts the list in scan order, so the first side that is ahead and overlaps is the
        // nearest one: d2u from y 2 over sides at 1, 3 and 5 skips 1 and returns 3.
        SidesSort(ends,dir);
        for (int i = 0; i < ends.Count; i++)
        {
            //忽略的边
            if(Sideignoreed(scanside, ends[i], dir))
            {
                continue;
            }
            //是切面重叠的边
            if (SidesIsOver(scanside, ends[i], dir))
            {
                if (dir == scandir.d2u || dir == scandir.u2d)
                {
                    return ends[i].vertex1.y;
                }
                else if (dir == scandir.l2r || dir == scandir.r2l)
                {
                    return ends[i].vertex1.x;
                }                    
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// 进行排序
    /// </summary>
    /// <param name="sd"></param>
    private void SidesSort(List<Map_Side> ends,scandir sd)
    {
        //冒泡排序
        for (int i = 0; i < ends.Count - 1; i++)
        {
            // Bubble sort by vertex1 only: u2d and r2l end descending, d2u and l2r ascending.
            for (int j = 0; j < ends.Count - 1-i; j++)
            {
                bool sortflag = false;
                if (sd == scandir.u2d)
                {
                    sortflag = ends[j].vertex1.y < ends[j + 1].vertex1.y;
                }else if (sd == scandir.d2u)
                {
                    sortflag = ends[j].vertex1.y > ends[j + 1].vertex1.y;
                }else if (sd == scandir.r2l)
                {
                    sortflag = ends[j].vertex1.x < ends[j + 1].vertex1.x;
                }else if (sd == scandir.l2r)
                {
                    sortflag = ends[j].vertex1.x > ends[j + 1].vertex1.x;
                }
                if (sortflag)
                {
                    Map_Side tep = ends[j + 1];
                    ends[j + 1] = ends[j];
                    ends[j] = tep;
                }
            }
        }
    }

    /// <summary>
    /// 忽视的边
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    private bool Sideignoreed(Map_Side scanside,Map_Side endside,scandir sd)
    {
        // An equal coordinate counts as behind, so a map side lying on the scan side itself is
        // never returned.
        if (sd == scandir.d2u)
        {
            if (endside.vertex1.y <= scanside.vertex1.y)
            {
                return true;
            }
        }else if (sd == scandir.u2d)
        {
            if (endside.vertex1.y >= scanside.vertex1.y)
            {
                return true;
            }

        }else if (sd == scandir.l2r)
        {
            if (endside.vertex1.x <= scanside.vertex1.x)
            {
                return true;
            }
        }else if (sd == scandir.r2l)
        {
            if (endside.vertex1.x >= scanside.vertex1.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 边是否重叠
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    private bool SidesIsOver(Map_Side side1,Map_Side side2,scandir sd)
    {
        Vector3 side1end1 = side1.vertex1;
        Vector3 side1end2 = side1.vertex2;
        float distance1;
        float distance2;

        // Moves side1's ends onto side2's line so the distances below compare runs along that line
        // only.
        if (sd == scandir.u2d || sd == scandir.d2u)
        {
            side1end1.y = side2.vertex1.y;
            side1end2.y = side2.vertex1.y;
            distance1 = Mathf.Abs(side1end1.x - side1end2.x);
            distance2 = Mathf.Abs(side2.vertex1.x - side2.vertex2.x);
        }
        else
        {
            side1end1.x = side2.vertex1.x;
            side1end2.x = side2.vertex1.x;
            distance1 = Mathf.Abs(side1end1.y - side1end2.y);
            distance2 = Mathf.Abs(side2.vertex1.y - side2.vertex2.y);
        }
        float wholelength;
        // The larger cross distance is the span of both sides together, and they overlap when
        // their lengths sum past it: 0..4 with 3..6 gives 7 > 6, true; 0..4 with 5..6 gives 5 > 6,
        // false; touching 0..4 and 4..6 gives 6 > 6.0001, false.
        if (Vector3.Distance(side1end1,side2.vertex2) < Vector3.Distance(side2.vertex1,side1end2))
        {
            wholelength = Vector3.Distance(side2.vertex1, side1end2);
        }
        else
        {
            wholelength = Vector3.Distance(side1end1, side2.vertex2);
        }
        if((distance2 + distance1) > wholelength + 0.0001f)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 边的分类
    /// </summary>
    private void SidesClasssify()
    {
        hsides.Clear();
        vsides.Clear();
        for (int i = 0; i < Sides.Count; i++)
        {
            // Only exactly 0 counts as horizontal; every other angle goes to vsides.
            if (Sides[i].sideangle == 0)
            {
                hsides.Add(Sides[i]);
            }
            else
            {
                vsides.Add(Sides[i]);
            }
        }
    }

    //左上向下，右下向上
    private enum scandir:int
    {
       u2d = 0,d2u,r2l,l2r
    }
}
