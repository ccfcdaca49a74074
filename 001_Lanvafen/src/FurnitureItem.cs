/*
 * FurnitureItem is a placed piece of furniture that wraps its transform in rotate, scale,
 * translate, keep-inside and keep-out helpers and turns edit requests into undoable commands.
 * Awake builds the rotate and scale helpers, plus keep-inside when there is a collider or layer
 * 22. Start then adds translate and keep-out, except for skirting, shade-horn and window items,
 * and ItemInit1 syncs scale and bounds. SetParam(decoratesize, ditem) applies the stored scale and
 * angle at placement and collects the actions SwitchBehavious runs. SetParam<T> dispatches each
 * behaviour, mostly through BehaviourRespond, which builds curcommand from undoparam and
 * redoparam. ExeBehaviour then runs the helpers, keeps the item inside its room, and
 * RangeDetection recomputes whether the footprint leaves the room bound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using WELDAREX.Extand;

public class FurnitureItem : BaseItemComponent, ITransenable, IAnimationbility
{
    public GameobjectRotateBehavious objrotate;
    GameobjectScaleBehavious objscale;
    GameobjectTransBehavious objtrans;
    public GameobjectKeepInsideBehavious objinside;
    public GameobjectKeepoutBehavious objout;
    ObjBehaviour objbehaviour;
    public GameobjectKeepoutBehavious Objout { get => objout; set => objout = value; }

    /// <summary>
    /// Set only in SetParam(decoratesize, ditem): 1 when the object's right axis lies along world
    /// ±z, otherwise 2; stays 0 when there is no scale helper.
    /// </summary>
    int obj_scale_first_state = 0;  //初值为零，=1则绕z轴对称镜像，=2则绕local-x轴对称镜像



    private AnimationManager dooranim;
    /// <summary>
    /// Unity's bool check on this makes the getter return null once the component is destroyed;
    /// assignments are ignored.
    /// </summary>
    public GameObject animob { get {
            if (this)
                return gameObject;
            else
                return null;
        } set { } }
    private void Awake()
    {
        objrotate = new GameobjectRotateBehavious(transform);
        objrotate.BehaviceCallBack += RotateCB;
        objscale = new GameobjectScaleBehavious(transform);
        // Only collider objects or layer 22 objects get a keep-inside helper, so every later use
        // of objinside checks it for null.
        if (GetComponent<Collider>() || gameObject.layer == 22)
            objinside = new GameobjectKeepInsideBehavious(transform);
    }

    private void OnEnable()
    {
        // TemItemComponent has its own Awake and makes objrotate only in Start.
        if (objrotate == null)
            return;
        // Removing before adding keeps RotateCB subscribed once, since Awake already subscribed it
        // and OnEnable can run again on each re-enable.
        objrotate.BehaviceCallBack -= RotateCB;
        objrotate.BehaviceCallBack += RotateCB;
    }

    private void Start()
    {
        // These three item types get no translate or keep-out helper, so objtrans and objout stay
        // null for them and later calls skip them.
        if (itemtype != ItemType.im_skirting && itemtype != ItemType.im_shadehorn && itemtype != ItemType.im_window)
        {
            objtrans = new GameobjectTransBehavious(transform);
            objout = new GameobjectKeepoutBehavious();
        }
        ItemInit1();
    }
    public override void OnDisable()
    {
        // The decoration hidden here is shown again by ItemInit1.
        if (decitem is IEnableHidden)
        {
            (decitem as IEnableHidden).Hide();
        }
        if (objout != null)
        {
            objout.Disable();
        }

        objrotate.BehaviceCallBack -= RotateCB;
    }
    /// <summary>
    /// 包含了对Obparam数据域的初始化
    /// </summary>
    public override void ItemInit()
    {
        // Slot layout: 0 target kind, 1 angle, 2 scale, 3 size, 5 item id, 6 style id, 7 fittings
        // list, 8 switchable flag; slot 4 is not set here.
        Obparam[0] = BehaviourTarget.Object;
        Obparam[1] = objrotate == null ? 0f : objrotate.curangle;
        // A mirrored scale is reported with x made positive, e.g. (-1.2, 1, 1) becomes (1.2, 1,
        // 1).
        Obparam[2] = Scale.x < 0f ? Scale.Mul(new Vector3(-1, 1, 1)) : Scale;
        Obparam[3] = Size;
        Obparam[5] = this.decitem.itemid;
        Obparam[6] = this.decitem.styleid;
        Obparam[7] = this.decitem.Decodata.fittingslist;
        Obparam[8] = isswitchapi;

        // Checked in order: light first, then skirting or shade-horn, then layer 22 split by the
        // "Group" tag; anything else stays Object.
        if (decitem.IsLight())
        {
            Obparam[0] = BehaviourTarget.Light;
            DataManager.TriggerLightEvent(decitem.itemid, 6);          
        }
        else if (decitem.itemtype == ItemType.im_skirting || decitem.itemtype == ItemType.im_shadehorn)
        {
            Obparam[0] = BehaviourTarget.Skirting;
        }
        else if (this.gameObject.layer == 22)
        {
            if (this.gameObject.tag == "Group")
            {
                Obparam[0] = BehaviourTarget.Group;
            }
            else
            {
                Obparam[0] = BehaviourTarget.MultipleChoice;
            }
        }
        // RangeDetection runs as a coroutine, so forbit is updated no earlier than the next frame.
        Common.Coroutine(RangeDetection(() => { }));    //要放在新家具uix等进入CacheList之前
        ItemInit1();
    }
    /// <summary>
    /// Runs the helper for the requested behaviour (Mirror and Scale share objscale), then
    /// refreshes edge points, room containment, keep-out and the range check.
    /// </summary>
    public override void ExeBehaviour(ObjBehaviour obetype, object p)
    {
        switch (obetype)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Trans:
                if (objtrans != null)
                {
                    objtrans.ExecuteBehavious();
                }
                break;
            case ObjBehaviour.Rotate:
                if (objrotate != null)
                {
                    objrotate.ExecuteBehavious();
                }
                break;
            case ObjBehaviour.Mirror:
            case ObjBehaviour.Scale:
                if (objscale != null)
                {
                    objscale.ExecuteBehavious();
                }
                break;
            case ObjBehaviour.Create:
                break;
            case ObjBehaviour.ChangeRoom:
                break;
        }
        Singleton<FurnitureEditModel>.Instance.UpdateDrawingEdgePoint();
        // Room containment applies only to items with a keep-inside helper, in a real room, and
        // not to skirting or shade-horn.
        if (objinside != null && decitem.decorateplan.room.roomtype != RoomsType.DefaultSpace && decitem.itemtype != ItemType.im_skirting && decitem.itemtype != ItemType.im_shadehorn)
        {
            #region  修改内部
            //按住Alt临时关闭内部
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                objinside.forbit = true;
            }
            else
            {
                // When Alt is released after a free move, the bound is read again before
                // containment resumes.
                if (objinside.forbit == true && decitem.decorateplan.room.roomtype != RoomsType.DefaultSpace)
                {
                    objinside.GetBound();
                }
                objinside.forbit = false;
            }
            // While containment is off, the item is reassigned to whichever room holds its
            // position, and the helper is re-initialised with that room's insides.
            if (objinside.forbit)
            {
                //修改房间
                Common.DM.ChangeingRoom(decitem, base.transform.position);
                //添加关联
                if (decitem.decorateplan.room.roomtype != RoomsType.DefaultSpace)
                {
                    objinside.encircle.Init(decitem.decorateplan.room.InSides);
                }
            }
            // objbehaviour holds the last behaviour set by SetParam<T>; the item is pushed back
            // into the room only after a translate and not during a drag.
            if (objbehaviour == ObjBehaviour.Trans && !Singleton<FurnitureEditModel>.Instance.isDrag)
            {
                objinside.ExecuteBehavious();
            }
            // Relative position and room id are refreshed on every call from the room the item
            // belongs to at this point.
            decitem.relativepos = decitem.decorateplan.InCaculateRealPos(base.transform.position);
            roomid = decitem.decorateplan.room.roomname;
            #endregion
        }
        if (objout != null)
        {
            objout.ExecuteBehavious();
        }
        // Run again after the move so forbit reflects the new position.
        Common.Coroutine(RangeDetection(() => { }));    //要放在新家具uix等进入CacheList之前
    }
    /// <summary>
    /// 行为驱动
    /// </summary>
    /// <param name="objbehaviour">电用的行为</param>
    /// <param name="result">传入的值是这个柜子的更新值</param>
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        // Kept so ExeBehaviour knows which behaviour came last.
        this.objbehaviour = objbehaviour;
        if (objbehaviour == ObjBehaviour.Trans)      //Command命令拆分
        {
            // Non-string results move the object directly with "unredo" and build no command; only
            // string results go through BehaviourRespond.
            if (result.GetType() != typeof(string))
            {
                objtrans.ChangeObjParam("unredo", result);
            }
            else
            {
                // Copied before BehaviourRespond clears isnewcommand, so the lambda still knows
                // whether this step starts a new command.
                bool tem = isnewcommand;
                BehaviourRespond(objbehaviour, objtrans.curpos, () =>
                {
                    // Records the position before the move for the keep-out helper.
                    objout.oripos = this.transform.position;
                    string str = (string)(object)result;

                    // "coords" and "Given" strings move to an explicit position (OnAlignment sends
                    // "Given") and refresh containment; any other string is an interactive move.
                    if (str.Contains("coords") || str.Contains("Given"))
                    {
                        objtrans.ChangeObjParam(str);
                        InsideProc("coords");
                    }
                    else
                    {
                        if (decitem.itemtype == ItemType.im_walldecor)  //如果是通过快捷键移动，这里还不成立
                        {
                            ChangeWall();
                            InsideProc(string.Empty);
                        }
                        // In operation scheme 1 with the scheme-2 axis active, the move happens
                        // only outside top and bottom views; otherwise the helper is told whether
                        // this step begins a command.
                        if (Global.OperationScheme == 1 && CoordinateAxis.isscheme2oper)
                        {
                            if (Main.CurState != ViewState.VTopView && Main.CurState != ViewState.VBottomView)
                            {
                                objtrans.ChangeObjParam("scheme2");
                            }
                        }
                        else if (tem)
                        {
                            objtrans.ChangeObjParam(true);
                        }
                        else
                        {
                            objtrans.ChangeObjParam(false);
                        }
                    }

                    if (objinside != null)
                    {
                        // The redo value is the position after room clamping; without a
                        // keep-inside helper redoparam keeps its previous value.
                        redoparam = objinside.GetInsidepos(objtrans.curpos);
                    };
                });
                // Lights and light groups raise light event 5 after a move, where ItemInit raises
                // 6.
                if (decitem.IsLight() || (decitem is GroupItem && (decitem as GroupItem).islightgroup))
                {
                    DataManager.TriggerLightEvent(decitem.itemid, 5);
                }
            }
        }
        else if (objbehaviour == ObjBehaviour.Rotate)
        {
            // Undo keeps the angle before the first step; redo takes the angle after this step.
            BehaviourRespond(objbehaviour, objrotate.curangle, () =>
             {
                 objrotate.ChangeObjParam(result);
                 decitem.itemangle.x = objrotate.curangle; ;    //生成位置
                 //用哪个始终有点问题，还是得用绝对的
                 redoparam = objrotate.curangle;
             });
        }
        else if (objbehaviour == ObjBehaviour.Scale)
        {
            BehaviourRespond(objbehaviour, objscale.scale, () =>
            {
                ScaleProc(result);
                redoparam = objscale.scale;
            });
        }
        else if (objbehaviour == ObjBehaviour.Light)
        {
            // Light changes go straight to the item's light and create no command.
            decitem.itemlight.LightsBehavious(result);
        }
        else if (objbehaviour == ObjBehaviour.ChangeStyle)
        {
            decitem.styleid = (System.String)(object)result;
            decitem.Decodata.styleid = (System.String)(object)result;
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, this.gameObject, decitem.Decodata);
        }
        else if (objbehaviour == ObjBehaviour.ChangeAddOnsStyle) {
            // The found fitting item receives the new style, while the model restyled is this
            // component's gameObject.
            string olddatastr = decitem.GetOldFitting();
            DecorateItem decitemitem = decitem.decorateplan.FindAItem(olddatastr);
            decitemitem.styleid = (System.String)(object)result;
            decitemitem.Decodata.styleid = (System.String)(object)result;
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, this.gameObject, decitemitem.Decodata);
        }
        else if (objbehaviour == ObjBehaviour.Mirror)
        {
            // A mirror is a scale whose x is -1, which ScaleProc reads as a flip of the stored x.
            BehaviourRespond(objbehaviour, objscale.scale, () =>
             {
                 Vector3 mirrorscalevalue = Vector3.one;
                 mirrorscalevalue.x = -1;
                 ScaleProc(mirrorscalevalue);
                 redoparam = objscale.scale;
             });
        }
        else if (objbehaviour == ObjBehaviour.Switch)
        {
            // Switching runs every collected switch action and records an EmptyCommand.
            SwitchBehavious();
            curcommand = new EmptyCommand();
        }
        else if (objbehaviour == ObjBehaviour.Copy)
        {
            BehaviourRespond(objbehaviour, null, () =>
                      {
                          redoparam = null;
                      });
        }
        else if (objbehaviour == ObjBehaviour.Group || objbehaviour == ObjBehaviour.UnGroup)
        {
            BehaviourRespond(objbehaviour, null, () => { redoparam = null; });
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            // The item is flagged recoverable before the Remove command is built.
            decitem.Recoverable = true;
            BehaviourRespond(objbehaviour, null, () =>
            {
                redoparam = null;
            });
        }
    }

    /// <summary>
    /// 初始化放物件过程中的参数
    /// </summary>
    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        // Applies the stored scale and rotation to the placed object, then collects the actions
        // SwitchBehavious will run.
        base.SetParam(decoratesize, ditem);
        roomid = ditem.itemroomname;
        if (objscale != null)
        {
            // Component-wise product: a local scale of (1,1,1) with itemscale (-1,2,1) gives
            // (-1,2,1).
            decitem.itemgameobj.transform.localScale = decitem.itemgameobj.transform.localScale.Mul(decitem.itemscale);
            objscale.ChangeObjParam(decitem.itemscale);
            
            // Abs of the right axis equals forward only when the object's right axis points along
            // world +z or -z.
            if (ExtVector3.Abs(decitem.itemgameobj.transform.right)==Vector3.forward)
            {
                obj_scale_first_state = 1;
            }
            else
            {
                obj_scale_first_state = 2;
            }
        }

        if (objrotate != null)
        {
            objrotate.Axis = this.Axis;
            objrotate.curangle = decitem.itemangle.x;
            objrotate.cureulerangle = decitem.itemangle;
               // With IsWrite, the stored euler angles are applied first, and the extra rotation
               // by curangle is skipped when CompatibleProgress(1, …) holds; without IsWrite,
               // exactly one of the two is applied.
               if (decitem.IsWrite)
            {
                decitem.itemgameobj.transform.localEulerAngles = decitem.itemangle;
                if (!Common.CompatibleProgress(1, decitem))
                {
                    decitem.itemgameobj.transform.Rotate(objrotate.Axis, objrotate.curangle, Space.Self);
                    decitem.itemangle = decitem.itemgameobj.transform.localEulerAngles;

                }
            }
            else
            {
                if (!Common.CompatibleProgress(1, decitem))
                {
                    decitem.itemgameobj.transform.Rotate(objrotate.Axis, objrotate.curangle, Space.Self);
                    decitem.itemangle = decitem.itemgameobj.transform.localEulerAngles;
                }
                else
                {
                    decitem.itemgameobj.transform.localEulerAngles = decitem.itemangle;
                }
            }
        }

        // This callback runs later, so dooranim is still null when isswitchapi is computed just
        // below.
        Common.Coroutine(2, () =>
        {
            // The component may have been destroyed before the delayed callback runs.
            if (!this) return;
           if (base.gameObject.GetComponent<Animation>() && base.gameObject.GetComponent<Animation>().clip)
            {
                // Items with fittings get a multi-part manager played once on trigger; others get
                // a called ping-pong animation.
                if (!string.IsNullOrEmpty(decitem.Decodata.fittingslist))
                {
                    dooranim = new MULAnimationManager(this, animcalltype.entrigger, animmode.once);
                }
                else
                {
                    dooranim = new AnimationManager(this, animcalltype.call, animmode.pingpang);    //在组件上头文件，这一句会延后触发
                }
            }
            if (dooranim != null)
            {
                // The door animation joins the switch actions and marks the item switchable.
                SwitchBehavious += dooranim.PlayAnimation3;
                isswitchapi = true;
            }
        });
        // Read right away, before the delayed callback can set dooranim; a door animation found
        // later is counted there.
        isswitchapi = ElementDataReduction.GetIsElement(decitem.Decodata) ||
            dooranim != null || ((gameObject.GetComponent<ModelScaleTool>() && gameObject.GetComponent<ModelScaleTool>().GetCodeAnimation()));
        // A ModelScaleTool with a code animation adds its animation to the switch actions.
        if (gameObject.GetComponent<ModelScaleTool>() && gameObject.GetComponent<ModelScaleTool>().GetCodeAnimation())
        {
            SwitchBehavious += gameObject.GetComponent<ModelScaleTool>().PlayAnimation;
        }
        if (ElementDataReduction.SwitchElement1(decitem.Decodata, decitem.itemgameobj))
        {
            SwitchBehavious += SwitchElement;
        }
        if (decitem.itemlight != null)
        {
            SwitchBehavious += decitem.itemlight.SwitchLight;
        }

    }

    /// <summary>
    /// SwitchBehavious becomes a no-op so later SwitchProc calls do nothing after removal.
    /// </summary>
    public override void Remove()
    {
        decitem.decorateplan.DeleteAItem(decitem, true);
        SwitchBehavious = () => { };
    }
    public override void SwitchProc()
    {
        SwitchBehavious();
    }
    /// <summary>
    /// 在START中第二次触发的参数命令
    /// </summary>
    private void ItemInit1()
    {
        // Pulls the scale from the item data when there is one.
        if (decitem != null)
        {
            Scale = decitem.itemscale;
        }

        if (objinside != null)
        {
            // Room and bound are re-derived from the current position.
            InsideProc(string.Empty);
           objinside.GetBound();
        }
        if (objout != null)
        {
            // objout is rebuilt on this transform only if Start already created one, so the three
            // excluded item types still have none.
            objout = (new GameobjectKeepoutBehavious(transform));
        }
        if (decitem is IEnableHidden)
        {
            (decitem as IEnableHidden).Show();
        }
    }
    /// <summary>
    /// undoparam is captured only on the first step of a command, while the action updates
    /// redoparam on every step; rotating 0→10→20 gives undo 0 and redo 20. curcommand is rebuilt on
    /// each call.
    /// </summary>
    public void BehaviourRespond(ObjBehaviour objbehaviour, object _undoparam, System.Action action)
    {
        if (isnewcommand)
        {
            undoparam = _undoparam;
            isnewcommand = false;
        }
        action();
        curcommand = CommandManager.CommandFactory(objbehaviour, decitem, roomid, decitem.itemid, undoparam, redoparam);
    }

    private void InsideProc(string param)
    {
        // Room reassignment by position is skipped while the plan is being read.
        if (!decitem.decorateplan.isread)
        {
            Common.DM.ChangeingRoom(decitem, transform.position);
        }
        roomid = decitem.decorateplan.room.roomname;  //这里不能创对象，想一个办法(修改一下房间的创建过程)
        objinside.encircle.Init(decitem.decorateplan.room.InSides);

        // Wall decor in scheme-2 operation is bounded by the room centre and size; everything else
        // uses an upward direction and the room bound.
        if (decitem.itemtype == ItemType.im_walldecor && Global.OperationScheme == 1 && CoordinateAxis.isscheme2oper == true)
        {
            objinside.ChangeObjParam(decitem.decorateplan.room.roomcenter, decitem.decorateplan.room.roomsize);
        }
        else
        {
            //问题：墙饰放到(支持非垂直）的墙上去时不正确
            objinside.dir = Vector3.up;
            objinside.GetBound();  //这样设置范围不太好
            if (decitem.itemtype == ItemType.im_walldecor)
            {
                // Pulls the bound back half the collider depth along the wall direction: itemdir
                // (0,0,1) with collider size (2,1,0.4) lowers boundpos.z by 0.2.
                objinside.boundpos -= decitem.itemdir.Mul(GetComponent<Collider>().bounds.size * 0.5f);
            }
        }
    }
    /// <summary>
    /// 激活实时移动的方法
    /// </summary>
    public void TransProc()
    {
        if (objtrans != null)
        {
            // Marks the translate helper so its next move counts as new.
            objtrans.isnew = true;
        }
    }
    /// <summary>
    /// Accumulates the angle and rotates by the step: curangle 30 with angle 15 stores 45 and
    /// rotates 15.
    /// </summary>
    public void RotateProc(Vector3 axis, float angle)
    {
        objrotate.Axis = axis;
        objrotate.curangle += angle;
        decitem.itemangle.x = objrotate.curangle;    //生成位置
        objrotate.Rotate(angle);
    }

    /// <summary>
    /// Called by the rotate helper; saves and reads the final euler angles back into the item data.
    /// </summary>
    void RotateCB(object t)
    {
        SaveParam();
        decitem.itemangle = decitem.itemgameobj.transform.localEulerAngles;
    }


    /// <summary>
    /// An x of -1 flips the sign of the stored x; any other scale is adopted but keeps an existing
    /// mirror: stored (-1,1,1) with result (2,1,1) gives (-2,1,1). A plain scale whose x is -1 is
    /// therefore treated as a mirror.
    /// </summary>
    void ScaleProc<T>(T result)
    {
        Vector3 scale = (Vector3)(object)result;

        Vector3 temp = decitem.itemscale;

        if (scale.x == -1)
        {
            temp.x *= -1f;
        }
        else
        {
            //GL已经改成左手,所以不需要位移
            if (temp.x < 0f)
            {
                temp = scale.Mul(new Vector3(-1, 1, 1));
            }
            else
            {
                temp = scale;
            }
        }
        
        decitem.itemscale = temp;
       
        Scale = temp;

        objscale.ChangeObjParam(Scale);
    }
    /// <summary>
    /// Clones the item under a new id, loads its model and adds it to the plan at the copy
    /// position; curcommand must be a CopyItemCommand, whose undo value becomes the new id.
    /// </summary>
    public void CreateCopy()
    {
        DecorateItem copyitem = new DecorateItem();
        copyitem = (DecorateItem)decitem.Clone();
        copyitem.itemid = Common.SetID();

        if (decitem.itemtype == ItemType.im_walldecor)
        {
            // Wall decor copies reset their stored position.
            copyitem.itempos = Vector3.zero;
        }
        Vector3 pos = decitem.decorateplan.InCaculateRealPos(CopyObjPos());
        ((CopyItemCommand)curcommand).undoparam = copyitem.itemid;
        // The clone still holds the source's object: the copy loads a model of its own, as a
        // replacement does.
        DataManager.LoadResByDecoData(copyitem.itempath, decitem.decorateplan.planname, copyitem.Decodata, (obj, path) =>
        {
            // When the model fails to load, nothing is added.
            if (obj == null)
            {
                return false;
            }
            copyitem.itemobj = obj;
            copyitem.InitItem(copyitem.itemframe, copyitem.itemangle, true, pos);
            Debug.Log(copyitem.itemid);
            //灯光
            if (decitem.itemlight != null)
            {
                // The copied light takes the copy's id and the source's lighting settings.
                copyitem.itemlight.lightid = copyitem.itemid;
                copyitem.itemlight.CopyLightToCom(decitem.itemlight.lighting);
            }


            decitem.decorateplan.AddItem(copyitem, true);
            return false;
        });
    }

    private Vector3 CopyObjPos()
    {
        Vector3 pos = gameObject.transform.position;
        // A vpos of (100,100,100) is the marker for no set position, so the copy goes to the last
        // pick hit point, which the command keeps for its redo.
        if (((CopyItemCommand)curcommand).vpos == Vector3.one * 100)
        {
            pos = ((CopyItemCommand)curcommand).vpos = PickerManager.Hitpoint;
        }
        else
        {
            pos = ((CopyItemCommand)curcommand).vpos;
        }

        return pos;
    }

    void SwitchElement()
    {
        ElementDataReduction.SwitchElement1(decitem.Decodata.styleid, decitem.itemgameobj);
    }
    void ChangeWall()
    {
        // The wall facing comes from the last pick normal, and the decorate angle restarts at 0.
        decitem.itemdir = PickerManager.Hitnormal;
        decitem.decorateangle = 0f;
        if (decitem is WalldecorItem)
        {
            (decitem as WalldecorItem).ChangeWall();
        }
        if (decitem is GroupItem)
        {
            (decitem as GroupItem).ChangeWall();
        }
    }
    /// <summary>
    /// Exits without touching forbit when the manager, the keep-inside helper or a suitable item
    /// type is missing; in the default space it forces forbit on.
    /// </summary>
    IEnumerator RangeDetection(System.Action act)
    {
        if (!GameobjectManager.Instance || objinside == null || decitem.itemtype == ItemType.im_skirting || decitem.itemtype == ItemType.im_shadehorn)
            yield break;
        if (decitem.decorateplan.room.roomtype == RoomsType.DefaultSpace)
        {
            objinside.forbit = true;  //弊端还是没有界面
            yield break;
        }
        // Waits a frame and then until the rotation finishes, so the collider bounds reflect the
        // final orientation.
        yield return null;
        while (objrotate.doing)
        {
            yield return null;
        }
        // forbit becomes true when any footprint corner lies outside the room bound.
        objinside.forbit = IsOverBound(Bounds2Bound(gameObject.transform.GetComponent<Collider>().bounds), objinside.UpdataBound());
        act();
    }
    /// <summary>
    /// 判断边界是否超出
    /// </summary>
    bool IsOverBound(Bound boundbox, Bound bound)
    {
        Vector3 size = bound.boundsize * 0.5f + Vector3.one * 0.02f;
        // y is zeroed so height plays no part.
        Vector3 pos = bound.boundpos.Mul(new Vector3(1, 0, 1));
        Vector3[] bounds = GetBoundVectors(boundbox);
        for (int i = 0; i < 4; i++)
        {
            Vector3 vector = bounds[i];
            vector = ExtVector3.Abs(vector - pos);
            if (vector.x > size.x || vector.z > size.z)
            {
                return true;
            }
        }
        return false;
    }

    public Vector3[] GetBoundVectors(Bound boundbox)
    {
        Vector3 size = boundbox.boundsize * 0.5f;
        Vector3 pos = boundbox.boundpos.Mul(new Vector3(1, 0, 1));
        Vector3[] vectors = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            // m is +1 for i 0 and 1, and -1 for 2 and 3; n is +1 for i 0 and 3, and -1 for 1 and
            // 2. This gives four corners walked around the box.
            int m = i / 2 == 0 ? 1 : -1;
            int n = i % 3 == 0 ? 1 : -1;
            // Half the size is halved again: size (4,1,2) at (1,0,1) gives (2,0,1.5), (2,0,0.5),
            // (0,0,0.5), (0,0,1.5).
            Vector3 vector = new Vector3(size.x * 0.5f * m, 0, size.z * 0.5f * n) + pos;
            vectors[i] = vector;
        }
        return vectors;
    }
    public Bound Bounds2Bound(Bounds bounds)
    {
        Bound bound = new Bound() { boundpos = bounds.center, boundsize = bounds.size };
        return bound;
    }

    public void PlayEnd()
    {
    }


}
