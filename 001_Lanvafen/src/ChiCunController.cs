/*
 * Positions and labels a dimension marker for a wall or an opening: a bar, two end ticks and a
 * TextMesh that shows the length in the configured unit. UpdateInfo and UpdateInfo2 accept either
 * a midpoint or a total length. With a midpoint, they measure from it to a pair of wallVertArray
 * points chosen by ChiCunType; with a total length, they split it evenly. Both feed a private
 * overload that scales the bar, places the ticks, rotates the marker and writes the text.
 * UpdateInfo follows LineDraw's state and UpdateInfo2 follows AreaDraw's. Passing
 * GlobalValue.initVec2 hides the marker.
 */
using UnityEngine;

public class ChiCunController : MonoBehaviour {
    private float lineLength;//房间长度
    private Vector2 midVertex;
    private float angle;
    private Transform leftObj, rightObj, lengthObj;
    public enum ChiCunType
    {
        Inner,//墙内侧
        Outer,//墙外侧
        Mid//墙中线
    }
    public ChiCunType chicunType;
    private Transform m_Transform;
    private TextMesh textMesh;
    /// <summary>
    /// Wall outline points read by index: 0 and 3 for the centre line, 1 and 2 for the inner side,
    /// 4 and 5 for the outer side, so a midpoint-based update needs at least six entries.
    /// </summary>
    public Vector3[] wallVertArray;
    private Vector2 offset;

    // Use this for initialization
    void Awake () {
        // Caches the transform and child parts; the private update returns early while m_Transform
        // is unset, so calls made before Awake do nothing.
        m_Transform = transform;
        leftObj = m_Transform.Find("left");
        rightObj = m_Transform.Find("right");
        lengthObj = m_Transform.Find("length");
        textMesh = GetComponent<TextMesh>();
    }

    void Start() {
        UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunType.Mid);
    }

    public void UpdateInfo(Vector2 midvert, float angle, ChiCunType type) {
        switch (type) {
            case ChiCunType.Inner:
                // Left is the distance from the first vertex to the midpoint and right from the
                // second, so an off-centre midpoint gives unequal halves.
                UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[1]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[2]), midvert), midvert, angle);
                break;
            case ChiCunType.Outer:
                UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[4]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[5]), midvert), midvert, angle);
                break;
            case ChiCunType.Mid:
                UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[0]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[3]), midvert), midvert, angle);
                break;
        }
    }

    /// <param name="midVert">中点坐标</param>
    /// <param name="angle">方向角度</param>
    /// <param name="chicunType">内部或外部。。。</param>
    public void UpdateInfo(float length, Vector2 midVert, float angle, ChiCunType chicunType) {
        // Splits the length evenly, e.g. 4 becomes left 2 and right 2, centring the bar on
        // midVert.
        UpdateInfo(length * 0.5f, length * 0.5f, midVert, angle);
    }

    private void UpdateInfo(float left,float right,Vector2 midVert,float angle) {
        if (!m_Transform)
            return;
        if (midVert == GlobalValue.initVec2) {
            // Parks the marker at local -1000,-1000 instead of disabling it, and keeps the stored
            // length, midpoint and angle from the last update.
            SetPositionXZ(m_Transform, -1000, -1000);
            return;
        }
        lineLength = left + right;
        midVertex = midVert;
        this.angle = angle;
        // While drawing, tick offsets and bar scale equal the real half-lengths; e.g. left 1 and
        // right 3 give a bar of scale 4 shifted to x 1, spanning -1 to 3, with ticks at -1 and 3.
        if (LineDraw.State == DrawState.drawrect || LineDraw.State == DrawState.drawline) {
            //刻度大小
            SetScaleX(lengthObj, lineLength);
            //刻度位置
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left);
            SetPositionX(rightObj, right);
            SetRotationY(m_Transform, angle);
            textMesh.fontSize = 15;
        }
        else{
            SetScaleX(lengthObj, lineLength * 5);
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left * 5);
            SetPositionX(rightObj, right * 5);
            SetRotationY(m_Transform, angle);
        }
        if (LineDraw.State != DrawState.drawline) {
            // Label text is the length times the unit factor, formatted with the unit format and
            // followed by the unit name.
            textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + ConfigHelper.Unit.Unit;
            //中交错开位置
            offset = new Vector2(-0.25f * Mathf.Sin(angle * Mathf.Deg2Rad), 0.25f * Mathf.Cos(angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
        }
        else {
            textMesh.color = GlobalValue.chicunColorInput;//编辑时的尺寸颜色
            offset = new Vector2(-0.15f * Mathf.Sin(angle * Mathf.Deg2Rad), 0.15f * Mathf.Cos(angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
            // Blinking caret: the text gets a trailing bar while cursorTime exceeds 1, and
            // cursorTime is reset to 0 once it passes 2.
            if (LineDraw.cursorTime - 1 > 0) {
                textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + "|";
                if (LineDraw.cursorTime > 2)
                    LineDraw.cursorTime = 0;
            }
            else
                textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
        }
    }

    private Vector3 SetPositionX(Transform t, float x) {
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
        return t.localPosition;
    }

    private Vector3 SetPositionXZ(Transform t, float x,float z) {
        t.localPosition = new Vector3(x, t.localPosition.y, z);
        return t.localPosition;
    }

    private Vector3 SetScaleX(Transform t,float x) {
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
        return t.localScale;
    }

    private void SetRotationY(Transform t,float y) {
        // Tilts the marker 90 degrees about X so it lies flat, then turns it by the negated angle
        // about Y.
        t.localRotation = Quaternion.Euler(new Vector3(90, -y, 0));
    }

    //门窗尺寸修改
    public void UpdateInfo2(Vector2 midvert, float angle, ChiCunType type)
    {
        switch (type)
        {
            case ChiCunType.Inner:
                UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[1]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[2]), midvert), midvert, angle);
                break;
            case ChiCunType.Outer:
                UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[4]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[5]), midvert), midvert, angle);
                break;
            case ChiCunType.Mid:
                UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[0]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[3]), midvert), midvert, angle);
                break;
        }
    }

    public void UpdateInfo2(float length, Vector2 midVert, float angle, ChiCunType chicunType)
    {
        UpdateInfo2(length * 0.5f, length * 0.5f, midVert, angle);
    }

    private void UpdateInfo2(float left, float right, Vector2 midVert, float angle)
    {
        if (!m_Transform)
            return;

        if (midVert == GlobalValue.initVec2)
        {
            SetPositionXZ(m_Transform, -1000, -1000);
            return;
        }

        lineLength = left + right;
        midVertex = midVert;
        this.angle = angle;
        // Same layout as UpdateInfo, but keyed on AreaDraw's state and using font size 13.
        if (AreaDraw.State == DrawAreaState.drawrect || AreaDraw.State == DrawAreaState.drawline)
        {
            //刻度大小
            SetScaleX(lengthObj, lineLength);
            //刻度位置
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left);
            SetPositionX(rightObj, right);
            SetRotationY(m_Transform, angle);
            textMesh.fontSize = 13;
        }
        else
        {
            SetScaleX(lengthObj, lineLength * 5);
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left * 5);
            SetPositionX(rightObj, right * 5);
            SetRotationY(m_Transform, angle);
        }

        // Always appends the unit and uses a smaller 0.05 offset, with no caret handling.
        textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + ConfigHelper.Unit.Unit;
        //中交错开位置
        offset = new Vector2(-0.05f * Mathf.Sin(angle * Mathf.Deg2Rad), 0.05f * Mathf.Cos(angle * Mathf.Deg2Rad));
        m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
    }
}
