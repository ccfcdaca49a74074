/*
 * Serves as the base component attached to each placed model. It holds the model's ids, size,
 * scale and DecorateItem, and routes behaviour requests to virtual hooks that subclasses override.
 * A request enters through ExeBehaviour(ObjBehaviour), which calls Remove, Replace or the
 * parameterless ExeBehaviour, or casts this to a subclass for copy and group actions.
 * Behavice2Command instead calls SetParam<T> so the subclass can build curcommand, then passes
 * that command to the current plan's command manager. SetParam(Vector3, DecorateItem) should run
 * first, because Axis, the compatibility checks and the texture helpers all read decitem.
 */
using UnityEngine; 
using System.Collections; 
using WELDAREX.Extand;
using System;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
/// <summary>
/// 单个模型挂载控制类，用于响应行为请求
/// </summary>
public class BaseItemComponent : MonoBehaviour {
    /// <summary>
    /// Signature for parameterless actions chained onto SwitchBehavious; invoking the delegate runs
    /// every added action in order.
    /// </summary>
    public delegate void OneBehavious();
    /// <summary>
    /// Data record for the model, assigned by SetParam(Vector3, DecorateItem) or by a subclass's
    /// Awake. Most members below read it, so it must be set before they run.
    /// </summary>
    public DecorateItem decitem;

    private Vector3 scale;
    private Vector3 size;
    public ItemType itemtype;
    public string roomid;
    public string itemid = string.Empty;
    public string goodid;
    /// <summary>
    /// TemItemComponent writes the current rotation angle into redoparam after each rotate request.
    /// </summary>
    public object undoparam;
    public object redoparam;
    /// <summary>
    /// Built by a subclass's SetParam&lt;T&gt;. Behavice2Command executes and returns it, and
    /// GetCommand returns it whatever behaviour is asked for.
    /// </summary>
    public ICommand curcommand;
    //动作是否是新的
    public bool isnewcommand = false;

    // b_switch 用于布尔动作切换
    public OneBehavious SwitchBehavious = () => { };
    public bool isswitchapi;
    /// <summary>
    /// Fixed at nine slots. Subclasses write their behaviour target, angle or position, scale,
    /// size, ids and style into it in ItemInit.
    /// </summary>
    object[] obparam = new object[9];
    public object[] Obparam
    {
        get
        {
            return obparam;
        }

        set
        {
            obparam = value;
        }
    }

    public Vector3 Scale
    {
        get
        {
            return scale;
        }

        set
        {
            scale = value;
        }
    }

    public Vector3 Size
    {
        get
        {
            return size;
        }

        set
        {
            size = value;
        }
    }
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    //每个模型的自身初始化行为
    public virtual void ItemInit()
    {
    }

    /// <summary>
    /// 执行限定的行为
    /// </summary>
    public virtual void ExeBehaviour()
    {
    }

    /// <summary>
    /// 执行限定的行为  - Facade 
    /// </summary>
    /// <param name="behaviour">行为限定 /// 
    /// </param>
    /// 
    /// BehaviouProc -> Command包装行为--》 Behaviou
    /// 
    public virtual void ExeBehaviour(ObjBehaviour obetype)
    {
        // Transform actions run the subclass's parameterless ExeBehaviour and then the
        // two-argument overload with an empty parameter. Copy, Group and UnGroup cast this to
        // FurnitureItem or GroupsItem, so they work only on components of those types.
        switch (obetype)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Remove:
                Remove();
                break;
            case ObjBehaviour.Rotate:
            case ObjBehaviour.Mirror:
            case ObjBehaviour.Scale:
            case ObjBehaviour.Trans:
                ExeBehaviour();
                ExeBehaviour(obetype, string.Empty);
                break;
            case ObjBehaviour.Copy:
                ((FurnitureItem)this).CreateCopy();
                break;
            case ObjBehaviour.Group:
                ((GroupsItem)this).CreateGroup();
                break;
            case ObjBehaviour.UnGroup:
                ((GroupsItem)this).DetachGroup();
                break;
            case ObjBehaviour.Replace:
                Replace();
                break;
            case ObjBehaviour.Save:
                break;
            case ObjBehaviour.Undo:
                break;
            default:
                break;
        }

