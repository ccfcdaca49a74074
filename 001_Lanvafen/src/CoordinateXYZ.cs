/*
 * Attached to each gizmo axis handle. On press, a selected handle starts a transform and disables
 * camera control. While dragging past 2 pixels, it asks CoordinateAxis for a direction, angle or
 * scale for the current CurSelector and raises OnTransBehaviour with it. Release resets the
 * selection flags, camera control and input hold on every instance. The remaining helpers place,
 * orient and draw the handle's axis line relative to its parent gizmo.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using UnityEngine.EventSystems;

/// <summary>
/// 坐标系 X Y Z
/// 选择弹起
/// </summary>
public class CoordinateXYZ: MonoBehaviour
{
    /// <summary>
    /// Raised with a payload whose type depends on the mode: a string "coords_" plus the handle
    /// name for move, a float angle for rotate, and a Vector3 scale for scale.
    /// </summary>
    public static event AProc<object, Vector3> OnTransBehaviour;
    Color yello = new Color(0.96f, 0.76f, 0.02f);
    /// <summary>
    /// Static, so it is shared by every handle and by CoordinateAxis, which sets and clears it.
    /// </summary>
    public static bool XYZIsselected = false;
    Camera cam;
    List<Vector3> oridata = new List<Vector3>();
    Vector3 startpos;
    GameObject m_collider;
    GameObject xyz_obj;
    GameObject xyz;

    // 缩放
    float initvalue;
    float prevalue;
    DrawLines dl;
    public Color oricolor;
    public bool isselected = false;
    /// <summary>
    /// Chooses the operation for every handle. It is separate from CoordinateAxis.Selectedor, so
    /// the two are set independently.
    /// </summary>
    public static SelectType CurSelector; // 当前对象的轴操作  XYZ
    Vector3 screentoworldpoint;
    bool isscheme2oper;

    void Awake()
    {
        if (!xyz)
        {
            // The parent object is taken as the gizmo root.
            xyz = transform.parent.gameObject;
        }
    }

    void Start()
    {
        xyz_obj = transform.GetChild(0).gameObject;
        // The colour of the first child is saved so that unselected handles can be reset to it on
        // each press.
        oricolor = xyz_obj.GetComponent<MeshRenderer>().material.color;

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (isselected)
            {
                startpos = Input.mousePosition;
                DataManager.EnableCameraControl(false);
                (GameobjectManager.Furniture as ITransenable).TransProc();
            }
            else
            {
                CoordinateAxis.SetSelectColor(this.gameObject, oricolor);
            }
        }

        if (isselected)
        {
            // Lets CoordinateAxis capture and restore the scale-drag snapshot, but only from the
            // selected handle.
            CoordinateAxis.Update();
        }
        if (Input.GetMouseButton(0) && isselected)
        {
            // The 2-pixel threshold from the press point keeps a plain click from starting a
            // transform.
            if (Vector3.Distance(startpos, Input.mousePosition) >= 2)
            {
                // While dragging a handle on layer 28, the furniture's Objout.forbit is cleared.
                if (gameObject.layer == 28) //墙上的物体（画框）拖动
                {
                    (GameobjectManager.Furniture as ITransenable).Objout.forbit = false;   //不可彈出
                }

                switch (CurSelector)
                {
                    case SelectType.move:
                        OnMove();
                        break;
                    case SelectType.rotate:
                        OnRotate();
                        break;
                    case SelectType.scale:
                        OnScale();
                        break;
                    default:
                        break;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            DataManager.EnableCameraControl(true);
            // Group items keep their Objout.forbit as it is; every other item gets it set back on
            // release.
            if (!(GameobjectManager.Furniture is GroupsItem))
            {
                (GameobjectManager.Furniture as ITransenable).Objout.forbit = true;   //可彈出
            }
            GameobjectManager.Forbit = false;
            XYZIsselected = false;
            isselected = false;
            startpos = Vector3.zero;
            InputManager.Instance.Hold = false;  ////选中高亮了
        }
    }
    void OnScale()
    {
        Vector3 ret = CoordinateAxis.OnScale();
        // A zero vector means the mouse did not move in world space, so no event is raised.
        if (ret == Vector3.zero)
        {
            return;
        }

        Vector3 _dir = Vector3.one * 2;
        OnTransBehaviour(ret, _dir); //变换
    }

    void OnRotate()
    {
        Vector3 _dir = Vector3.one;
        // The event receives the absolute angle, which is the current angle plus this frame's
        // step.
        float axis = CoordinateAxis.OnRotate();
        axis = (GameobjectManager.Furniture as FurnitureItem).objrotate.curangle + axis;
        OnTransBehaviour(axis, _dir); //变换
    }

    void OnMove()
    {
        CoordinateAxis.OnMove();
        OnTransBehaviour("coords_" + this.name, CoordinateAxis.dir); //变换
    }
    private void OnDisable()
    {
        // Leaves camera control and input hold released even if the handle is disabled mid-drag.
        DataManager.EnableCameraControl(true);
        GameobjectManager.Forbit = false;
        XYZIsselected = false;
        InputManager.Instance.Hold = false;  ////选中高亮了
    }

    #region  creat coordinate system

    Vector3[] SetXYZRect(float length)
    {
        // Three segment pairs from the gizmo origin, along world +x, +y and -z, each of the given
        // length.
        Vector3 start = xyz.transform.position;

        Vector3[] points = new Vector3[6];
        points[0] = Vector3.zero + start;
        points[1] = new Vector3(length, 0, 0) + start;
        points[2] = Vector3.zero + start;
        points[3] = new Vector3(0, length, 0) + start;
        points[4] = Vector3.zero + start;
        points[5] = new Vector3(0, 0, -length) + start;
        return points;
    }
    #endregion
    #region 设置位置

    // 设置箭头位置
    float SetArrowPos(Bounds bounds, string axis)
    {
        float lenmax = 0f;
        float pos = lenmax * 0.5f + 0.6f;
        return pos;
    }

    void SetXYZPos()
    {
        CoordManager.UpdataCoordinate();
    }
    /// <summary>
    /// 箭头自动对位
    /// </summary>
    void SetArrowPos()
    {
        Bounds bounds;
        bounds =new Bounds();

        Vector3 localpos = transform.localPosition;

        if (this.name == "x")
        {
            localpos.x = SetArrowPos(bounds, "x");
            transform.localPosition = localpos;
        }
        else if (this.name == "y")
        {
            localpos.z = SetArrowPos(bounds, "y");
            transform.localPosition = localpos;
        }
        else if (this.name == "z")
        {
            localpos.y = SetArrowPos(bounds, "z");
            transform.localPosition = localpos;
        }
    }

    /// <summary>
    /// 坐标轴自动朝向
    /// </summary>
    void AutoForward()
    {
        // The y handle turns horizontally toward the camera, and toward world right in the top and
        // bottom views.
        if (this.name == "y")
        {
            if (Main.CurState == ViewState.VTopView || Main.CurState == ViewState.VBottomView)
            {
                transform.forward = Vector3.right;
            }
            else
            {
                Vector3 campos = cam.transform.position;
                campos.y = transform.position.y;
                transform.forward = campos - transform.position;
            }
        }
        else if (this.name == "x" || this.name == "z")
        {
            Vector3 campos = cam.transform.position;

            Vector3 campos2xyz = campos - xyz.transform.position;
            // An angle of 45 to 135 degrees from world up means the camera is roughly level. The
            // handle then takes its side-facing rotation, unless its up axis lies within 15
            // degrees of the camera direction, in which case it returns to the default.
            float an = Vector3.Angle(Vector3.up, campos2xyz);
            
            if (an >= 45 && an <= 135) //看向侧视图时，反转90度面朝自己
            {
                float angleRange = 15f;
                transform.localEulerAngles = this.name == "x" ? new Vector3(90, 0, 90) : new Vector3(0, 90, -180);
                campos.y = transform.position.y;
                campos2xyz = campos - transform.position;
                float tmpan = Vector3.Angle(transform.up, campos2xyz);
                if (tmpan < angleRange || tmpan > (180 - angleRange))
                {
                    transform.localEulerAngles = this.name == "x" ? new Vector3(00, 0, 90) : new Vector3(0, 0, -180);
                }
            }
            else
            {
                if (this.name == "x")
                {
                    transform.localEulerAngles = new Vector3(00, 0, 90);
                }
                if (this.name == "z")
                {
                    transform.localEulerAngles = new Vector3(00, 0, -180);
                }
            }
        }
    }

    #endregion
    #region 绘制线
    void DrawLineInit()
    {
        // The line length is the handle's distance from the gizmo origin, and the width scales
        // with it. For example, a distance of 2 gives a width of 0.03.
        float dis = Vector3.Distance(transform.position, xyz.transform.position);

        Vector3[] V3A = SetXYZRect(dis);

        if (!GetComponent<DrawLines>())
        {
            dl = gameObject.AddComponent<DrawLines>();
            dl.type = 1;
        }
        dl.linewidth = 0.015f * dis;
        dl.linecolor = oricolor;
       
        if (this.name == "x")
        {
            dl.RectPoints1(new Vector3[] { V3A[0], V3A[1] });
        }
        else if (this.name == "y")
        {
            dl.RectPoints1(new Vector3[] { V3A[2], V3A[3] });
        }
        else if (this.name == "z")
        {
            dl.RectPoints1(new Vector3[] { V3A[4], V3A[5] });

        }
    }
    #endregion

    Vector3 GetScreenToWorldpoint(Vector3 mousepos)
    {
        // Projects at this handle's own depth, unlike CoordinateAxis, which uses the selected
        // handle.
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
        pos = mousepos + new Vector3(0.0f, 0.0f, pos.z);
        return Camera.main.ScreenToWorldPoint(pos);
    }

    void SetSelectColor(Color color)
    {
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (var meshRenderer in meshRenderers)
        {
            if (meshRenderer.gameObject != gameObject)
            {
                meshRenderer.material.color = color;
            }
        }
    }
}
