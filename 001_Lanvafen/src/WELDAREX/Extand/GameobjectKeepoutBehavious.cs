/*
 * Keeps a decoration item resting against a surface along dir instead of passing through it. Init
 * caches the item's DecorateItem and collider box and sets forbit, so nothing happens until other
 * code clears it. While Left Control is not held, each ExecuteBehavious calls GetBound. GetBound
 * gathers the room's floor and ceiling, plus the other transformable items when
 * InputManager.IsCtrl is set. It keeps the ones whose horizontal footprint overlaps the item and
 * picks one by its top height. GetInsidepos then returns the corrected position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 保持物体在外部
    /// </summary>
    public class GameobjectKeepoutBehavious : GameobjectBehavious
    {
        internal bool forbit;
        internal Vector3 dir;
        /// <summary>
        /// Last accepted position. GetInsidepos returns it unchanged when the item has moved
        /// against dir, and overwrites it with the new result otherwise.
        /// </summary>
        public Vector3 oripos = Vector3.zero;

        internal bool isctrl;
        private Transform transform;
        private List<Bound> bounds = new List<Bound>();
        /// <summary>
        /// Surface chosen by GetBound, or null when nothing overlaps the item.
        /// </summary>
        private Bound bound;
        private Bound itembound;
        /// <summary>
        /// Vertical offset added to transform.position before comparing with a bound and subtracted
        /// again afterwards. It is half the item's height upward, negated for ceiling items and
        /// zero for wall decorations.
        /// </summary>
        private Vector3 temv;
        private DecorateItem deitem;
        private Bound vbound;
        private Vector3 itemcenter;
        /// <summary>
        /// Candidate objects rebuilt on each GetBound. The list may include a temporary empty
        /// object named defcelling, which Disable destroys.
        /// </summary>
        private List<GameObject> gobjs = new List<GameObject>();
        public GameobjectKeepoutBehavious()
        {

        }

        private Vector3 dir1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_trans"></param>
        public GameobjectKeepoutBehavious(Transform _trans)
        {
            transform = _trans; Init();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            forbit = true;

            deitem = transform.GetComponent<BaseItemComponent>().decitem;
            itembound = GetBound1(transform.gameObject);
            itemcenter = itembound.boundpos;
            // Distance from the pivot to the mesh's bounds center; a distance of 0.01 or less
            // counts as a centered pivot.
            float dis = (transform.position - GetMeshCenter()).magnitude;

            oripos = transform.position;
            // Wall decorations, ceiling items and centered pivots start with oripos x and z at
            // zero and keep only the height. For example, an ordinary item at (3,0,2) with mesh
            // center (3,0.5,2) keeps oripos (3,0,2), but a wall decoration at that spot gets
            // (0,0,0).
            if (deitem.itemtype == ItemType.im_walldecor || dis <= 0.01f)
            {
                oripos = new Vector3(0, transform.position.y, 0);
            }
            else if (deitem.itemtype == ItemType.im_ceiling)
            {
                oripos = new Vector3(0, transform.position.y, 0);
            }
        }

        private Vector3 GetMeshCenter()
        {
            if (transform.GetComponent<MeshRenderer>())
            {
                return transform.GetComponent<MeshRenderer>().bounds.center;
            }
            else {
                // Without a MeshRenderer the center equals the position, so dis is 0 and oripos is
                // reset as for a centered pivot.
                return transform.position;
            }
        }

        /// <summary>
        /// 获取房间家具+地板+天花板
        /// </summary>
        private void GetRoomJiaJu()
        {
            // With an empty item id the method returns before Disable, so gobjs keeps whatever the
            // previous call collected.
            if (string.IsNullOrEmpty(deitem.itemid)) {
                return;
            }

            // Clears the old candidates and destroys the previous defcelling, so each call starts
            // from an empty list.
            Disable();

            DecoratePlan dp = deitem.decorateplan;

            if (InputManager.IsCtrl)
            {
                foreach (DecorateItem item in dp.decorateitems)
                {
                    if (item is ITransableItem && item.itemgameobj.layer != 22)
                    {
                        if (item != deitem)
                            gobjs.Add(item.itemgameobj);
                    }
                }
            }

            if (dp.room.mfloor != null)
            {
                gobjs.Add(dp.room.mfloor.mfloor);
            }

            if (dp.room.mceiling != null)
            {
                gobjs.Add(dp.room.mceiling.mceiling);
            }

            // An empty GameObject has no collider, so GetBound recognises this marker by its name
            // and gives it a fixed box instead.
            if (dp.room.roomtype == RoomsType.DefaultSpace) {
                GameObject gobj = new GameObject("defcelling");
                gobj.Parent("Main");
                gobjs.Add(gobj);
            }
        }

        /// <summary>
        /// 执行行为
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (!forbit)
            {
                // Holding Left Control skips the correction, but the item's box is still refreshed
                // below.
                if (!Input.GetKey(KeyCode.LeftControl)) {
                    GetBound();
                    transform.position = GetInsidepos();
                }
                itembound = GetBound1(transform.gameObject);
                itemcenter = itembound.boundpos;
            }
        }

        /// <summary>
        /// 求模型的上下各点作为求射线点，得到交点付给itembound
        /// </summary>
        private void GetBound2()
        {
            itembound = GetBound1(transform.gameObject);
            temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);
            if(deitem.itemtype == ItemType.im_walldecor)
            {
                temv = Vector3.zero;
            }
            else if (deitem.itemtype == ItemType.im_ceiling)
            {
                temv *= -1;
            }

            dir1 = ExVector.Abs(dir);
            Vector3 tempos = transform.position;
            if(tempos.x < oripos.x || tempos.y<oripos.y|| tempos.z < oripos.z) {
                dir1 *= -1;
            }

            // 设置为射线检测不到的层
            int layer = transform.gameObject.layer;
            transform.gameObject.layer = 2;
            PickerManager.RayHit(-272630277, itemcenter, dir1);
            // 还原
            transform.gameObject.layer = layer;
            if (PickerManager.HitObj != null) {
                Vector3 hitpos = PickerManager.Hitpoint;
                vbound = new Bound(){
                    boundpos = hitpos + dir1 * 0.5f, boundsize = Vector3.one
                };
            }
        }

        /// <summary>
        /// 得到坐标
        /// </summary>
        /// <returns></returns>
        private Vector3 GetInsidepos2()
        {
            Vector3 v_Pos = transform.position - vbound.boundpos + temv ;
            Vector3 v_halfbound = (vbound.boundsize + itembound.boundsize) * 0.5f;

            if (dir1.y > 0)
            {
                if(transform.position.y < oripos.y) {
                    return oripos;
                }
                if (v_Pos.y > -v_halfbound.y)
                {
                    v_Pos.y = -v_halfbound.y;
                }
            }
            else if (dir1.y < 0)
            {
                if (transform.position.y > oripos.y) {
                    return oripos;
                }
                if (v_Pos.y < v_halfbound.y)
                {
                    v_Pos.y = v_halfbound.y;
                }
            }

            if (dir1.x < 0)
            {
                if (transform.position.x > oripos.x)
                {
                    return oripos;
                }
                if (v_Pos.x < v_halfbound.x)
                {
                    v_Pos.x = v_halfbound.x;
                }

            }
            else if (dir1.x > 0)
            {
                if (transform.position.x < oripos.x)
                {
                    return oripos;
                }
                if (v_Pos.x > -v_halfbound.x)
                {
                    v_Pos.x = -v_halfbound.x;
                }
            }

            if (dir1.z > 0)
            {
                if (transform.position.z < oripos.z)
                {
                    return oripos;
                }
                if (v_Pos.z > -v_halfbound.z)
                {
                    v_Pos.z = -v_halfbound.z;
                }
            }
            else if (dir1.z < 0)
            {
                if (transform.position.z > oripos.z)
                {
                    return oripos;
                }
                if (v_Pos.z < v_halfbound.z)
                {
                    v_Pos.z = v_halfbound.z;
                }
            }

            // 还原为实际坐标
            oripos = v_Pos - temv + vbound.boundpos;
            return oripos;
        }

        /// <summary>
        /// 获取可移动区域对象
        /// </summary>
        /// <returns></returns>
        private Vector3 GetInsidepos()
        {
            // Only y is ever adjusted, so x and z come back exactly as transform.position has
            // them. Example with dir down: the floor bound sits at (0,-0.05,0) sized (10,0.1,10),
            // and the item is 2 high, so temv is (0,1,0). With position (2,-0.5,3) and oripos
            // (2,0,3), the y offset is 0.55, below the half sum of 1.05. It is raised to 1.05,
            // giving (2,0,3), with the item standing on the floor's top at y 0.
            if (bound == null)
            {
                // With no overlapping surface, the current position is accepted as it is.
                oripos = transform.position;
                return oripos;
            }
            Vector3 offset_bounds = transform.position - bound.boundpos + temv;
            Vector3 offset_boxhalf = (bound.boundsize + itembound.boundsize) * 0.5f;
            if (dir.y > 0)
            {
                // Moving against dir, here more than 0.0001 below oripos, is undone by returning
                // oripos.
                if (oripos.y - transform.position.y > 0.0001f)
                {
                    return oripos;
                }
                // Keeps the item's box below the bound, since the offset may not rise above minus
                // the half sum.
                if (offset_bounds.y > -offset_boxhalf.y)
                {
                    offset_bounds.y = -offset_boxhalf.y;
                }
            }
            else if (dir.y < 0 )
            {
                // Mirror case for a downward dir: rising above oripos is undone, and the box is
                // kept on top of the bound.
                if (transform.position.y - oripos.y > 0.0001f)
                {
                    return oripos;
                }
                if (offset_bounds.y < offset_boxhalf.y)
                {
                    offset_bounds.y = offset_boxhalf.y;
                }
            }
            else {
                // For a horizontal dir the item is placed on the bound's top only while
                // InputManager.IsCtrl is set; otherwise the position passes through unchanged.
                if (dir.x != 0 || dir.z != 0) {
                    if (InputManager.IsCtrl) {
                        offset_bounds.y = offset_boxhalf.y;
                    }
                }
            }
            // 还原为实际坐标
            oripos = offset_bounds - temv + bound.boundpos;
            return oripos;
        }

        /// <summary>
        /// 根据射线获取可移动区域  一般用在天花板上下， 或者 下往上的射线
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="maxpos"></param>
        /// <returns></returns>
        private Vector3 GetMaxpos(Vector3 dir,Vector3 maxpos)
        {
            if (dir.y != 0)
            {
                PickerManager.RayHit(-272630277, itembound.boundpos, dir);
                if (PickerManager.HitObj != null) {
                    maxpos.y = PickerManager.Hitpoint.y;
                }
            }
            return maxpos;
        }

        /// <summary>
        /// 得到当前物体的包围盒
        /// </summary>
        private void GetBound()
        {
            // GetRoomJiaJu rebuilds the candidate list on every call, so defcelling is destroyed
            // and recreated each time this runs.
            GetRoomJiaJu();

            itembound = GetBound1(transform.gameObject);
            temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);

            if (deitem.itemtype == ItemType.im_walldecor)
            {
                temv = Vector3.zero;
            }
            else if (deitem.itemtype == ItemType.im_ceiling)
            {
                temv *= -1;
            }

            bounds.Clear();
            foreach (GameObject g in gobjs)
            {
                // The defcelling marker gets a fixed box of 100 by 1 by 100, centred at height
                // 100.
                if (g.name == "defcelling") {
                    bound = new Bound()
                    {
                        boundsize = new Vector3(100, 1, 100),
                        boundpos = new Vector3(0, 100, 0)
                    };
                }
                else
                {
                    // Every other candidate, floor and ceiling included, needs a BaseItemComponent
                    // with a decorate item so it can be classified.
                    ItemType itemtype = g.GetComponent<BaseItemComponent>().decitem.itemtype;
                    // An upward dir ignores furniture and models; a downward or horizontal dir
                    // ignores ceilings and hung ceilings.
                    if (dir.y > 0)
                    {
                        if (itemtype == ItemType.im_jiaju || itemtype == ItemType.im_model)
                        {
                            continue;
                        }
                    }
                    if (dir.y < 0 || dir.x != 0 || dir.z != 0)
                    {
                        if (itemtype == ItemType.im_ceiling || itemtype == ItemType.it_hungceiling)
                        {
                            continue;
                        }
                    }
                    bound = GetBound1(g);
                }
                // Only candidates whose horizontal footprint overlaps the item, tested at its
                // pivot plus temv, become possible surfaces.
                if (IsProjectionOverlap(bound, itembound, transform.position + temv))
                {
                    bounds.Add(bound);
                }
                
            }

            if (bounds.Count == 0) {
                bound = null;
            } else {
                // Sorted by top-face height, lowest first. An upward dir takes the lowest top, and
                // a downward or horizontal dir takes the highest.
                bounds.Sort((a, b) =>
                {
                    float apos = a.boundpos.y + a.boundsize.y * 0.5f;
                    float bpos = b.boundpos.y + b.boundsize.y * 0.5f;
                    return apos.CompareTo(bpos);
                });
                if (dir.y > 0)
                {
                    bound = bounds[0];
                }
                else if (dir.y < 0 || dir.x != 0 || dir.z != 0)
                {
                    bound = bounds[bounds.Count - 1];
                }
            }
        }

        /// <summary>
        /// Tests overlap on x and z only, with strict inequalities. A bound at x 0 sized 2 and an
        /// item sized 1 overlap at an offset of 1.4, below the half sum of 1.5, but not at exactly
        /// 1.5, so touching boxes do not count.
        /// </summary>
        private bool IsProjectionOverlap(Bound bound,Bound itembound,Vector3 pos)
        {
            Vector3 offset = pos - bound.boundpos;
            offset = ExVector.Abs(offset);
            Vector3 boxHalf = (bound.boundsize + itembound.boundsize) * 0.5f;
            if (offset.x < boxHalf.x && offset.z < boxHalf.z)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取全局包围盒
        /// </summary>
        /// <param name="gobj"></param>
        /// <returns></returns>
        private Bound GetBound1(GameObject gobj)
        {
            return new Bound()
            {
                boundpos = gobj.GetComponent<Collider>().bounds.center,
                boundsize = gobj.GetComponent<Collider>().bounds.size
            };
        }

        internal void Disable()
        {
            // DestroyImmediate removes the marker at once, before the next GetRoomJiaJu creates a
            // new one with the same name.
            GameObject dm = gobjs.Find((GameObject g) => { return g.name == "defcelling"; });
            if (dm) {
                GameObject.DestroyImmediate(dm);
            }
            gobjs.Clear();
        }
    }
}