        // Clears the command manager's shared undoredo value after every dispatched request,
        // whichever branch ran.
        CommandManager.undoredo = 0;
    }
    public virtual void ExeBehaviour(ObjBehaviour obetype, object p)
    {
      
     
    }

    /// <summary>
    /// 物理运动行为
    /// </summary>
    /// <param name="behaviour"></param>
    public virtual void PhyExeBehaviour()
    {
    }
    /// <summary>
    /// 移除
    /// </summary>
    public virtual void Remove()
    {
    }

    /// <summary>
    /// 替换
    /// </summary>
    public virtual void Replace()
    {
    }

    //设置参数（通用
    public virtual void SetParam<T>(ObjBehaviour objbehaviour,T result)
    {
    }

    //设置参数（图片来自本地
    public virtual void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        // A null ditem leaves every field unchanged.
        if (ditem != null)
        {
            itemid = ditem.itemid;
            Size = decoratesize;
            decitem = ditem;
            goodid = ditem.itemgoodsid;
            this.Scale = ditem.itemscale;
            itemtype = ditem.itemtype;
            roomid = ditem.itemroomname;
        }
  }

    /// <summary>
    /// 关闭行为，停止挂载行为参数
    /// </summary>
    public virtual void OnDisable()
    {
       
    }


    public virtual void SwitchProc()
    {

    }



    /// <summary>
    /// The type argument is ignored and result is unboxed straight to Vector3, so any other boxed
    /// type throws InvalidCastException. The new scale is written to the data record first and then
    /// copied into Scale.
    /// </summary>
    public void SetParam<T>(object result)
    {
        decitem.itemscale = (Vector3)result;
        this.Scale = decitem.itemscale;
    }

    public void SaveParam()
    {
        if (decitem != null)
        {
            // The save runs through Common.Coroutine rather than inline; nothing happens while
            // decitem is null.
            Common.Coroutine(() =>
            {
                decitem.SaveParam();
            });
        }
    }

    /// <summary>
    /// 行为变换成Command 并挂载到Command管理器
    /// "Parameter" 设置行为参数， "Command"行为包装， "CommandEx"行为扩展【1.自身拓展2.界面CommandUI】
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objbehaviour"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public Command Behavice2Command<T>(ObjBehaviour objbehaviour, T result)
    {
        // The flag is raised before SetParam, so the subclass sees it while it builds curcommand.
        isnewcommand = true;
        this.SetParam(objbehaviour, result);
        // Executes whatever SetParam left in curcommand; if that is not a Command, the as cast
        // yields null for both the call and the return value.
        Common.CurPlan.commandmanager.ExeBehavious(curcommand as Command);
        return curcommand as Command;
    }

    //获取当前状态限定下的行为轴
    public Vector3 Axis
    {
        get
        {
            // Converts the item's world direction into this transform's local space. When
            // Common.CompatibleProgress(2, decitem) holds, the stored itemdir is converted
            // instead. For example, a direction equal to the transform's world up gives local
            // (0,1,0).
            Vector3 axis = decitem.GetItemDir();
            Vector3 lax = Vector3.up;//转为局部坐标
            lax = base.transform.InverseTransformDirection(axis);
            if (Common.CompatibleProgress(2, decitem))
            {
                lax = base.transform.InverseTransformDirection(decitem.itemdir);
            }
            return lax;
        }
    }

    public ICommand GetCommand(ObjBehaviour objbehaviour)
    {
        return curcommand;
    }

    public float GetEulerAngles(Vector3 axis)
    {
        Vector3 angles = ExVector.Mul(base.transform.localEulerAngles, axis);
        return angles.x + angles.y + angles.z;
    }

    public IEnumerator MaterialTrans(Vector2 offset)
    {
        // Waits one frame before applying the offset. The offset is then folded into itempos
        // through ExVector.V2TV3 and set on the material, which expects decitem to be a
        // TextureItem.
        yield return null;
        decitem.itempos = ExVector.V2TV3(decitem.itempos, offset, 1);
        (decitem as TextureItem).itemmat.mainTextureOffset = offset;
    }

    //平铺中替代材质参数
    public void TextureRotate(float angle, GameObject go)
    {
        // Stops the accumulated angle in itempos.z from growing past 360 by resetting it to 0;
        // exactly 360 is kept. The position is then copied into relativepos before the UV
        // rotation.
        if (decitem.itempos.z > 360)
            decitem.itempos.z = 0;
        decitem.relativepos = decitem.itempos;
        Common.RotateUV(go, angle);
    }

    /// <summary>
    /// 判断版本兼容
    /// </summary>
    /// <param name="version">版本类型</param>
    /// <returns></returns>
    public bool CompatibleProgress(int version)
    {
        // Both cases use the text after the first ';' in the item's param string. Case 1 only
        // checks that this text is non-empty, and any unknown version returns false. For example,
        // "a;b" gives "b" (true), while "a" or "a;" gives false.
        switch (version)
        {
            case 1:
                string param = decitem.Decodata.param;
                if (param != null && param.Contains(";"))
                {
                    param = param.Split(new char[] { ';' })[1];
                }
                else
                {
                    param = string.Empty;
                }
                if (string.IsNullOrEmpty(param))
                    return false;
                return true;
            case 2:
                // Prefers the param of the item DataManager holds under this id, and falls back to
                // the item's own data when none is found.
                if (DataManager.GetAItem(decitem.itemid) == null)
                    param = decitem.Decodata.param;
                else
                    param = DataManager.GetAItem(decitem.itemid).Param;
                if (!string.IsNullOrEmpty(param) && param.Contains(";"))
                {
                    param = param.Split(new char[] { ';' })[1];
                }
                else return false;

                // Returns whatever Common.TimestampComparison reports for the extracted text
                // against the fixed timestamp string.
                return Common.TimestampComparison(param, "2018,9,13,16,0,0");
            default:
                return false;
        }
    }
}
