/*
 * Drives a selection gizmo that moves, rotates and scales the current furniture object through
 * shared static state. InstantiateCoord loads one of three gizmo prefabs into xyz, and
 * UpdataCoordinate places it on the object. LaterUpdate picks an axis handle on mouse press and
 * recolours it, and it keeps the gizmo at a fixed on-screen size. OnMove, OnRotate and OnScale
 * turn mouse motion into a direction, an angle or a new scale. Those three read selectedobj,
 * startpos and oridata, which the press handlers must have filled earlier in the same drag.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CoordinateAxis
{
    /// <summary>
    /// Scale-drag snapshot filled on mouse press: [0] is the tip handle's world position, [1] is
    /// the second child's localScale, and [2] is the furniture's Scale. OnScale reads all three
    /// entries, so a scale drag needs this press to have happened first.
    /// </summary>
    static List<Vector3> oridata = new List<Vector3>();
    public static SelectType Selectedor = SelectType.none; // 当前对象的轴操作  XYZ
    public static GameObject selectedobj;
    public static GameObject xyz;
    public static Vector3 dir = Vector3.zero; // 根据选中轴移动方向

    public static Camera cam;
    static string[] paths = new string[] {
        "Perfab/selecetobject/newcoord/XYZMove",
        "Perfab/selecetobject/newcoord/XYZRotate1",
        "Perfab/selecetobject/newcoord/XYZScale"
    };
    static string rotatepath = "Perfab/selecetobject/newcoord/XYZRotate";
    public static bool isscheme2oper;
    /// <summary>
    /// Last mouse screen position. OnMove and OnRotate overwrite it each call, so their comparisons
    /// are frame to frame, not against the press point.
    /// </summary>
    static Vector3 startpos;
    static Vector3 startangle;
    /// <summary>
    /// Mouse position projected to world space at the depth of the selected handle. OnScale
    /// advances it after each step so that only the new motion is applied.
    /// </summary>
    static Vector3 screentoworldpoint;
    Color oricolor;

    // 缩放
    static float prevalue;

    static Color yello = new Color(0.96f, 0.76f, 0.02f);

    #region 新版坐标系
    /// <summary>
    /// 实例化XYZ坐标
    /// </summary>
    public static void InstantiateCoord(int selected)
    {
        if (xyz != null)
        {
            GameObject.DestroyImmediate(xyz);
        }
        // The selected argument indexes paths: 0 loads the move gizmo, 1 the rotate gizmo and 2
        // the scale gizmo. Any other value throws. The previous gizmo is destroyed first, so only
        // one exists at a time.
        xyz = GameObject.Instantiate(Resources.Load<GameObject>(paths[selected]));
        xyz.transform.parent = GameObject.Find("Main").transform;
    }

    // 设置坐标位置
    public static void UpdataCoordinate()
    {
        if (xyz)
        {
            // Vertical offset from the object's centre by item type. Wall decor sits at the
            // centre, ceiling items go half the bounds height below it, and jiaju items go half
            // above it. For a bounds height of 2, the offsets are -1 and +1. Other item types get
            // no offset.
            Vector3 localPos = Vector3.zero;
            Bounds bounds = GameobjectManager.Instance.gameObject.GetComponent<Collider>().bounds;
            if (GameobjectManager.Furniture.itemtype == ItemType.im_walldecor)
            {
                localPos = Vector3.zero;
            }
            else if (GameobjectManager.Furniture.itemtype == ItemType.im_ceiling)
            {
                localPos = new Vector3(0, -bounds.size.y * 0.5f, 0);
            }
            else if (GameobjectManager.Furniture.itemtype == ItemType.im_jiaju)
            {
                localPos = new Vector3(0, bounds.size.y * 0.5f, 0);
            }

            // Schemes other than 0 and 1 leave the gizmo where it was.
            if (Global.OperationScheme == 0) //偏移操作
            {
                xyz.transform.position = GameobjectManager.Instance.gameObject.transform.position + localPos;
            }
            else if (Global.OperationScheme == 1) //中点操作
            {
                xyz.transform.position = GameobjectManager.Instance.gameObject.transform.position;
            }

            // Only the scale gizmo follows the object's rotation, because scaling is measured
            // along the object's own axes.
            if (Selectedor == SelectType.scale)
            {
                xyz.transform.localRotation = GameobjectManager.Instance.gameObject.transform.localRotation;
            }
        }
    }

    public static void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Selectedor == SelectType.scale)
            {
                screentoworldpoint = GetScreenToWorldpoint(Input.mousePosition);
                oridata.Clear();
                // These values are captured on press so that OnScale can compute ratios against
                // the state before the drag.
                oridata.Add(selectedobj.transform.GetChild(0).position);
                oridata.Add(selectedobj.transform.GetChild(1).localScale);
                oridata.Add(GameobjectManager.Furniture.Scale);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (Selectedor == SelectType.scale)
            {
                // On release, the tip and the second child go back to their captured rest state.
                // The new scale lives only in the furniture's Scale, not in the gizmo.
                selectedobj.transform.GetChild(0).position = oridata[0];
                selectedobj.transform.GetChild(1).localScale = oridata[1];
            }
            startpos = Vector3.zero;
        }
    }

    /// <summary>
    /// 更新操作视角（坐标角度不变）
    /// </summary>
    public static void LaterUpdate()
    {
        if (xyz == null)
            return;

        if (Selectedor == SelectType.scale)
        {
            xyz.transform.localRotation = GameobjectManager.Instance.gameObject.transform.localRotation;
        }

        if (Input.GetMouseButtonDown(0))  //按下选择坐标轴X,y,z其中之一
        {
            startpos = Input.mousePosition;
            // The object's rotation angle at press time. OnRotate subtracts it so the shader shows
            // only the angle swept during this drag.
            startangle.x = (GameobjectManager.Furniture as FurnitureItem).objrotate.curangle;

            GameObject obj = null;
            // Raycasts only layer 28 with the coordinate camera.
            RaycastHit[] hitInfo = PickerManager.RayhitAll(CoordManager.cam.GetComponent<Camera>(), 1 << 28);
            RaycastHit info = new RaycastHit();

            // A hit named "0" (the origin handle) wins and clears obj. Otherwise obj ends up as
            // the last non-origin hit in array order.
            foreach (var item in hitInfo)
            {
                if (item.transform.name == "0")  //点中原点（单个31,组合26）
                {
                    ZeroObjSelected();
                    obj = null;
                    break;
                }
                else
                {
                    info = item;
                    obj = item.transform.gameObject;
                }
            }

            // Outside origin mode, the first hit overrides the loop's choice. After an origin hit,
            // isscheme2oper is true, so obj stays null.
            if (!isscheme2oper && hitInfo.Length != 0)
            {
                obj = hitInfo[0].transform.gameObject;
                info = hitInfo[0];
            }

            if (obj)
            {
                if (Selectedor == SelectType.rotate)
                {
                    // For rotation, a temporary ring prefab is placed at the gizmo and tilted to
                    // the picked axis while keeping the gizmo's yaw. For example, x becomes (-90,
                    // yaw, 0). The real gizmo is hidden and xyz points at the ring until mouse
                    // release.
                    GameObject rotateAxis = GameObject.Instantiate(Resources.Load<GameObject>(rotatepath));
                    rotateAxis.transform.parent = GameObject.Find("Main").transform;
                    rotateAxis.transform.position = xyz.transform.position;

                    string str = obj.transform.parent.name;
                    float angle = xyz.transform.localEulerAngles.y;  //保存当前y轴旋转角度
                    if (str == "x")
                    {
                        rotateAxis.transform.localEulerAngles = new Vector3(-90, angle, 0);
                    }
                    else if (str == "y")
                    {
                        rotateAxis.transform.localEulerAngles = new Vector3(0, angle, 0);
                    }
                    else if (str == "z")
                    {
                        rotateAxis.transform.localEulerAngles = new Vector3(0, angle, -90);
                    }

                    xyz.SetActive(false);
                    xyz = rotateAxis;

                    // CamInit resets the ring to the camera-dependent size, since it was just
                    // instantiated at prefab scale.
                    CamInit();
                    obj = xyz.GetComponentInChildren<CoordinateXYZ>().gameObject;

                    DataManager.EnableCameraControl(false);//控制视角（旋转X,Y,Z视角空时无法旋转自己）
                }

                CoordinateXYZ.XYZIsselected = true;

                if (obj.GetComponent<CoordinateXYZ>())
                {
                    obj.GetComponent<CoordinateXYZ>().isselected = true;
                    selectedobj = obj.gameObject;
                    //原点选到为取消状态
                    SetSelectColor(WELDAREX.Extand.ExGameObject.FindChild(xyz, "0"), Color.white);

                    SetSelectColor(obj.gameObject, yello);
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (Selectedor == SelectType.rotate && CoordinateXYZ.XYZIsselected)
            {
                // Restores the hidden rotate gizmo by its clone name under Main. This only works
                // when it was created from paths[1] by InstantiateCoord.
                GameObject.Destroy(xyz);    // 移除旋转对象
                xyz = GameObject.Find("Main").transform.Find("XYZRotate1(Clone)").gameObject;
                xyz.SetActive(true); // 重新打开
            }
            ConcelZeroObjSelected();
        }

        if (Selectedor == SelectType.rotate)   //操作旋转
        {
            //重置角度
            if (xyz.transform.childCount < 3) { return; }

            // Flips the gizmo's axes toward the camera. Each scale sign is -1 on the side where
            // the camera lies on the positive x or z of the gizmo, and y is -1 when the camera is
            // below it. For example, a camera at (+x, +y, +z) relative to the gizmo gives (-1, 1,
            // -1). The magnitudes are kept through Abs.
            Vector3 dir = Camera.main.transform.position - WELDAREX.Extand.ExGameObject.Pos(xyz);
            Vector3 _scale = Vector3.zero;
            if (dir.x > 0)
            {
                if (dir.z > 0)
                {
                    _scale = new Vector3(-1, 1, -1);
                }
                else
                {
                    _scale = new Vector3(-1, 1, 1);
                }
            }
            else
            {
                if (dir.z > 0)
                {
                    _scale = new Vector3(1, 1, -1);
                }
                else
                {
                    _scale = Vector3.one;
                }
            }
            if (dir.y >= 0)
            {
                _scale.y = 1;
            }
            else if (dir.y < 0)
            {
                _scale.y = -1;
            }
            xyz.transform.localScale = ExtVector3.Abs(xyz.transform.localScale).Mul(_scale);
        }

        // Runs every frame so the gizmo keeps a constant on-screen size as the camera moves.
        if (xyz)
        {
            XYZScale();
        }
    }


    /// <summary>
    /// 选择了原点，解除组合批量操作
    /// </summary>
    public static void ConcelZeroObjSelected()
    {
        //解除高亮
        SetSelectColor(WELDAREX.Extand.ExGameObject.FindChild(xyz, "0"), Color.white);
        CoordinateXYZ.XYZIsselected = false;
        isscheme2oper = false;
    }

    /// <summary>
    /// 组合模式选中原点
    /// </summary>
    public static void ZeroObjSelected()
    {
        //原地操作
        isscheme2oper = true;
        // Origin mode makes the "0" handle the selected object, so GetScreenToWorldpoint projects
        // at its depth.
        selectedobj = xyz.transform.Find("0").gameObject;

        //原点选到为选中状态
        SetSelectColor(selectedobj, yello);
        CoordinateXYZ.XYZIsselected = true;
        GameobjectManager.Forbit = false;
        DataManager.EnableCameraControl(false);//控制视角（旋转X,Y,Z视角空时无法旋转自己）
    }

    /// <summary>
    /// 变化量
    /// </summary>
    /// <returns></returns>
    public static Vector3 OnScale()
    {
        // Returns the furniture's current Scale unchanged when the selected name is not x, y or z,
        // and returns zero when the mouse has not moved in world space. CoordinateXYZ treats zero
        // as "no change".
        Vector3 scale = GameobjectManager.Furniture.Scale;

        GameObject xyz1 = (selectedobj.transform.GetChild(0)).gameObject;
        GameObject xyz2 = (selectedobj.transform.GetChild(1)).gameObject;

        Vector3 worldpos = GetScreenToWorldpoint(Input.mousePosition);
        if (worldpos == screentoworldpoint)
        {
            return Vector3.zero;
        }

        if (selectedobj.transform.name == "x")
        {
            // Only the motion along the object's right axis moves the tip.
            Vector3 delta = Vector3.Project(worldpos - screentoworldpoint, GameobjectManager.Instance.gameObject.transform.right);
            xyz1.transform.position += (delta);
            screentoworldpoint = worldpos;

            // The tip's signed distance from the second child, divided by the distance at press
            // time, is the scale factor. For example, a tip 2 units out dragged to 3 gives 1.5,
            // and dragging it past the second child gives a negative factor because the angle
            // exceeds 90 degrees.
            delta = xyz1.transform.position - xyz2.transform.position;

            float a = Vector3.Angle(delta, GameobjectManager.Instance.gameObject.transform.right);
            float b = delta.magnitude;

            if (a > 90)
            {
                b = -b;
            }
            b = b / (oridata[0] - xyz2.transform.position).magnitude;

            // Both scales are taken from the press snapshot, not compounded each frame.
            xyz2.transform.localScale = oridata[1].Mul(new Vector3(b, 1, 1));
            scale = oridata[2].Mul(new Vector3(b, 1, 1));
        }
        else if (selectedobj.transform.name == "y")
        {
            Vector3 delta = Vector3.Project(worldpos - screentoworldpoint, GameobjectManager.Instance.gameObject.transform.up);
            xyz1.transform.position += (delta);
            screentoworldpoint = worldpos;

            delta = xyz1.transform.position - xyz2.transform.position;

            float a = Vector3.Angle(delta, GameobjectManager.Instance.gameObject.transform.up);
            float b = delta.magnitude;

            if (a > 90)
            {
                b = -b;
            }
            b = b / (oridata[0] - xyz2.transform.position).magnitude;

            xyz2.transform.localScale = oridata[1].Mul(new Vector3(1, b, 1));
            scale = oridata[2].Mul(new Vector3(1, b, 1));
        }
        else if (selectedobj.transform.name == "z")
        {
            Vector3 delta = Vector3.Project(worldpos - screentoworldpoint, GameobjectManager.Instance.gameObject.transform.forward);
            xyz1.transform.position += (delta);
            screentoworldpoint = worldpos;
            // The z branch uses the length of the tip offsets along the object's forward axis,
            // like the x and y branches.
            float pre = (oridata[0] - xyz2.transform.position).magnitude;

            float cur = (xyz1.transform.position - xyz2.transform.position).magnitude;
            if (Vector3.Angle(xyz1.transform.position - xyz2.transform.position, GameobjectManager.Instance.gameObject.transform.forward) > 90)
            {
                cur = -cur;
            }

            float rst = cur / pre;

            xyz2.transform.localScale = oridata[1].Mul(new Vector3(1, 1, rst));
            scale = oridata[2].Mul(new Vector3(1, 1, rst));
        }

        return scale;
    }

    /// <summary>
    /// 旋转轴向
    /// </summary>
    /// <returns></returns>
    public static float OnRotate()
    {
        // Returns 0 when the mouse has not moved since the last call.
        if (startpos == Input.mousePosition)
        {
            return 0;
        }

        Vector3 axis;
        GetRotateAxis(out axis);
        (GameobjectManager.Furniture as FurnitureItem).objrotate.Axis = axis;

        // Both points are taken relative to the gizmo and flattened to the horizontal plane. The
        // step angle is the difference of their angles from world right, negated.
        Vector3 mspos = GetScreenToWorldpoint(startpos);
        Vector3 curpos = GetScreenToWorldpoint(Input.mousePosition);

        startpos = Input.mousePosition;
        mspos = mspos - xyz.transform.position;
        curpos = curpos - xyz.transform.position;

        mspos.y = 0;
        curpos.y = 0;

        float angMsPos = Vector3.right.Angle(mspos);
        float angCurPos = Vector3.right.Angle(curpos);
        float ang = angCurPos - angMsPos;
        ang = ang * (-1f);

        // The shader's _Angle is the object's current angle plus this step minus the angle at
        // press, which is the arc swept so far in this drag.
        float rotation = (GameobjectManager.Furniture as FurnitureItem).objrotate.curangle + ang;
        rotation -= startangle.x;
        selectedobj.GetComponent<MeshRenderer>().material.SetFloat("_Angle", rotation);

        return ang;
    }

    public static void OnMove()
    {
        // x and z always give a fixed world axis. y gives up or down by the vertical mouse
        // direction, and zero when the mouse has not moved vertically. CoordinateXYZ passes dir on
        // with the handle name.
        dir = Vector3.zero;
        if (selectedobj.transform.name == "x")
        {
            dir = Vector3.right;
        }
        else if (selectedobj.transform.name == "y")
        {
            if (Input.mousePosition.y < startpos.y)
            {
                dir = Vector3.up * -1f;
            }
            else if (Input.mousePosition.y > startpos.y)
            {
                dir = Vector3.up;
            }
        }
        else if (selectedobj.transform.name == "z")
        {
            dir = Vector3.forward;
        }

        startpos = Input.mousePosition;
    }


    static void GetRotateAxis(out Vector3 axis)
    {
        // The handle's parent up vector is taken as the rotation axis, then converted into the
        // furniture's local space.
        axis = selectedobj.transform.parent.up;

        Transform transform = GameobjectManager.Instance.gameObject.transform;
        axis = transform.InverseTransformDirection(axis);
    }

    #endregion


    /// <summary>
    /// Clears all selection flags and the gizmo. xyz still holds the destroyed reference
    /// afterwards.
    /// </summary>
    internal static void Destroy()
    {
        CoordinateXYZ.XYZIsselected = false;
        isscheme2oper = false;
        Selectedor = SelectType.none;
        if (xyz != null)
        {
            GameObject.DestroyImmediate(xyz);
        }
    }

    internal static void SetSelectColor(GameObject gameObject, Color color)
    {
        if (gameObject == null)
            return;

        MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (var meshRenderer in meshRenderers)
        {
            // Skips the renderer on the root object itself, so only its descendants change colour.
            if (meshRenderer.gameObject != gameObject)
            {
                meshRenderer.material.color = color;
                // The emissive colour is also set when emission is on, so the highlight is visible
                // on glowing materials.
                if (meshRenderer.material.IsKeywordEnabled("_EMISSION"))
                {
                    meshRenderer.material.SetColor("_EmissionColor", color);
                }
            }
        }
    }

    #region 缩放
    public static void CamInit()
    {
        cam = CoordManager.cam.GetComponent<Camera>();
        // Sets the baseline: a scale of 20 matches ScaleValue at the default distance of 4.
        // XYZScale then multiplies by the ratio to the real distance.
        xyz.transform.localScale = Vector3.one * 20;
        prevalue = ScaleValue();

        XYZScale();
    }

    //核心是 让固定位置与屏幕 在x像素范围内 固定不变
    //dis 距离z
    static void XYZScale()
    {
        if (Main.CurState == ViewState.VTopView || Main.CurState == ViewState.VBottomView)
        {
            //正反顶视的缩放是正交视图大小
            cam.orthographicSize = Camera.main.orthographicSize;
        }

        float dis = Vector3.Distance(cam.transform.position, xyz.transform.position);
        if (cam.orthographic)
            dis = cam.orthographicSize;

        xyz.transform.localScale *= GetCamScale(dis);
        prevalue = curvalue;//将上次调整后的值赋值
    }
    static float curvalue;
    static float GetCamScale(float dis)
    {
        curvalue = ScaleValue(dis);
        float scale = curvalue / prevalue;

        return scale;
    }
    static float ScaleValue(float dis = 4f, float halflong = 50f)
    {
        // In orthographic mode the size is dis / 8, and the default 4 is first replaced by 2.5. So
        // CamInit's baseline is 0.3125, and an orthographic size of 5 then doubles the gizmo to
        // 40.
        if (cam.orthographic)
        {
            if (dis == 4)
            {
                dis = 2.5f;
            }

            return dis / 8f;
        }
        Vector3 screenpos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, dis);
        // Two points 50 pixels either side of screen centre, at depth dis, are unprojected. Their
        // world distance is the size.
        Vector3 worldpos = cam.ScreenToWorldPoint(screenpos - new Vector3(halflong, 0, 0)); //在屏幕固定相距
        Vector3 worldpos2 = cam.ScreenToWorldPoint(screenpos + new Vector3(halflong, 0, 0));
        return Vector3.Distance(worldpos2, worldpos);
    }
    #endregion

    #region temPt
    static Vector3 GetScreenToWorldpoint(Vector3 mousepos)
    {
        // Maps the mouse onto the screen-parallel plane through the selected handle, using the
        // main camera's depth for that handle.
        Vector3 pos = Camera.main.WorldToScreenPoint(selectedobj.transform.position);
        pos = mousepos + new Vector3(0.0f, 0.0f, pos.z);
        return Camera.main.ScreenToWorldPoint(pos);
    }
    #endregion

}
