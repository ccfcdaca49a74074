/*
 * Moves a Transform by computing a target position, curpos, and writing it on the next execute.
 * ChangeObjParam picks how curpos is found. It can be a mouse drag at the object's screen depth
 * that keeps the grab offset, either free, per axis or held to a wall. It can be a raycast that
 * places the object on what the pointer hits. It can also be a position handed over directly: for
 * undo/redo, the static Givenpos or the VR position. ExecuteBehavious and PhyExecuteBehavious run
 * BB, which is Translate3, only when the pointer is off the UI or no InputManager exists.
 * ExecuteBehavious also runs it for undo/redo and the one-shot Whatever flag.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 执行器：GameObject移动的行为
    /// </summary>
    class GameobjectTransBehavious : GameobjectBehavious
    {

        private Transform transform;
        /// <summary>
        /// Speed factor for TransGameobject; wall decor uses half of it.
        /// </summary>
        private float pspeed ;
        private InputBehavice inputdrag;

        public bool iscollided ;//是否碰撞到
        public Vector3 curpos ;//当前的坐标
        private string trname;
        public bool isnew;

        string transtype = string.Empty;
        private Vector3 world;
        private Vector3 targetposition;
        private Vector3 mouseposition;
        private Vector3 mousestartpos;
        private Vector3 temv = Vector3.zero;//平移的距离

        private DrawBoundBox db;

        /// <summary>
        /// Static and shared by every instance: setting Whatever forces one apply while the pointer
        /// is over UI, and it is cleared once that branch runs; Givenpos is read for a parameter
        /// containing Given.
        /// </summary>
        public static bool Whatever;
        public static Vector3 Givenpos = new Vector3();
        /// <summary>
        /// GameObject的transform组件，该行为作用的目标
        /// </summary>
        public GameobjectTransBehavious(Transform _trans)
        {
            transform = _trans;
            trname = transform.name;
            // Executing the behaviour only copies curpos to the transform; all position work
            // happens in ChangeObjParam.
            BB = Translate3;
            Init();
        }

        private void Init()
        {

            curpos = transform.position;
            pspeed = 0.35f;
            inputdrag = new InputDragBehavice();
        }

        /// <summary>
        /// 统一的执行行为
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (InputManager.Instance && !InputManager.Instance.IsOverUI())
            {
                BB();
            }
            else if (CommandManager.undoredo != 0 || InputManager.Instance == null)
            {
                BB();
            }
            else if (Whatever)
            {
                BB();
                Whatever = false;
            }

            // Releasing the button drops the grab offset, so the next drag starts from a fresh
            // one.
            if (Input.GetMouseButtonUp(0))
            {
                temv = Vector3.zero;
            }
        }

        public override void PhyExecuteBehavious()
        {
           
            if (InputManager.Instance && !InputManager.Instance.IsOverUI())
            {
                BB();
            }
            else if (InputManager.Instance == null)
            {
                BB();
            }
        }

        //修改行为对象的参数
        public override void ChangeObjParam<T>(T t)
        {
            // t must not be null, since GetType is called on it; a non-string t must be a boxed
            // bool.
            if (t.GetType() == typeof(string))
            {
                string str = (string)(object)t;
                if (str == "scheme2")
                {
                    Translate5();
                }
                else if (str.Contains("Given"))
                {
                    curpos = Givenpos;
                }
                else
                {
                    // Other strings must contain '_', because Split()[1] throws otherwise:
                    // "coords_x" gives transtype coords and axis x.
                    transtype = str.Split('_')[0];
                    str = str.Split('_')[1];
                    Translate4(str);
                }
            }
            else
            {
                isnew = (bool)(object)t;
                if (GameobjectManager.IsVR)
                {
                    // Takes the VR position once and clears the flag, so the next call drags
                    // again.
                    curpos = GameobjectManager.Vrpos;
                    GameobjectManager.IsVR = false;
                }
                else
                {
                    Translate2();
                }
            }
        }

        public override void ChangeObjParam<U,V>(U u,V v)
        {
            if (u.GetType() == typeof(string))
            {
                string str = (string)(object)u;
                if (str == "unredo")
                {
                    // Undo/redo hands over the stored position directly; other keys are ignored.
                    curpos = (Vector3)(object)v;
                }
            }
        }

        #region 采用自定义鼠标功能
        private void Translate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                MousePosInit();
                world = Vector3.zero;
            }

            if (Input.GetMouseButton(0))
            {
                if (GameobjectManager.Ispicking)
                {
                    GameobjectManager.Ispicking = false;
                    MousePosInit();
                    return;
                }
                // Movements of 2 pixels or less from the press point are ignored, so a click does
                // not move the object.
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
                {
                    return;
                }
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                mouseposition.z = targetposition.z;
                // Wall decor stays on its wall: the axis its itemdir faces along is pinned to the
                // current position and that part of the offset is zeroed; other items keep their
                // height.
                if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    Vector3 forward = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                    if (forward == Vector3.back || forward == Vector3.forward)
                    {
                        world.z = transform.position.z;
                        temv.z = 0;
                    }
                    else if (forward == Vector3.right || forward == Vector3.left)
                    {
                        world.x = transform.position.x;
                        temv.x = 0;
                    }
                }
                else
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    world.y = transform.position.y;
                    temv.y = 0;
                }
                transform.position = world + temv;
            }

        }
        #endregion

        #region 鼠标拖动平移
        public void Translate1()
        {
            if (Input.GetMouseButtonUp(0))
            {
                iscollided = false;
            }
            if (Input.GetMouseButton(0))
            {
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
                {
                    return;
                }
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                mouseposition.z = targetposition.z;
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                world.y = transform.position.y;
                // temv becomes this frame's move rather than a grab offset, so the position lands
                // exactly on the cursor point.
                temv = world - transform.position;
                transform.position = transform.position + temv;
            }
        }
        #endregion

        #region 鼠标拖动平移,不需要指定对象
        /// <summary>
        /// 鼠标拖动平移，作为unredo 模块的执行体
        /// </summary>
        private void Translate2()
        {
            // The first call after a pick, or for a new object, only records the grab offset and
            // keeps curpos at the current position.
            if (GameobjectManager.Ispicking || isnew)
            {
                GameobjectManager.Ispicking = false;
                MousePosInit();
                world = Vector3.zero;
                isnew = false;
                curpos = transform.position;
                return;//在选取瞬间，物体要么不动，要么瞬间移动至拖动时，鼠标指向的位置
                       //在抬起鼠标，再拖动的方式 会导致两次拖动，故需要一次过滤
            }
            if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
            {
                return;
            }
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            world = Camera.main.ScreenToWorldPoint(mouseposition);
            world.y = transform.position.y;
            temv.y = 0;
            // Example: grab offset (1, 0, 1) and cursor point (6, 0, 2) give curpos (7, y, 3),
            // with y the object's own height.
            curpos = world + temv;
        }

        /// <summary>
        /// 执行器：执行平移操作
        /// </summary>
        private void Translate3()
        {
            transform.position = curpos;
        }

        /// <summary>
        /// 鼠标拖动平移，作为unredo 模块的执行体v2.0支持单轴x,y或z轴的平移，3.0
        /// </summary>
        private void Translate4(string axis)
        {
            if (isnew)
            {
                MousePosInit();
                isnew = false;
                world = Vector3.zero;
                curpos = transform.position;
                return;//在选取瞬间，物体要么不动，要么瞬间移动至拖动时，鼠标指向的位置
                //在抬起鼠标，再拖动的方式 会导致两次拖动，故需要一次过滤
            }
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            // Wall decor follows the wall unless transtype is coords, in which case it moves per
            // axis like other items.
            if (transform.GetComponent<BaseItemComponent>().decitem.itemtype == ItemType.im_walldecor && transtype != "coords")
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                Vector3 forward = transform.GetComponent<BaseItemComponent>().decitem.itemdir;
                if (forward == Vector3.back || forward == Vector3.forward)
                {
                    world.z = transform.position.z;
                    temv.z = 0;
                }
                else if (forward == Vector3.right || forward == Vector3.left)
                {
                    world.x = transform.position.x;
                    temv.x = 0;
                }
                world += temv;
            }
            else
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                // Only the named axis takes cursor point plus offset, and the others keep the
                // current position; any other axis value leaves the raw cursor point without
                // offset.
                if (axis == "x")
                {
                    Vector3 v3 = transform.position;
                    v3.x = world.x + temv.x;
                    world = v3;
                }
                if (axis == "y")
                {
                    Vector3 v3 = transform.position;
                    v3.y = world.y + temv.y;
                    world = v3;
                }
                if (axis == "z")
                {
                    Vector3 v3 = transform.position;
                    v3.z = world.z + temv.z;
                    world = v3;
                }
            }
            curpos = world;
        }

        /// <summary>
        /// 用以计划3使用，根据算对象计算目标位置计算出目标位置
        /// </summary>
        private void Translate5()
        {
            //当前的对象射线击中自己的碰撞体，先将自己的碰撞体禁用掉，然后进行射线的击中测试
            RayhitExcludeOwn(() =>
            {
                PickerManager.RayHit(-289407494);
                return null;
            });
            BaseItemComponent bic = transform.GetComponent<BaseItemComponent>();
            // With no BaseItemComponent or nothing hit, curpos stays as it was.
            if (!bic || !PickerManager.HitObj)//没有击中目标
            {
                return;
            }
            string roomname = ChangeRoom(bic);
            ChangeFrame(bic);
            // With no room found during a drag, the object follows the screen-to-world point.
            // Otherwise it takes the hit point, except when nothing was hit, the hit is named
            // floor, or it sits under a WallView.
            if (string.IsNullOrEmpty(roomname) && DecorateManager.isdraging)
            {
                curpos = Common.ScreenToWorld();
            }
            else
            {
                if (!PickerManager.HitTram  ||PickerManager.HitTram.name == "floor"|| PickerManager.HitTram.GetComponentInParent<WallView>())
                {
                    return;
                }
                curpos = PickerManager.Hitpoint;
            }  
        }


        private string ChangeRoom(BaseItemComponent bic)
        {
            Common.DM.ChangeingRoom(bic.decitem, PickerManager.Hitpoint);
            // Read after ChangeingRoom runs, then copied to roomid so both match.
            string roomname = bic.decitem.itemroomname;
            bic.roomid = roomname;
            return roomname;
        }

        private void ChangeFrame(BaseItemComponent bic)
        {
            // On a room wall face, the frame is the hit transform's parent; otherwise it is the
            // hit transform itself.
            if (DecorateManager.IsWallFace(PickerManager.HitObj))//是房墙面
            {
                bic.decitem.itemframe = PickerManager.HitTram.parent.name;
                bic.decitem.itemframobj = PickerManager.HitTram.gameObject;
            }
            else
            {
                bic.decitem.itemframe= PickerManager.HitTram.name;
                bic.decitem.itemframobj = PickerManager.HitTram.gameObject;
            }

            if (transform.GetComponent<FurnitureItem>())
            {
                // Copies the item's Axis into the rotation behaviour so later turns use the new
                // frame's axis.
                transform.GetComponent<FurnitureItem>().objrotate.Axis = transform.GetComponent<BaseItemComponent>().Axis;
            }
            
        }

        //射线检测过滤自己
        private void RayhitExcludeOwn(System.Func<object> func)
        {
            FurnitureItem[] furnitureitems = transform.GetComponentsInChildren<FurnitureItem>();
            foreach (FurnitureItem ziitem in furnitureitems)
            {
                // Flips each collider rather than disabling it, so the second loop restores every
                // original state; every FurnitureItem in the hierarchy, this one included, needs a
                // Collider.
                ziitem.gameObject.GetComponent<Collider>().enabled = !ziitem.gameObject.GetComponent<Collider>().enabled;
            }
            func();
            foreach (FurnitureItem ziitem in furnitureitems)
            {
                ziitem.gameObject.GetComponent<Collider>().enabled = !ziitem.gameObject.GetComponent<Collider>().enabled;
            }
        }

        #endregion

        #region 采用键盘和自定义鼠标功能(废弃)
        /// <summary>
        /// 采集了键盘和鼠标的输入来控制平移
        /// </summary>
        public void TransGameobject()
        {
            // Moves only while InputMove(0) holds, turning mouse x and y into movement along x and
            // z.
            if (InputPag.Instance.InputMove(0))
            {
                TransGameobject(InputPag.Instance.InputGetAxis("Mouse X"), 0, InputPag.Instance.InputGetAxis("Mouse Y"));

            }
        }

        private void TransGameobject(float x1, float y1, float z1)
        {
            // Wall decor moves in local space at half speed with x reversed; other items move
            // relative to the first child of the main camera's parent.
            if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
            {
                float speed = 0.5f * pspeed;
                transform.Translate(x1 * (-speed), y1 * speed, z1 * speed);//局部坐标
            }
            else
            {
                transform.Translate(x1 * pspeed, y1 * pspeed, z1 * pspeed, Camera.main.transform.parent.GetChild(0));//世界坐标
            }

        }

        /// <summary>
        /// 按相对坐标平移物体
        /// </summary>
        /// <param name="translate"></param>
        private void TransGameobject(Vector3 translate)
        {
            // Relative move in local space, scaled by pspeed: (1, 0, 0) moves 0.35 units.
            transform.Translate(translate * pspeed);//局部坐标
        }
        #endregion

        /// <summary>
        /// 初始化鼠标位置和，物体位置的偏移量
        /// </summary>
        private void MousePosInit()
        {
            // Grab offset is the object position minus the cursor's world point at the object's
            // screen depth. Example: object (5, 0, 3) over cursor point (4, 0, 2) gives (1, 0, 1).
            mousestartpos = Input.mousePosition;
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            mouseposition = Camera.main.ScreenToWorldPoint(mouseposition);
            temv = transform.position - mouseposition;
        }

        private void CaculateBound()
        {
        }

        //绘制3D盒子
        private void DrawBox()
        {
            Bounds bounds = transform.GetComponent<Collider>().bounds;
            Area ar = new Area(new Vector3(bounds.center.x, 0, bounds.center.z), bounds.size.x, bounds.size.z, 0);

            // Draws a box over the collider bounds and keeps the result in db.
            db = CommonTest.DrawBox(transform.gameObject, bounds.center, bounds.size);
        }
    }
}
