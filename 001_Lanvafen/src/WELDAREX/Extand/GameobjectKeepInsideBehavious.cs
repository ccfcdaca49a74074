/*
 * Clamps an object's position so its collider box stays inside a region given by boundpos, its
 * center, and boundsize. Init records the object's box size and creates an EncircleFrame. Unless
 * forbit is set, each ExecuteBehavious runs the BB delegate that the constructor built from
 * KeepInside. The region is set through ChangeObjParam, or recomputed from the EncircleFrame when
 * dir is Vector3.up. dir also decides which axes GetInsidepos clamps.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 保证物体在一个区域的内部
    /// </summary>
    public class GameobjectKeepInsideBehavious : GameobjectBehavious
    {
        public EncircleFrame encircle;
        public Vector3 dir;
        public Vector3 boundsize;
        public Vector3 boundpos;
        public bool forbit;
        private Transform transform;
        private Vector3 boxpos;
        private Vector3 boxsize;
        private Vector3 oldpos;
        private Vector3 bpos;
        private bool istriggered;

        DrawBoundBox db;
        public GameObject boundobj;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_trans"></param>
        public GameobjectKeepInsideBehavious(Transform _trans)
        {
            transform = _trans; BB = new BehaviousBody(KeepInside); Init();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {

            GetBounbbox();
            encircle = new EncircleFrame();
        }

        /// <summary>
        /// 执行行为
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (!forbit) {
                BB();
            }
        }
        /// <summary>
        /// 改变行为的参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public override void ChangeObjParam<T>(T t)
        {

        }
        public override void ChangeObjParam<U,V>(U u,V v)
        {
            // Both arguments must be Vector3 values; otherwise the cast through object throws
            // InvalidCastException.
            boundpos = (Vector3)(object)u;
            boundsize = (Vector3)(object)v;
        }

        void KeepInside() {
            transform.position = GetInsidepos(transform.position);
            // The region is refreshed only after the move, so each clamp uses the region from the
            // previous call or from ChangeObjParam.
            GetBound();
        }

        bool KeepInside(Vector3 boundpos, Vector3 boundsize) {
            Vector3 pos = GetInsidepos(transform.position);

            transform.position = pos;



            return false;
        }

        public Vector3 KeepInside1() {
            // Refreshes the region first, then returns the clamped position without moving the
            // transform.
            GetBound();
            Vector3 pos = GetInsidepos(transform.position);
            return pos;
        }


        void GetBounbbox() {
            // Without a collider, boxsize keeps its last value (zero at first), so the object is
            // clamped as a single point.
            if (!transform.GetComponent<Collider>()) {
                return;
            }
            // Objects tagged nocombine get their collider enabled only for this read, because a
            // disabled collider reports empty bounds. The collider is disabled again afterwards.
            if(transform.gameObject.tag == "nocombine") {
                transform.GetComponent<Collider>().enabled = true;
            }

            boxsize = transform.GetComponent<Collider>().bounds.size;

            if (transform.gameObject.tag == "nocombine")
            {
                transform.GetComponent<Collider>().enabled = false;
            }
        }

        /// <summary>
        /// Returns the position shifted so the box lies inside the region on the axes that dir
        /// allows. Example: region at the origin sized (10,3,10), box (2,1,2), position (5,0,0) and
        /// dir up. The box reaches x 6, past the half width of 5, so x becomes freebox.x, which is
        /// 4. The result is (4,0,0), with the box edge touching the region edge.
        /// </summary>
        public Vector3 GetInsidepos(Vector3 position) {
            Vector3 temv = Vector3.zero;

            boxpos = position;
            Vector3 posOffset = boxpos - boundpos;
            Vector3 poss_offset = ExVector.Abs(posOffset) + (boxsize) * 0.5f;

            // If the box is larger than the region on an axis, freebox is negative there, and the
            // clamp puts the center on the opposite side of the region's center.
            Vector3 freebox = (boundsize - boxsize) * 0.5f;

            // Each axis is clamped only for some dir values: x for up or right, z for up or
            // forward, and y for right or forward. Any other dir, such as zero, leaves that axis
            // free.
            if (poss_offset.x > boundsize.x * 0.5f)
            {
                if (dir == Vector3.up || dir == Vector3.right)
                {
                    if (posOffset.x > 0)
                    {
                        posOffset.x = freebox.x;
                    }
                    else
                    {
                        posOffset.x = -freebox.x;
                    }
                }
            }
            if (poss_offset.z > boundsize.z * 0.5f)
            {
                if (dir == Vector3.up || dir == Vector3.forward)
                {
                    if (posOffset.z > 0)
                    {
                        posOffset.z = freebox.z;
                    }
                    else
                    {
                        posOffset.z = -freebox.z;
                    }
                }
            }

            if (poss_offset.y > boundsize.y * 0.5f)
            {
                if (dir == Vector3.right || dir == Vector3.forward)
                {
                    if (posOffset.y > 0)
                    {
                        posOffset.y = freebox.y;
                    }
                    else
                    {
                        posOffset.y = -freebox.y;
                    }
                }
            }
            Vector3 pos = posOffset + boundpos - temv;
            return pos;
        }

        public void GetBound() {
            GetBounbbox();
            // Only with dir up is the region recomputed from the EncircleFrame; otherwise it keeps
            // the values set by ChangeObjParam.
            if (dir == Vector3.up)
            {
                Bound bound = UpdataBound();
                boundpos = bound.boundpos;
                boundsize = bound.boundsize;
            }
        }
        void BoundTest() {
            if (DecorateAI.enable && boundobj)
            {
                CommonTest.DrawBox(boundobj, boundpos, boundsize);
            }
        }

        public Bound UpdataBound() {
            encircle.BoundBoxInit(this.transform.gameObject,1);
            return encircle.GetBound();
        }

        public void IsCollided(Vector3 pos) {
            bpos = pos;
            istriggered = true;
        }

        internal void DrawLine()
        {
            db.DrawLine(vxy(encircle.boxsides[0].vertex1), vxy(encircle.boxsides[0].vertex2));
            db.DrawLine(vxy(encircle.boxsides[1].vertex1), vxy(encircle.boxsides[1].vertex2));
        }
        private Vector3 vxy(Vector3 v) {
            return new Vector3(v.x, transform.GetComponent<Collider>().bounds.size.y + 0.1f, v.y);
        }
    }
}
