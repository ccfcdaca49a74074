/*
 * Shared static routing state and geometry helpers for laying water pipes and electric wires
 * between rooms, plus the routine that spawns lamp and switch wire pieces. The angle helpers turn
 * the directions between consecutive path points into fixed rotations by testing Vector3 or
 * Vector2.Angle against axis directions within a tolerance of one or five degrees. The lookup
 * helpers search dictionaries and lists for walls, door holes and room-to-room links.
 * LoadLineForLampAndSwith walks a point list, adding a straight WireItem per segment and a bend at
 * each interior point that those angle helpers orient. GetSwithPos nudges a switch midpoint
 * depending on which way its wall faces.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics>
{
    //store model data when input the vector for water(small electric)
    static List<Vector3> modelVectorsForTwoRooms = new List<Vector3>();

    //when copy vector, if especial is TPipe, the point is after the only one model,so give this from point, then when load path ,use the TPipe frontpoint
    static Vector3 fromPoint = new Vector3();

    //if has a TPipe, will recore it' index
    static int isTPipeForWaterFromRoom = 0;

    //if has a TPipe, will recore it' index
    static int isTPipeForWaterToRoom = 0;

    //is transport stop?
    public static bool isStop = false;


    static float number = 0.0f;

    //if has a TPipe, will recore it' index
    static int isTPipeForSmallElectricFromRoom = 0;

    /// <summary>
    /// A static initializer runs once, so this holds the plan's FloorHeight at first use of the
    /// class and does not follow later plan changes unless reassigned.
    /// </summary>
    public static float CeilingHeight = HousePlanHelper.Plan.FloorHeight;

    static string specialRoomId = string.Empty;

    static List<Vector3> smallElectricModelVectorsForTwoRooms = new List<Vector3>();

    static Vector3 fromPointForSmallElectric = new Vector3();

    //time for find the different room time
    static int timeForFindDifferentRoom = 0;

    internal static int flag = 0;
    

    /// <summary>
    /// 获得一个点右上角,右上角和非右上角的垂直角度
    /// </summary>
    /// <param name="onePoint">点</param>
    /// <param name="twoPoint"></param>
    public float GetDegreeForVerticalToCeiling(Vector3 onePoint, Vector3 twoPoint, Vector3 threePoint)
    {
        // Vector3.Angle is unsigned, from 0 to 180, so "< 5.0f" below means the segment points
        // within five degrees of that axis. Example: onePoint (0,3,0), twoPoint (1,3,0),
        // threePoint (1,0,0) give 0 for right and 0 for down, so the first test matches and 0 is
        // returned.
        float degreeTopBackRight = Vector3.Angle(twoPoint - onePoint, Vector3.right);
        float degreeTopBackDown = Vector3.Angle(threePoint - twoPoint, Vector3.down);

        float degreeTopFrontLeft = Vector3.Angle(onePoint - twoPoint, Vector3.forward);
        float degreeTopFrontRigit = Vector3.Angle(onePoint - twoPoint, Vector3.right);


        float degreeTopBackLeft = Vector3.Angle(twoPoint - onePoint, Vector3.forward);
        float degreeTopBackLeftDown = Vector3.Angle(onePoint - twoPoint, Vector3.down);


        // The second alternative of each test pairs a downward first segment with the horizontal
        // direction of the twoPoint-threePoint segment.
        float degreeBottomLeftFrontRigit = Vector3.Angle(twoPoint - threePoint, Vector3.right);
        float degreeBottomLeftFrontForward = Vector3.Angle(threePoint - twoPoint, Vector3.forward);

        float degreeBottomLeftBackRigit = Vector3.Angle(threePoint - twoPoint, Vector3.right);
        float degreeBottomLeftBackleft = Vector3.Angle(twoPoint - threePoint, Vector3.forward);


        //左上角的点
        if ((degreeTopBackRight < 5.0f && degreeTopBackDown < 5.0f) || (degreeTopBackLeftDown == 0.0f && degreeBottomLeftFrontRigit < 5.0f))
            return 0;
        //右上角
        if ((degreeTopFrontLeft < 5.0f && degreeTopBackDown < 5.0f) || (degreeTopBackLeftDown < 5.0f && degreeBottomLeftFrontForward < 5.0f))
            return 90.0f;
        //左下角
        if ((degreeTopFrontRigit < 5.0f && degreeTopBackDown < 5.0f) || (degreeTopBackLeftDown < 5.0f && degreeBottomLeftBackRigit < 5.0f))
            return 180.0f;
        //右下角
        if ((degreeTopBackLeft < 5.0f && degreeTopBackDown < 5.0f) || (degreeTopBackLeftDown < 5.0f && degreeBottomLeftBackleft < 5.0f))
            return 270.0f;

        // No match also yields 0, so callers cannot tell it apart from the first case.
        return 0;
    }

    /// <summary>
    /// 根据位置Id查询目标墙面
    /// </summary>
    /// <param name="roomID">位置Id</param>
    /// <param name="doorHoleID">靠近房间Id</param>
    /// <returns>墙面</returns>
    public HydropowerWall GetWallByRoomID(string roomID, string doorHoleID)
    {
        //查询对应roomId的靠近房间
        if (HydropowerHelper.idRoomDict.ContainsKey(roomID))
        {
            // Returns the first wall of the room that owns a door hole with this id, and null when
            // the room is not in idRoomDict or no hole matches.
            foreach (var wallItem in HydropowerHelper.idRoomDict[roomID].Walls)
            {
                for (int i = 0; i < wallItem.DoorHoles.Count; i++)
                {
                    if (wallItem.DoorHoles[i].Id == doorHoleID)
                        return wallItem;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获得法线的单位正负
    /// </summary>
    /// <param name="normal">法线</param>
    /// <returns>根据法线判断单位</returns>
    private float GetSymbol(Vector2 normal)
    {
        // Exact angle equality: a normal such as (-1,0) gives 180 and returns -1, while a slightly
        // tilted one falls through to its y component.
        if (Vector2.Angle(normal, Vector2.right) == 0.0f || Vector2.Angle(normal, Vector2.right) == 180.0f)
            return normal.x;
        else
            return normal.y;
    }

    /// <summary>
    /// get doort by id in all dict
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private HydropowerDoorHole GetDoorHoleByID(string id)
    {
        // Linear scan over every room's door-hole list in roomIDDoorHoleDict; the first hole with
        // a matching id wins, and null means none did.
        foreach (var item in roomIDDoorHoleDict.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                if (item[i].Id == id)
                {
                    return item[i];
                }
            }
        }
        return null;
    }


    private float GetDegreeForHorizontalTShapeY(Vector3 onePoint, Vector3 twoPoint)
    {
        // Directions within one degree of the horizontal axis (0 or 180) give 90, those within one
        // degree of 90 give 180, and any other direction, such as a diagonal, gives 0.
        float angle = Vector2.Angle(Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint), Vector2.right);

        if ((angle <= 180.0f && angle >= 179.0f) || ((angle >= 0.0f) && (angle <= 1.0f)))
        {
            return 90.0f;
        }
        else if (angle <= 91.0f && angle >= 89.0f)
        {
            return 180.0f;
        }
        return 0f;
    }

    /// <summary>
    /// 获得以Z轴旋转的Y轴角度
    /// </summary>
    /// <param name="onePoint">第一个点</param>
    /// <param name="twoPoint">第二个点</param>
    /// <param name="threePoint">第三个点</param>
    /// <returns>需要旋转的角度</returns>
    private float GetDegreeForTShapeY(Vector3 onePoint, Vector3 twoPoint, Vector3 threePoint,bool isWater)
    {
        // Vector2.Angle is unsigned, so angleForY supplies the sign that angleForX lacks. In this
        // branch (-1,0) gives 180/90 and returns 90, (1,0) returns -90, (0,1) returns 0 and (0,-1)
        // returns 180.
        if (threePoint.y == twoPoint.y || isWater)
        {
            float angleForX = Vector2.Angle(Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint), Vector2.right);
            float angleForY = Vector2.Angle(Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint), Vector2.up);
            if ((angleForX <= 180.0f && angleForX >= 179.0f))
            {
                if ((angleForY <= 91.0f && angleForY >= 89.0f))
                    return 90.0f;
                else
                    return -90.0f;
            }
            if ((angleForX >= 0.0f && angleForX <= 1.0f))
            {
                if ((angleForY <= 91.0f && angleForY >= 89.0f))
                    return -90.0f;
                else
                    return 90.0f;
            }
            if ((angleForX <= 91.0f && angleForX >= 89.0f))
            {
                if ((angleForY >= 0.0f && angleForY <= 1.0f))
                    return 0.0f;
                else if ((angleForY <= 180.0f && angleForY >= 179.0f))
                    return 180.0f;
            }
        }
        else
        {
            // When the third point changes height and isWater is false, the same tests map to a
            // rotated table: (-1,0) gives 0, (1,0) gives 180, (0,1) gives 90 and (0,-1) gives -90.
            float angleForX = Vector2.Angle(Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint), Vector2.right);
            float angleForY = Vector2.Angle(Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint), Vector2.up);
            if ((angleForX <= 180.0f && angleForX >= 179.0f))
            {
                if ((angleForY <= 91.0f && angleForY >= 89.0f))
                    return 0f;
                else
                    return 0f;
            }
            if ((angleForX >= 0.0f && angleForX <= 1.0f))
            {
                if ((angleForY <= 91.0f && angleForY >= 89.0f))
                    return 180.0f;
                else
                    return 180.0f;
            }
            if ((angleForX <= 91.0f && angleForX >= 89.0f))
            {
                if ((angleForY >= 0.0f && angleForY <= 1.0f))
                    return 90.0f;
                else if ((angleForY <= 180.0f && angleForY >= 179.0f))
                    return -90.0f;
            }
        }
        // Directions matching no axis band, such as diagonals, fall through to 0.
        return 0f;
    }

    /// <summary>
    /// get two rooms relation by two roomid
    /// </summary>
    /// <param name="fromRoomId">two rooms parent</param>
    /// <param name="index"></param>
    /// <param name="fromToRooms"></param>
    /// <param name="nextRoomId"></param>
    private FromToRooms GetFromToRoomsByFromRoomIdAndFromWallIndex(string fromRoomId, int index, List<FromToRooms> fromToRooms, string nextRoomId)
    {
        // With an empty nextRoomId the match uses only the from-room and wall index; otherwise
        // ToRoomId must match as well.
        if (string.IsNullOrEmpty(nextRoomId))
        {
            for (int i = 0; i < fromToRooms.Count; i++)
            {
                if (fromToRooms[i].FromRoomId == fromRoomId
                    && fromToRooms[i].FromWallIndex == index)
                {
                    return fromToRooms[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < fromToRooms.Count; i++)
            {
                if (fromToRooms[i].FromRoomId == fromRoomId
                && fromToRooms[i].FromWallIndex == index
                && fromToRooms[i].ToRoomId == nextRoomId)
                {
                    return fromToRooms[i];
                }
            }
        }
        // A miss returns a new empty FromToRooms rather than null, unlike
        // GetFromToRoomsByFromToRoomId, so callers must test the two results differently.
        return new FromToRooms();
    }

    /// <summary>
    /// get two rooms relation by two roomid
    /// </summary>
    /// <param name="fromToRooms">twoRoom parent-child list</param>
    private FromToRooms GetFromToRoomsByFromToRoomId(string fromRoomId, string toRoomId, List<FromToRooms> fromToRooms)
    {
        for (int i = 0; i < fromToRooms.Count; i++)
        {
            if (fromToRooms[i].ToRoomId == toRoomId && fromToRooms[i].FromRoomId == fromRoomId)
            {
                return fromToRooms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// get pipe count when createe from this room leave to next room
    /// </summary>
    /// <param name="indexForWall">△go to wall index</param>
    /// <param name="isAdd">△go to wall index is add from▷or minus⇐?</param>
    /// <param name="maxIndex">all wall indexs in this room</param>
    /// <returns>the △wall index you want to</returns>
    private int GetAddOrMinusIndexForWall(int indexForWall, bool isAdd, int maxIndex)
    {
        // Steps one wall forward or back around a closed ring of maxIndex walls. Example with
        // maxIndex 4: index 3 with isAdd gives 0, index 0 without isAdd gives 3, and index 2 with
        // isAdd gives 3. The index is expected to lie in [0, maxIndex).
        int countForAdd = 0;
        int countForMinus = 0;
        if (indexForWall == maxIndex-1)
        {
            countForAdd = 0;
        }
        else
        {
            countForAdd = indexForWall + 1;
        }

        if (indexForWall == 0)
        {
            countForMinus = maxIndex-1;
        }
        else
        {
            countForMinus = indexForWall - 1;
        }

        if (isAdd)
            return countForAdd;
        else
            return countForMinus;
    }

    /// <summary>
    /// 加载灯线,开关线
    /// </summary>
    /// <param name="vectors">点信息</param>
    public void LoadLineForLampAndSwith(List<Vector3> vectors,HydropowerAsset model)
    {
        //start loop
        for (int j = 1; j <= vectors.Count - 1; j++)
        {
            // The loop runs Count-1 times, so fewer than two points spawn nothing. Only the first
            // segment passes false as the third SetPos argument.
            if (j == 1)
            {
                GameObject tempPipe = Object.Instantiate(Pipe_StraightObj);
                tempPipe.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                WireItem straightInit = tempPipe.AddComponent<WireItem>();
                straightInit.SetPos(vectors[j - 1], vectors[j], false, model, true, true);
            }
            else if (j != 0)
            {
                GameObject tempPipe = Object.Instantiate(Pipe_StraightObj);
                tempPipe.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                WireItem straightInit = tempPipe.AddComponent<WireItem>();

                    straightInit.SetPos(vectors[j - 1], vectors[j], true, model, true, true);


            }

            // A bend goes at every point except the first and last, so n points give n-1 straights
            // and n-2 bends; for 3 points that is one bend at vectors[1]. Because j < Count-1
            // here, vectors[j + 1] is always in range.
            if (j != vectors.Count - 1)
            {
                GameObject tempPipe = Object.Instantiate(Pipe_BendObj);
                tempPipe.transform.SetParent(ISingleton<ModelWaterAndElectrics>.Instance.theParent.transform);
                WireItem straightInit = tempPipe.AddComponent<WireItem>();
                // The bend receives zero vectors, and its position and rotation are set directly
                // on the transform afterwards.
                straightInit.SetPos(Vector3.zero, Vector3.zero, false, model, false, true);


                    tempPipe.transform.position = vectors[j];
                    // Only the first bend stands up into the vertical: X is tilted to 90 and its
                    // yaw comes from the corner angle, corrected by the horizontal heading of the
                    // next segment.
                    if (j == 1)
                    {
                        float degree = GetDegreeForVerticalToCeiling(vectors[j - 1], vectors[j], vectors[j + 1]);
                        // The sign depends on whether vectors[j]-vectors[j+1] points forward.
                        // Example: a difference of (0,0,1) is 0 from forward and 90 from right, so
                        // 90 is subtracted.
                        if (Vector3.Angle(vectors[j] - vectors[j + 1], Vector3.forward) <= 90.0f)
                        {
                            degree = degree - Vector3.Angle(vectors[j] - vectors[j + 1], Vector3.right);
                        }
                        else
                        {
                            degree = degree + Vector3.Angle(vectors[j] - vectors[j + 1], Vector3.right);
                        }

                        tempPipe.transform.localEulerAngles = new Vector3(90.0f, degree, 0.0f);
                    }
                    else
                    {
                        // Later bends lie flat and rotate only around Y.
                        tempPipe.transform.localEulerAngles = new Vector3(0.0f, GetDegreeForHorizontalToFloor(vectors[j - 1], vectors[j], vectors[j + 1]), 0.0f);
                    }
                
            }
        }
    }

    public Vector3 GetSwithPos(HydropowerAsset swithModel)
    {
        // Starts from FindPathForWaterAndElectric.GetMidPosUpOrDown on the switch's target
        // transform, called with true.
        Vector3 switchPos = FindPathForWaterAndElectric.GetMidPosUpOrDown(swithModel.Target.transform, true);
        // Unless WireAndPipeDirection is 2, the point moves 0.04 units along -x when the attached
        // wall's Forward is exactly 90 degrees from right, and along -z otherwise.
        if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection != 2)
        {
            if (Vector3.Angle(GetWallByID(swithModel.AttachedWallId).Forward, Vector3.right) == 90.0f)
            {
                switchPos.x = switchPos.x - 0.04f;
            }
            else
            {
                switchPos.z = switchPos.z - 0.04f;
            }
        }
        return switchPos;
    }
}
