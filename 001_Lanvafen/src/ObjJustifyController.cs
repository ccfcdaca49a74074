/*
 * Snaps a mesh object to the nearest of a set of other mesh objects and reports the correction as
 * an offset. It does this by comparing the corner and face-centre points of their mesh bounds.
 * Callers assign the object, the candidates and an axis through the write-only setters, then call
 * UpdateInfo. UpdateInfo picks the candidate nearest to the object's position plus the current
 * offset and hands that candidate to AdsorbObj. AdsorbObj writes the result into ObjOffsetPos,
 * which UpdateInfo returns and also adds to the position on its next call, so the offset carries
 * over between calls. DrawLine builds a three-point guide line on the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjJustifyController
{
    /// <summary>
    /// The object being moved; it needs a MeshFilter, because AdsorbObj reads its mesh bounds.
    /// </summary>
    private GameObject obj;
    /// <summary>
    /// Candidates to snap to; each one needs a MeshFilter too. An empty list makes UpdateInfo
    /// return zero without searching.
    /// </summary>
    private List<GameObject> otherObjs;
    /// <summary>
    /// Chooses the measure in both passes: full 3D distance for Any, or the gap along one axis for
    /// X, Y and Z. None skips the search.
    /// </summary>
    private Axis type;
    /// <summary>
    /// Written by the search in UpdateInfo and read by the range test in AdsorbObj, so within one
    /// call the search must run first.
    /// </summary>
    private float distance;
    /// <summary>
    /// Position the object would have with the current offset; UpdateInfo sets it and AdsorbObj
    /// uses it as the origin of the object's points.
    /// </summary>
    private Vector3 newObjPos;
    /// <summary>
    /// Snap tolerance in world units. The closest point pair must be within 0.05, and the full-snap
    /// test on a locked axis uses 0.05·√3 ≈ 0.0866.
    /// </summary>
    private float AdsorbDistance = 0.05f;
    /// <summary>
    /// Both input and output: UpdateInfo adds it to the position before searching, and AdsorbObj
    /// overwrites it with the new correction or with zero.
    /// </summary>
    private Vector3 ObjOffsetPos;

    public ObjJustifyController()
    {

    }

    /// <summary>
    /// UpdateInfo reads obj and otherObjs directly, so both setters must be called before it.
    /// </summary>
    public GameObject SetObj
    {
        set
        {
            obj = value;
        }
    }

    public List<GameObject> SetOtherObjs
    {
        set
        {
            otherObjs = value;
        }
    }

    public Vector3 SetObjOffsetPos
    {
        set
        {
            ObjOffsetPos = value;
        }
    }

    public Axis SetTranslateType
    {
        set
        {
            type = value;
        }
    }

    /// <summary>
    /// 计算位置
    /// </summary>
    /// <returns>返回偏移值</returns>
    public Vector3 UpdateInfo()
    {
        // With no candidates the stored offset is cleared as well as the returned one, so the next
        // call starts from the bare position.
        if (otherObjs.Count < 1)
        {
            ObjOffsetPos = Vector3.zero;
            return Vector3.zero;
        }
        // Stays 0 when type is None, so AdsorbObj then runs against the first candidate.
        int index = 0;
        newObjPos = obj.transform.position + ObjOffsetPos;
        switch (type)
        {
            // Linear minimum search: the first candidate seeds distance and index, and a later one
            // replaces them only when strictly closer, so on a tie the earlier candidate wins.
            case Axis.Any:
                for (int i = 0; i < otherObjs.Count; i++)
                {
                    if (i == 0)
                    {
                        distance = Vector3.Distance(newObjPos, otherObjs[i].transform.position);
                        index = i;
                    }
                    else
                    {
                        float d = Vector3.Distance(newObjPos, otherObjs[i].transform.position);
                        if (d < distance)
                        {
                            distance = d;
                            index = i;
                        }
                    }
                }
                break;
            // Same search measuring only the x gap, so a candidate far away in y or z but level in
            // x counts as nearest.
            case Axis.X:
                for (int i = 0; i < otherObjs.Count; i++)
                {
                    if (i == 0)
                    {
                        distance = Mathf.Abs(newObjPos.x - otherObjs[i].transform.position.x);
                        index = i;
                    }
                    else
                    {
                        float d = Mathf.Abs(newObjPos.x - otherObjs[i].transform.position.x);
                        if (d < distance)
                        {
                            distance = d;
                            index = i;
                        }
                    }
                }
                break;
            case Axis.Y:
                for (int i = 0; i < otherObjs.Count; i++)
                {
                    if (i == 0)
                    {
                        distance = Mathf.Abs(newObjPos.y - otherObjs[i].transform.position.y);
                        index = i;
                    }
                    else
                    {
                        float d = Mathf.Abs(newObjPos.y - otherObjs[i].transform.position.y);
                        if (d < distance)
                        {
                            distance = d;
                            index = i;
                        }
                    }
                }
                break;
            case Axis.Z:
                for (int i = 0; i < otherObjs.Count; i++)
                {
                    if (i == 0)
                    {
                        distance = Mathf.Abs(newObjPos.z - otherObjs[i].transform.position.z);
                        index = i;
                    }
                    else
                    {
                        float d = Mathf.Abs(newObjPos.z - otherObjs[i].transform.position.z);
                        if (d < distance)
                        {
                            distance = d;
                            index = i;
                        }
                    }
                }
                break;
            // None removes any guide line from the object and leaves distance as the previous call
            // set it. Because subDistance then stays 0 for every pair, AdsorbObj clears the offset
            // whichever way its range test goes.
            case Axis.None:
                if (obj != null)
                {
                    LineRenderer line = obj.GetComponent<LineRenderer>();
                    if (line != null)
                        Object.Destroy(line);
                }
                break;
            default:
                break;
        }

        // Runs for every type, None included; the chosen candidate's transform supplies the points
        // to snap to.
        AdsorbObj(otherObjs[index].transform);

        return ObjOffsetPos;
    }

    /// <summary>
    /// 计算吸附信息
    /// </summary>
    /// <param name="targetTransform"></param>
    private void AdsorbObj(Transform targetTransform)
    {
        // Added to each target point below, because the matrix products carry no translation.
        Vector3 targetPointPos = targetTransform.position;
        Mesh targetMesh = targetTransform.GetComponent<MeshFilter>().mesh;
        Vector3 targetMeshCenter = targetMesh.bounds.center;
        Vector3 targetMeshSize = targetMesh.bounds.size;
        Matrix4x4 targetMatrix = targetTransform.localToWorldMatrix;
        Mesh objMesh = obj.GetComponent<MeshFilter>().mesh;
        Vector3 objMeshCenter = objMesh.bounds.center;
        Vector3 objMeshSize = objMesh.bounds.size;
        Matrix4x4 objMatrix = obj.transform.localToWorldMatrix;

        // Rough radius of each mesh: half the distance between two opposite corners of a cube with
        // edge size.x, after rotation and scale. Example: a unit cube at scale 1 gives √3/2 ≈
        // 0.866. Only the x size is used for all three components.
        float targetDistance = (Vector3.Distance(targetMatrix * (new Vector3(targetMeshSize.x / 2, targetMeshSize.x / 2, targetMeshSize.x / 2) + targetMeshCenter), targetMatrix * (new Vector3(-targetMeshSize.x / 2, -targetMeshSize.x / 2, -targetMeshSize.x / 2) + targetMeshCenter))) / 2;
        float objDistance = (Vector3.Distance(objMatrix * (new Vector3(objMeshSize.x / 2, objMeshSize.x / 2, objMeshSize.x / 2) + objMeshCenter), objMatrix * (new Vector3(-objMeshSize.x / 2, -objMeshSize.x / 2, -objMeshSize.x / 2) + objMeshCenter))) / 2;

        // Coarse range test: points are compared only if the search distance is below the two
        // radii plus the tolerance, for example 0.866 + 0.866 + 0.05 = 1.782 for two unit cubes.
        if (distance < targetDistance + objDistance + AdsorbDistance)
        {

            // Eight corners of the object's bounds. A Vector3 widens to a Vector4 with w = 0, so
            // the matrix applies rotation and scale but not the transform's position; the position
            // comes from adding newObjPos below.
            Vector3 lbT = objMatrix * (new Vector3(-objMeshSize.x / 2, objMeshSize.y / 2, objMeshSize.z / 2) + objMeshCenter);
            Vector3 ltT = objMatrix * (new Vector3(-objMeshSize.x / 2, -objMeshSize.y / 2, objMeshSize.z / 2) + objMeshCenter);
            Vector3 rbB = objMatrix * (new Vector3(objMeshSize.x / 2, objMeshSize.y / 2, -objMeshSize.z / 2) + objMeshCenter);
            Vector3 ltB = objMatrix * (new Vector3(objMeshSize.x / 2, objMeshSize.y / 2, objMeshSize.z / 2) + objMeshCenter);
            Vector3 rtF = objMatrix * (new Vector3(-objMeshSize.x / 2, -objMeshSize.y / 2, -objMeshSize.z / 2) + objMeshCenter);
            Vector3 rtB = objMatrix * (new Vector3(objMeshSize.x / 2, -objMeshSize.y / 2, -objMeshSize.z / 2) + objMeshCenter);
            Vector3 lbB = objMatrix * (new Vector3(-objMeshSize.x / 2, objMeshSize.y / 2, -objMeshSize.z / 2) + objMeshCenter);
            Vector3 lbB2 = objMatrix * (new Vector3(objMeshSize.x / 2, -objMeshSize.y / 2, objMeshSize.z / 2) + objMeshCenter);
            //六个面的中心点坐标
            Vector3 lCenter = objMatrix * (new Vector3(objMeshSize.x / 2, 0, 0) + objMeshCenter);
            Vector3 rCenter = objMatrix * (new Vector3(-objMeshSize.x / 2, 0, 0) + objMeshCenter);
            Vector3 tCenter = objMatrix * (new Vector3(0, objMeshSize.y / 2, 0) + objMeshCenter);
            Vector3 bCenter = objMatrix * (new Vector3(0, -objMeshSize.y / 2, 0) + objMeshCenter);
            Vector3 fCenter = objMatrix * (new Vector3(0, 0, -objMeshSize.z / 2) + objMeshCenter);
            Vector3 bcCenter = objMatrix * (new Vector3(0, 0, objMeshSize.z / 2) + objMeshCenter);

            // Placing the points at newObjPos rather than the current position lets the stored
            // offset shift the test points.
            lbT += newObjPos;
            ltT += newObjPos;
            rbB += newObjPos;
            ltB += newObjPos;
            rtF += newObjPos;
            rtB += newObjPos;
            lbB += newObjPos;
            lbB2 += newObjPos;
            lCenter += newObjPos;
            rCenter += newObjPos;
            tCenter += newObjPos;
            bCenter += newObjPos;
            fCenter += newObjPos;
            bcCenter += newObjPos;
            // An index into this array is stored in pointDistance and later used to fetch the
            // point back, so the order must stay fixed.
            Vector3[] objPoints = { lbT, ltT, rbB, ltB, rtF, rtB, lbB, lbB2, lCenter, rCenter, tCenter, bCenter, fCenter, bcCenter };

            // The same eight corners and six face centres for the target, placed at its current
            // position. The corner order differs from objPoints, but points are only paired by
            // index.
            Vector3 ltT2 = (Vector3)(targetMatrix * (new Vector3(-targetMeshSize.x / 2, targetMeshSize.y / 2, targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 lbT2 = (Vector3)(targetMatrix * (new Vector3(-targetMeshSize.x / 2, -targetMeshSize.y / 2, targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rtB2 = (Vector3)(targetMatrix * (new Vector3(targetMeshSize.x / 2, targetMeshSize.y / 2, -targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rbT2 = (Vector3)(targetMatrix * (new Vector3(targetMeshSize.x / 2, targetMeshSize.y / 2, targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rbB2 = (Vector3)(targetMatrix * (new Vector3(-targetMeshSize.x / 2, -targetMeshSize.y / 2, -targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rtB3 = (Vector3)(targetMatrix * (new Vector3(targetMeshSize.x / 2, -targetMeshSize.y / 2, -targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rtB4 = (Vector3)(targetMatrix * (new Vector3(-targetMeshSize.x / 2, targetMeshSize.y / 2, -targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 rtB5 = (Vector3)(targetMatrix * (new Vector3(targetMeshSize.x / 2, -targetMeshSize.y / 2, targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            //六个面的中心点坐标
            Vector3 lCenter2 = (Vector3)(targetMatrix * (new Vector3(targetMeshSize.x / 2, 0, 0) + targetMeshCenter)) + targetPointPos;
            Vector3 rCenter2 = (Vector3)(targetMatrix * (new Vector3(-targetMeshSize.x / 2, 0, 0) + targetMeshCenter)) + targetPointPos;
            Vector3 tCenter2 = (Vector3)(targetMatrix * (new Vector3(0, targetMeshSize.y / 2, 0) + targetMeshCenter)) + targetPointPos;
            Vector3 bCenter2 = (Vector3)(targetMatrix * (new Vector3(0, -targetMeshSize.y / 2, 0) + targetMeshCenter)) + targetPointPos;
            Vector3 fCenter2 = (Vector3)(targetMatrix * (new Vector3(0, 0, -targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3 bcCenter2 = (Vector3)(targetMatrix * (new Vector3(0, 0, targetMeshSize.z / 2) + targetMeshCenter)) + targetPointPos;
            Vector3[] targetPoints = { ltT2, lbT2, rtB2, rbT2, rbB2, rtB3, rtB4, rtB5, lCenter2, rCenter2, tCenter2, bCenter2, fCenter2, bcCenter2 };

            // Each entry packs one pair as (object point index, target point index, distance),
            // giving 14 × 14 = 196 entries. The indices are stored as floats and cast back with
            // (int).
            List<Vector3> pointDistance = new List<Vector3>();

            for (int i = 0; i < objPoints.Length; i++)
            {
                for (int j = 0; j < targetPoints.Length; j++)
                {
                    float subDistance = 0;
                    // Same per-type measure as in UpdateInfo; with None the default branch leaves
                    // subDistance at 0.
                    switch (type)
                    {
                        case Axis.Any:
                            subDistance = Vector3.Distance(objPoints[i], targetPoints[j]);
                            break;
                        case Axis.X:
                            subDistance = Mathf.Abs(objPoints[i].x - targetPoints[j].x);
                            break;
                        case Axis.Y:
                            subDistance = Mathf.Abs(objPoints[i].y - targetPoints[j].y);
                            break;
                        case Axis.Z:
                            subDistance = Mathf.Abs(objPoints[i].z - targetPoints[j].z);
                            break;
                        default:
                            break;
                    }
                    pointDistance.Add(new Vector3(i, j, subDistance));
                }
            }

            // An exact zero on any pair means some point already lines up, so no correction is
            // made and the stored offset is cleared.
            for (int i = 0; i < pointDistance.Count; i++)
            {
                if (pointDistance[i].z == 0)
                {
                    ObjOffsetPos = Vector3.zero;
                    return;
                }
            }

            // A single pass swaps the smallest distance into slot 0; only slot 0 is meaningful
            // afterwards. Ties go to the pair with the shorter full 3D distance, so on a locked
            // axis the pair that is also closest in space wins.
            for (int i = 0; i < pointDistance.Count; i++)
            {
                if (pointDistance[0].z > pointDistance[i].z)
                {
                    Vector3 cache = pointDistance[0];
                    pointDistance[0] = pointDistance[i];
                    pointDistance[i] = cache;
                }
                else if (pointDistance[0].z == pointDistance[i].z)
                {
                    if (Vector3.Distance(objPoints[(int)pointDistance[0].x], targetPoints[(int)pointDistance[0].y]) > Vector3.Distance(objPoints[(int)pointDistance[i].x], targetPoints[(int)pointDistance[i].y]))
                    {
                        Vector3 cache = pointDistance[0];
                        pointDistance[0] = pointDistance[i];
                        pointDistance[i] = cache;
                    }
                }
            }

            bool isDrawLine = false;

            // Nearest pair outside 0.05: no snap, the guide line is hidden if one exists, and the
            // offset is cleared.
            if (pointDistance[0].z > AdsorbDistance)
            {
                LineRenderer line1 = obj.GetComponent<LineRenderer>();
                if (line1 != null)
                    line1.enabled = false;
                ObjOffsetPos = Vector3.zero;
                return;
            }
            else
            {
                // On a locked axis, a pair that is also within 0.05·√3 ≈ 0.0866 in 3D (the
                // diagonal of a 0.05 cube) is snapped on all axes, not just the locked one.
                if (type != Axis.Any)
                {
                    if (Vector3.Distance(objPoints[(int)pointDistance[0].x], targetPoints[(int)pointDistance[0].y]) < Mathf.Sqrt(3 * Mathf.Pow(AdsorbDistance, 2)))
                    {
                        isDrawLine = true;
                    }
                }
            }


            Vector3 movePos = Vector3.zero;

            // Full snap: the offset moves the chosen object point exactly onto the chosen target
            // point.
            if (isDrawLine)
            {
                ObjOffsetPos = targetPoints[(int)pointDistance[0].y] - objPoints[(int)pointDistance[0].x];
                movePos = newObjPos + ObjOffsetPos;
            }
            else
            {
                // Axis-only snap: the offset has one nonzero component. Example: with X, an object
                // point at x = 1.02 and a target at x = 1.00 give ObjOffsetPos = (-0.02, 0, 0).
                switch (type)
                {
                    case Axis.Any:
                        ObjOffsetPos = targetPoints[(int)pointDistance[0].y] - objPoints[(int)pointDistance[0].x];
                        movePos = newObjPos + ObjOffsetPos;
                        break;
                    case Axis.X:
                        float x = targetPoints[(int)pointDistance[0].y].x - objPoints[(int)pointDistance[0].x].x;
                        movePos = new Vector3(objPoints[(int)pointDistance[0].x].x + x, objPoints[(int)pointDistance[0].x].y, objPoints[(int)pointDistance[0].x].z);
                        ObjOffsetPos = new Vector3(x, 0, 0);
                        break;
                    case Axis.Y:
                        float y = targetPoints[(int)pointDistance[0].y].y - objPoints[(int)pointDistance[0].x].y;
                        movePos = new Vector3(objPoints[(int)pointDistance[0].x].x, objPoints[(int)pointDistance[0].x].y + y, objPoints[(int)pointDistance[0].x].z);
                        ObjOffsetPos = new Vector3(0, y, 0);
                        break;
                    case Axis.Z:
                        float z = targetPoints[(int)pointDistance[0].y].z - objPoints[(int)pointDistance[0].x].z;
                        movePos = new Vector3(objPoints[(int)pointDistance[0].x].x, objPoints[(int)pointDistance[0].x].y, objPoints[(int)pointDistance[0].x].z + z);
                        ObjOffsetPos = new Vector3(0, 0, z);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // The coarse test failed, so the offset is cleared and no point pairs are built.
            ObjOffsetPos = Vector3.zero;
            return;
        }
    }

    /// <summary>
    /// 划线
    /// </summary>
    /// <param name="objPointPos">物体点</param>
    /// <param name="targetPointPos">目标点</param>
    private void DrawLine(Vector3 objPointPos, Vector3 targetPointPos)
    {
        // For Any the midpoint is the middle vertex; the locked axes replace it with a corner
        // point so the line bends.
        Vector3 center = (targetPointPos + objPointPos) / 2;
        switch (type)
        {
            case Axis.Any:
                break;
            case Axis.X:
                // For X the corner takes the target's x and z with the object's y; Y and Z both
                // take the object's x with the target's y and z.
                center = new Vector3(targetPointPos.x, objPointPos.y, targetPointPos.z);
                break;
            case Axis.Y:
                center = new Vector3(objPointPos.x, targetPointPos.y, targetPointPos.z);
                break;
            case Axis.Z:
                center = new Vector3(objPointPos.x, targetPointPos.y, targetPointPos.z);
                break;
            default:
                break;
        }
        
        // Created on first use with white colour, width 0.1 and three positions, then reused;
        // UpdateInfo with None destroys it, while AdsorbObj only disables it.
        LineRenderer line = obj.GetComponent<LineRenderer>();
        if (line == null)
        {
            line = obj.AddComponent<LineRenderer>();
            line.startColor = Color.white;
            line.endColor = Color.white;
            line.startWidth = 0.1f;
            line.endWidth = 0.1f;
            line.positionCount = 3;
        }
        if (!line.enabled)
        {
            line.enabled = true;
        }
        // Points run from target to corner to object, matching positionCount 3.
        Vector3[] points = { targetPointPos, center, objPointPos };
        line.SetPositions(points);

    }
}
