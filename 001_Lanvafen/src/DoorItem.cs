/*
 * Controls a door or window model. It keeps a rotate behaviour created in Awake and an animation
 * manager, and SetParam<T> handles Face, Switch, ChangeStyle, ChangeAddOnsStyle, Mirror and Remove
 * requests. SetParam(Vector3, DecorateItem) stores the data and may turn the door 180 degrees
 * through RotateDoor, which calls the Face request and then ExeBehaviour. It also chains
 * SwitchDoor and any code animation onto SwitchBehavious, so a Switch request plays them. Many
 * members cast decitem to WinDoorItem, so the record is expected to be one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using WELDAREX.Extand;
using WELDAREX;

/// <summary>
/// 门窗组件接口
/// </summary>
public class DoorItem : BaseItemComponent,IAnimationbility
{

    /// <summary>
    /// Created in Awake for this transform. ExeBehaviour and the door setup in SetParam(Vector3,
    /// DecorateItem) skip rotation work when it is null.
    /// </summary>
    WELDAREX.Extand.GameobjectRotateBehavious objrotate;
    float startangle;
    /// <summary>
    /// Every Face request uses this angle, whatever value the request carries.
    /// </summary>
    float rotatedegree = 180;
    Vector3 doorscale= Vector3.one;

    public AnimationManager dooranim;
    /// <summary>
    /// Name of the last clip Boom played. It starts null, so the first Boom plays boom01.
    /// </summary>
    private string boom;

    void Awake() {
        objrotate = new WELDAREX.Extand.GameobjectRotateBehavious(transform);
    }

    void Start () {
		
	}
    public override void ItemInit() {
        Obparam[0] = BehaviourTarget.DoorWindow;
        Obparam[1] = startangle;
        Obparam[2] = Vector3.one;
        Obparam[3] = Size;
        Obparam[5] = decitem.itemid;
        Obparam[6] = decitem.styleid;
        Obparam[7] = decitem.Decodata.fittingslist;
        Obparam[8] = ElementDataReduction.GetIsElement(decitem.Decodata);
    }

    public override void ExeBehaviour() {
        if (objrotate != null) {
            // Windows whose category alias is PIC also call DoorRotate on the data record after
            // rotating; every other item only rotates.
            if (decitem.itemtype == ItemType.im_window)
            {
                string alias = WebConfigHelper.GetCategoryAlias(this.decitem.Decodata.sortid);
                if (alias == "PIC")
                {
                    this.objrotate.ExecuteBehavious();
                    (this.decitem as WinDoorItem).DoorRotate();
                }
                else
                {
                    this.objrotate.ExecuteBehavious();
                }
            }
            else
            {
                this.objrotate.ExecuteBehavious();
            }
        }
    }
    
    public override void SetParam<T>(ObjBehaviour objbehaviour,T result) {
        // Face sets both the start and target angle to rotatedegree and wraps ExeBehaviour in a
        // ComCommand. The (float)(object) cast unboxes, so T must be float.
        if (objbehaviour == ObjBehaviour.Face) {
            startangle = rotatedegree;
            objrotate.ChangeObjParam<float, float>(this.startangle, this.startangle);
            curcommand = new ComCommand(ExeBehaviour);
            // Only -1 flips toward and syncs it through DataManager. RotateDoor(180) passes 180,
            // so it turns the model without flipping.
            if ((float)(object)(result) == -1)
            {
                (this.decitem as WinDoorItem).toward = !(this.decitem as WinDoorItem).toward;
               (this.decitem as WinDoorItem).DoorRotate();
               DataManager.RotateDoor((this.decitem as WinDoorItem).doorway.doorframe.id);

            }
        }
        else if(objbehaviour == ObjBehaviour.Switch)
        {
            // In the VR view, a Switch whose int result already matches the animation state is
            // ignored: 1 returns early when reverse is set, and 0 when it is clear. Non-numeric
            // results, such as the empty string from SwitchProc, always switch.
            if(CameraControl.Instance.CurrentView == CameraView.VRView)
            {
                //对应开门、关门动画的状态
                int i;
                if (int.TryParse(result.ToString(), out i) && ((dooranim.reverse && i == 1) || (!dooranim.reverse && i == 0)))
                    return;
            }
            // Runs every action chained onto SwitchBehavious, then stores an EmptyCommand.
            SwitchBehavious();
            curcommand = new EmptyCommand();
        }
        else if (objbehaviour == ObjBehaviour.ChangeStyle)
        {
            decitem.styleid = (string)(object)result;
            decitem.Decodata.styleid = (string)(object)result;
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, gameObject, decitem.Decodata);
         }
        else if (objbehaviour == ObjBehaviour.ChangeAddOnsStyle)
        {
            // Restyles the accessory whose id GetOldFitting returns, found in the item's plan,
            // rather than the door itself.
            var id = decitem.GetOldFitting();
            var aitem = decitem.decorateplan.FindAItem(id);
            aitem.styleid = (string)(object)result;
            aitem.Decodata.styleid = (string)(object)result;
            MaterialControl.ChangeModelStyle(Common.CurPlan.planid, gameObject, aitem.Decodata);

        }
        else if(objbehaviour == ObjBehaviour.Mirror)
        {
            // Negates the local x scale, so mirroring twice restores the original; for example,
            // (1,1,1) becomes (-1,1,1). The new scale is also pushed to the data record and
            // DataManager.
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
            Scale = scale;
            curcommand = new EmptyCommand();
            (this.decitem as WinDoorItem).DoorMirror(scale);

            DataManager.MirrorDoor((this.decitem as WinDoorItem).doorway.doorframe.id);


        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            if (isnewcommand)
            {
                isnewcommand = false;
            }
            // The remove command records the room name and item id, with null undo and redo
            // parameters.
            curcommand = new RemoveItemCommand(objbehaviour, decitem.itemroomname, decitem.itemid, (object)null, (object)null);
        }
    }

    public override void SetParam(Vector3 decoratesize, DecorateItem ditem) {
        base.SetParam(decoratesize, ditem);
        // Door setup runs only when Awake created objrotate, and the rotate axis is set to forward
        // before any rotation.
        if (objrotate != null) {
            objrotate.Axis = Vector3.forward;
            if ((decitem as WinDoorItem).IsDoorRotate())
            {
                RotateDoor(180);
            }
            // Chooses the manager inside Common.Coroutine. A first child named hopo gets a
            // trigger-driven single play, an item with fittings gets MULAnimationManager, and any
            // other item gets a call-driven ping-pong.
            Common.Coroutine(2, () =>
            {
                if (this.transform.GetChild(0).name == "hopo") {
                    dooranim = new AnimationManager(this, animcalltype.entrigger, animmode.once);
                }
                else if (!string.IsNullOrEmpty(decitem.Decodata.fittingslist)) {
                    dooranim = new MULAnimationManager(this, animcalltype.entrigger, animmode.once);
                } else {
                    dooranim = new AnimationManager(this, animcalltype.call, animmode.pingpang);
                }
                if (dooranim != null)
                {
                    SwitchBehavious += SwitchDoor;
                }
                
            });


            // A ModelScaleTool that reports a code animation adds its PlayAnimation to the same
            // switch chain.
            if (this.gameObject.GetComponent<ModelScaleTool>() && this.gameObject.GetComponent<ModelScaleTool>().GetCodeAnimation())
            {
                SwitchBehavious += this.gameObject.GetComponent<ModelScaleTool>().PlayAnimation;
            }
        }
    }

    public override void Remove() {
        // Destroys the parent's GameobjectManager, removes the animation if one was created, then
        // deletes the record from its plan.
        Destroy(transform.parent.GetComponent<GameobjectManager>());

        if (dooranim != null) {
            dooranim.Remove();
        }
        decitem.decorateplan.DeleteAItem(decitem, true);
    }

    public override void SwitchProc() {
        SetParam<string>(ObjBehaviour.Switch, string.Empty);
    }

    /// <summary>
    /// 窗开关动画
    /// </summary>
    public void SwitchDoor() {
        // Makes the parent collider a trigger while the animation plays; PlayEnd may make it solid
        // again.
        transform.parent.GetComponent<Collider>().isTrigger = true;
        dooranim.PlayAnimation3();
    }
    //结束调用器
    public void PlayEnd() {
        // The collider becomes solid again only for ping-pong animations that are not reversed and
        // whose door type is not yk.
        if (dooranim.amode == animmode.pingpang && !dooranim.reverse&& (decitem as WinDoorItem).doortype != "yk") {
            transform.parent.GetComponent<Collider>().isTrigger = false;
        }

    }

    //门窗转向
    public void RotateDoor(float angle) {
        SetParam(ObjBehaviour.Face, angle);
        ExeBehaviour();
    }

    //动画体
    public GameObject animob {
        get {
            // Unity's overloaded bool check returns null once this component has been destroyed.
            // The setter ignores any assignment.
            if (this) {
                return transform.gameObject;
            } else {
                return null;
            }
        }
        set {

        }
    }

    internal void Boom()
    {
        // Alternates between boom01 and boom02 on each call.
        if (boom =="boom01")
        {
            boom = "boom02";
        }
        else
        {
            boom = "boom01";
        }
        dooranim.PlayAClip(animob, boom);

    }

    public bool IsBoom()
    {
        // True only if the first Animation found among the children has a clip named boom01.
        AnimationClip clip= animob.GetComponentInChildren<Animation>().GetClip("boom01");
        if (clip)
            return true;
        return false;
    }


}
