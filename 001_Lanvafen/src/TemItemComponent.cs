/*
 * Controls a temporary furniture preview. Awake gives it a jiaju record with id tem, adds a
 * BoxCollider if none exists, selects it in InputManager and calls ClearVirObj; Start then creates
 * the move, rotate and keep-out behaviours. Each frame, Update writes progress into the material's
 * _Clip value and destroys the preview on Delete, or on a right click while the left button is up.
 * Moves arrive from CoordinateXYZ.OnTransBehaviour, which is subscribed in ItemInit and
 * unsubscribed in OnDisable, and pass through SetParam<T> and ExeBehaviour.
 */
using UnityEngine;
using WELDAREX.Extand;
using System.IO.Compression;
using WELDAREX;

/// <summary>
/// 临时模型控制类，特性如下：
/// 挂载与模型之上。
/// Awake  
/// 
/// </summary>
public class TemItemComponent : FurnitureItem, ITransenable, IItemTest {
    internal string itempath;
    internal Vector3 itemsize;
    internal string styleid;
    public float progress = 0;
    private WELDAREX.Extand.GameobjectTransBehavious objtrans;
    /// <summary>
    /// 清除临时模型
    /// </summary>
    public static void ClearVirObj() {
        // Destroys only the first TemItemComponent found under the object named Main.
        if (GameObject.Find("Main").GetComponentInChildren<TemItemComponent>())
            GameObject.Find("Main").GetComponentInChildren<TemItemComponent>().Destroy();
    }
    void Awake() {
        transform.gameObject.layer = 8;
        decitem = new JiajuItem() { itemid = "tem", itemtype = ItemType.im_jiaju };
        if (!gameObject.GetComponent<Collider>())
            gameObject.AddComponent<BoxCollider>();
        InputManager.Instance.tempforbit = false;
        InputManager.Instance.PickObject(gameObject);
        ClearVirObj();
    }

    // Use this for initialization
    void Start () {

        objtrans = new WELDAREX.Extand.GameobjectTransBehavious(transform);
        //子类利用接口重写
        objrotate = new WELDAREX.Extand.GameobjectRotateBehavious(transform);
        objout = new GameobjectKeepoutBehavious();
    }
	
	// Update is called once per frame
	void Update () {

        // _Clip follows progress only while itempath is set and progress is at most 1.
        if (!string.IsNullOrEmpty(itempath) && progress <= 1) {
            gameObject.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_Clip", progress);
        }
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            Destroy();
        }
        //当放下的模型可用则右键销毁
        if (Input.GetMouseButton(0) == false && Input.GetMouseButtonDown(1))
        {
            // A right-click release sets the decorate manager's isrelease flag before destroying
            // the preview; the Delete key does not.
            Common.CurPlan.decoratemanager.isrelease = true;
            Destroy();
        }
    }

    public override void ItemInit() {
        CoordinateXYZ.OnTransBehaviour += OnTransBehaviour;
    }

    public override void OnDisable()
    {
        CoordinateXYZ.OnTransBehaviour -= OnTransBehaviour;
    }

    public override void ExeBehaviour() {
        if (objrotate != null) {
            objrotate.ExecuteBehavious();
        }
        if (objtrans != null) {
            objtrans.ExecuteBehavious();
        }
    }

    /// <summary>
    /// Every single-behaviour request only moves the preview; the request type is ignored.
    /// </summary>
    public override void ExeBehaviour(ObjBehaviour obetype) {
        if (objtrans != null) {
            objtrans.ExecuteBehavious();
        }
    }

    public override void SetParam<T>(ObjBehaviour objbehaviour,T result) {
        if (objbehaviour == ObjBehaviour.Trans) {
            // Trans results must be strings. Text containing coords goes straight to the move
            // behaviour. With OperationScheme 1 the scheme2 move runs, the model is turned to its
            // wall and its plan becomes that of the room at its position. Otherwise the move gets
            // true.
            string str = (string)(object)result;
            if (str.Contains("coords"))
            {
                objtrans.ChangeObjParam(str);
            }
            else if (Global.OperationScheme ==1)
            {
                objtrans.ChangeObjParam("scheme2");
                ExeBehaviour();
                ChangeWall();
                decitem.decorateplan = Common.DM.PointInRoom(transform.position).decorateplan;
            }
            else
                objtrans.ChangeObjParam(true);
        }
        else if (objbehaviour == ObjBehaviour.Rotate) {
            // BehaviourRespond receives the angle from before the change; the action stores the
            // new angle in itemangle.x and redoparam.
            BehaviourRespond(objbehaviour, objrotate.curangle, () => {
                objrotate.ChangeObjParam((T)(object)result);
                decitem.itemangle.x = objrotate.curangle;
                redoparam = (object)objrotate.curangle;
            });
        }
    }



    private void OnTransBehaviour(object param, Vector3 dir) //区分出类型 替换方法
    {
        ObjBehaviour type;
        // Vector3.one marks a rotation, Vector3.one*2 a scale, and anything else a move; a
        // non-zero move direction is first stored on Objout. SetParam<T> has no Scale case, so a
        // scale only reruns ExeBehaviour.
        if (dir == Vector3.one)
           type = ObjBehaviour.Rotate;
        else if (dir == Vector3.one*2)
             type = ObjBehaviour.Scale;
         else {
        if (dir != Vector3.zero) {
            Objout.dir = dir;
        }
            type = ObjBehaviour.Trans;
        }
        SetParam(type, param);
        ExeBehaviour();
    }

    private void ChangeWall() {

        // Reattaches the frame object, then sets the angles to 270, the wall angle minus 180, and
        // 0; a wall angle of 90 gives (270, -90, 0).
        decitem.ChangeFrameobj(gameObject);
        (gameObject).transform.localEulerAngles = new Vector3(270,decitem.GetAngle()-180, 0);
        
    }

    public void Destroy() {
        // Unloads the style asset only while a load is in progress, strictly between 0 and 1, then
        // destroys the object at once.
        if (progress > 0 && progress < 1)
        {
            AssetHelper.UnLoad(Common.CurPlan.planid, styleid);
        }
        itempath = null;
        DestroyImmediate(this.gameObject);
    }

}
