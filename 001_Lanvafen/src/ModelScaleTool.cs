/*
 * Stretches a skinned model to a requested size and freezes the result into static meshes. Awake
 * records the starting local positions of the named anchor and bone nodes. Start bakes once at the
 * original size, which also stores the box collider's base centre. After that, any localScale
 * other than one or (-1,1,1) is read in LateUpdate as a resize request. RefreshSkinnedMesh turns
 * it into per-axis offsets, moves the bones and resets the scale; UpdataBakeMesh then places the
 * anchors, rebakes the meshes and refits the collider, and PlayAnimation tweens the collected _A.
 * nodes using the last offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 模型缩放工具
/// </summary>
public class ModelScaleTool : MonoBehaviour
{
    /// <summary>
    /// 旧骨骼节点坐标
    /// </summary>
    private Dictionary<string, Vector3> oldPos = new Dictionary<string, Vector3>();
    /// <summary>
    /// 旧骨骼节点角度
    /// </summary>
    private Dictionary<string, Vector3> oldEulerAngles = new Dictionary<string, Vector3>();
    /// <summary>
    /// 平移轴
    /// </summary>
    private Vector3 oldAxis;
    /// <summary>
    /// 是否收起
    /// </summary>
    private bool isAnimation = false;
    /// <summary>
    /// 碰撞盒初始位置
    /// </summary>
    private Vector3 oldColliderPos;
    /// <summary>
    /// 避免控制过快，覆盖
    /// </summary>
    private bool animationIsOk = true;
    /// <summary>
    /// 动画对象列表
    /// </summary>
    private List<Transform> animationObjs = new List<Transform>();
    /// <summary>
    /// 模型尺寸
    /// </summary>
    private Vector3 size = Vector3.zero;
    /// <summary>
    /// 动画移动速度
    /// </summary>
    public float speed = 1;

    void Awake()
    {
        // Each recorded name must be unique under this object, since Dictionary.Add throws on a
        // repeated key. The six anchors (_LA to _BA) also keep their rotation, while the bones (_L
        // to _B) and the _A. nodes keep only their position.
        var tempTs = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in tempTs)
        {
            string name = item.name;
            if (name.Equals("_LA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }
            else if (name.Equals("_RA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }
            else if (name.Equals("_UA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }
            else if (name.Equals("_DA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }
            else if (name.Equals("_FA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }
            else if (name.Equals("_BA"))
            {
                oldEulerAngles.Add(name, item.localEulerAngles);
                oldPos.Add(name, item.localPosition);
            }

            else if (name.Equals("_L"))
                oldPos.Add(name, item.localPosition);
            else if (name.Equals("_R"))
                oldPos.Add(name, item.localPosition);
            else if (name.Equals("_U"))
                oldPos.Add(name, item.localPosition);
            else if (name.Equals("_D"))
                oldPos.Add(name, item.localPosition);
            else if (name.Equals("_F"))
                oldPos.Add(name, item.localPosition);
            else if (name.Equals("_B"))
                oldPos.Add(name, item.localPosition);
            else if (name.StartsWith("_A."))
                oldPos.Add(name, item.localPosition);
        }
    }
    /// <summary>
    /// 是否有可动画关节
    /// </summary>
    public bool GetCodeAnimation()
    {
        // Returns true once UpdataBakeMesh has collected at least one _A. node, which first
        // happens in Start.
        if (animationObjs.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 更新碰撞盒
    /// </summary>
    void UpdateCollider()
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        // A zero size means no resize has happened yet, as in Start's call, so the current centre
        // is stored as the base. Later calls rebuild from that base.
        if (size.Equals(Vector3.zero))
        {
            if (collider)
            {
                oldColliderPos = collider.center;
            }
        }
        else
        {
            if (collider)
            {
                // The collider swaps y and z: with size (3, 2, 3) and oldAxis.y 0.5 it becomes (3,
                // 3, 2). Its centre rises 0.5 on z, half the height growth, so the bottom face
                // keeps its place.
                collider.center = new Vector3(oldColliderPos.x,oldColliderPos.y,oldColliderPos.z + oldAxis.y);
                collider.size = new Vector3(size.x, size.z, size.y);
            }
        }
    }

    void LateUpdate()
    {
        // The scale acts as a one-shot request. RefreshSkinnedMesh resets it to one or (-1,1,1),
        // so the rebuild runs once per change rather than every frame.
        if (transform.localScale != Vector3.one && transform.localScale != new Vector3(-1,1,1))
        {
            RefreshSkinnedMesh(this.gameObject);
        }   
    }
    /// <summary>
    /// 收起骨骼
    /// </summary>
    public void PlayAnimation()
    {
        // This blocks a new toggle while tweens from the last one are still running. With no _A.
        // nodes, no tween starts, so the flag stays false and later calls return here.
        if (!animationIsOk)
        {
            return;
        }
        animationIsOk = false;
        // When isAnimation is true, the offsets are applied as read. When it is false, the same
        // offsets are negated, which moves each node back.
        isAnimation = !isAnimation;

        Vector3 axis = oldAxis;
        if (!isAnimation)
        {
            axis = -oldAxis;
        }
        for (int i = 0; i < animationObjs.Count; i++)
        {
            var item = animationObjs[i];
            // The side is the text between the first and second dot, and the amount is the text
            // between the first and second '-'. For "_A.L-0.4", the side is "L-0" and the amount
            // is 0.4.
            string name = item.name.Split('.')[1];
            float widthOrHeigth = float.Parse(item.name.Split('-')[1]);
            float time = 0;
            if (!isAnimation)
            {
                widthOrHeigth = -widthOrHeigth;
            }   
            var tempPos = item.localPosition;

            // With oldAxis.x 0.5 and "_A.L-0.4", the first toggle moves the node +0.9 on local x
            // and the next moves it -0.9. U uses twice axis.y, and names starting with another
            // letter get no offset.
            if (name.StartsWith("R"))
            {
                item.localPosition -= new Vector3( axis.x + widthOrHeigth, 0, 0);
                time = (oldAxis.x + widthOrHeigth) / widthOrHeigth * speed;
            }
            else if (name.StartsWith("L"))
            {
                item.localPosition += new Vector3(axis.x + widthOrHeigth, 0, 0);
                time = (oldAxis.x + widthOrHeigth) / widthOrHeigth * speed;
            }
            else if (name.StartsWith("U"))
            {
                item.localPosition += new Vector3(0, 0, axis.y * 2 + widthOrHeigth);
                time = (oldAxis.y * 2 + widthOrHeigth) / widthOrHeigth * speed;               
            }
            else if (name.StartsWith("F"))
            {
                item.localPosition -= new Vector3(0, axis.z + widthOrHeigth, 0);
                time = (oldAxis.z + widthOrHeigth) / widthOrHeigth * speed;                
            }
            else if (name.StartsWith("B"))
            {
                item.localPosition += new Vector3(0, axis.z + widthOrHeigth, 0);
                time = (oldAxis.z + widthOrHeigth) / widthOrHeigth * speed;
                
            }
            // The offset is applied only to read the world target and is then undone, because
            // DOMove works in world space. Each tween takes one second, and whichever finishes
            // first re-enables PlayAnimation.
            var tempLocPos =  item.position;
            item.localPosition = tempPos;
            item.DOMove(tempLocPos, 1).Play().OnComplete(() => { animationIsOk = true; });            
        }
    }

    void Start()
    {
        // Baking at zero offset restores the anchors and collects the _A. nodes. With size still
        // zero, it also stores the collider's base centre.
        UpdataBakeMesh(Vector3.zero);
    }

    /// <summary>
    /// 更新刷新网格
    /// </summary>
    /// <param name="axis"></param>
    void UpdataBakeMesh(Vector3 axis)
    {
        var tempTs = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in tempTs)
        {
            string name = item.name;
            // Anchors are set from their recorded positions rather than moved from the current
            // ones, so repeated rebakes do not add up. Opposite anchors move by the same amount in
            // opposite directions.
            if (name.Equals("_LA"))
            {
                item.localPosition = oldPos[name] + new Vector3(axis.x, 0, 0);
                item.localEulerAngles = oldEulerAngles[name];
                // The countdown reads childCount once at the start. Clones that BakeMesh appends
                // land at the end and are not visited, and the deferred Destroy keeps indices
                // stable during the loop.
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.Equals("_RA"))
            {
                item.localPosition = oldPos[name] - new Vector3(axis.x, 0, 0);
                item.localEulerAngles = oldEulerAngles[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.Equals("_UA"))
            {
                item.localPosition = oldPos[name] + new Vector3(0, axis.y, 0);
                item.localEulerAngles = oldEulerAngles[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.Equals("_DA"))
            {
                item.localPosition = oldPos[name] - new Vector3(0, axis.y, 0);
                item.localEulerAngles = oldEulerAngles[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.Equals("_FA"))
            {
                item.localPosition = oldPos[name] + new Vector3(0, 0, axis.z);
                item.localEulerAngles = oldEulerAngles[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.Equals("_BA"))
            {
                item.localPosition = oldPos[name] - new Vector3(0, 0, axis.z);
                item.localEulerAngles = oldEulerAngles[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));
                }
            }
            else if (name.StartsWith("_A."))
            {
                item.localPosition = oldPos[name];
                for (int i = item.childCount - 1; i >= 0; i--)
                {
                    BakeMesh(item.GetChild(i));

                }
                animationObjs.Add(item);
            }
        }
        //刷新描边物体
        var highlightComponent = this.gameObject.GetComponentInParent<HighlightableObject>();
        // GetComponentInParent searches this object and its parents. The renderers beneath were
        // just replaced, so the highlight materials are rebuilt.
        if (highlightComponent)
        {
            highlightComponent.ReinitMaterials();
        }

        UpdateCollider();
    }
    /// <summary>
    /// 更新骨骼蒙皮
    /// </summary>
    /// <param name="obj"></param>
    void RefreshSkinnedMesh(GameObject obj)
    {
        // A negative x scale marks a mirrored model. The mirror is removed for the calculation and
        // put back as (-1,1,1) at the end.
        bool flip = false;
        if (obj.transform.localScale.x < 0)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x,
          obj.transform.localScale.y, obj.transform.localScale.z);
            flip = true;
        }
        Vector3 scale = new Vector3(obj.transform.localScale.x,
            obj.transform.localScale.z, obj.transform.localScale.y);
        obj.transform.localScale = Vector3.one;

        // The first child's name must hold the base size as three '_'-separated numbers, so
        // "2_1_3" gives (2, 1, 3). With localScale (1.5, 1, 2), scale is (1.5, 2, 1), size is (3,
        // 2, 3) and boneAxis, half the growth, is (0.5, 0.5, 0).
        var names = obj.transform.GetChild(0).name.Split('_');
        Vector3 initialSize = new Vector3(float.Parse(names[0]), float.Parse(names[1]), float.Parse(names[2]));
        var renders = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Bone offsets are boneAxis divided by 0.375, so a boneAxis.x of 0.5 moves _L and _R by
        // about 1.33 local units each.
        float xyOrZ = 0.375f;
        size = new Vector3(scale.x * initialSize.x, scale.y * initialSize.y, scale.z * initialSize.z);
        Vector3 boneAxis = (size - initialSize) / 2;
        oldAxis = boneAxis;
        List<Transform> bones = new List<Transform>();
        foreach (var render in renders)
        {
            var tempBoneArr = render.bones;
            for (int i = 0; i < tempBoneArr.Length; i++)
            {
                // Renderers can share bones, and the list makes each bone get set only once.
                if (bones.Contains(tempBoneArr[i]))
                {
                    continue;
                }

                string currentName = tempBoneArr[i].name;
                if (currentName.Equals("_L"))
                {
                    tempBoneArr[i].localPosition = oldPos[currentName] + new Vector3(boneAxis.x / xyOrZ, 0, 0);
                }
                else if (currentName.Equals("_R"))
                {
                    tempBoneArr[i].localPosition = oldPos[currentName] - new Vector3(boneAxis.x / xyOrZ, 0, 0);
                }
                else if (currentName.Equals("_U"))
                {
                    // _D returns to its recorded place while _U moves twice the half-growth, so
                    // the whole height change goes to the top.
                    tempBoneArr[i].localPosition = oldPos[currentName] + new Vector3(0, 0, boneAxis.y / xyOrZ * 2);
                }
                else if (currentName.Equals("_D"))
                {
                    tempBoneArr[i].localPosition = oldPos[currentName];
                }
                else if (currentName.Equals("_F"))
                {
                    tempBoneArr[i].localPosition = oldPos[currentName] - new Vector3(0, boneAxis.z / xyOrZ, 0);
                }
                else if (currentName.Equals("_B"))
                {
                    tempBoneArr[i].localPosition = oldPos[currentName] + new Vector3(0, boneAxis.z / xyOrZ, 0);
                }
                bones.Add(tempBoneArr[i]);
            }

        }
        // The anchors use boneAxis unscaled, while the bones above used it divided by 0.375.
        UpdataBakeMesh(boneAxis);
        if (flip)
        {
            obj.transform.localScale = new Vector3(-1,
          1, 1);
        }

    }
    /// <summary>
    /// 烘焙蒙皮
    /// </summary>
    /// <param name="target"></param>
    void BakeMesh(Transform target)
    {
        // 销毁残留
        if (target.name.EndsWith("(Clone)"))
        {
            // A "(Clone)" object is the baked copy from an earlier pass. Destroy removes it at the
            // end of the frame.
            Destroy(target.gameObject);
        }
        // includeInactive is needed because a source that was baked before was hidden at the end
        // of this method.
        var render1 = target.GetComponentInChildren<SkinnedMeshRenderer>(true);
        if (!render1)
        {
            return;
        }
        // 复制用来操作
        GameObject obj = GameObject.Instantiate(target.gameObject);
        // The copy sits beside the source under the same anchor. Its "(Clone)" name marks it for
        // removal on the next bake.
        obj.transform.parent = target.parent;
        obj.gameObject.SetActive(true);
        var renders = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var render in renders)
        {
            var mats = render.sharedMaterials; // 复制材质
            GameObject go = render.gameObject; // 目前物体
            Mesh mesh = new Mesh(); // 创建mesh
            // BakeMesh freezes the shape the moved bones give right now. The skinned renderer is
            // removed at once because a GameObject cannot get a MeshRenderer while another
            // Renderer is still on it.
            render.BakeMesh(mesh); // 烘培mesh
            GameObject.DestroyImmediate(render); // 销毁老mesh
            go.AddComponent<MeshRenderer>().sharedMaterials = mats; // 替换材质
            go.AddComponent<MeshFilter>().mesh = mesh; // 生成新mesh
        }
        // The hidden source keeps its skinned mesh and bones, so the next resize can bake from it
        // again.
        target.gameObject.SetActive(false); // 目前物体隐藏
    }
}
