/*
 * Turns a Transform about a local axis, by default its own up, in an animation lasting 0.15
 * seconds whenever the target angle changes. ChangeObjParam stores a pending delta and clears
 * forbit. The next ExecuteBehavious starts one animation with that delta and sets forbit again, so
 * repeated calls without a new parameter do nothing. When the animation ends, doing drops back to
 * false and the base class callback runs with an empty string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace WELDAREX.Extand
{
    /// <summary>
    /// 执行器：GameObject旋转的行为
    /// </summary>
    public class GameobjectRotateBehavious : GameobjectBehavious
    {
        /// <summary>
        /// 旋转角度
        /// </summary>
        public float curangle = 0;
        public Vector3 cureulerangle;
        public Vector3 curangle3 = new Vector3();
        private Vector3 axis;
        
        /// <summary>
        /// The axis turned about, in the object's own space, as the items give it (their Axis, the
        /// gizmo ring's axis made local); its own y by default.
        /// </summary>
        public Vector3 Axis { set { axis = value; } get { return axis; } }

        private Transform transform;
        private Vector3 startangles;

        
        private float ratatevalue = 0;

        private bool forbit;
        private float totaltime = 0.15f;

        /// <summary>
        /// GameObject的transform组件，该行为作用的目标
        /// </summary>
        public GameobjectRotateBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        private void Init()
        {
            axis = Vector3.up;
            forbit = true;
            startangles = transform.localEulerAngles;
        }

        /// <summary>
        /// 统一的执行行为
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (!forbit)
            {
                if (transform)
                {
                    Common.Coroutine(Rotate1(ratatevalue));
                }
            }
            forbit = true;
        }

        /// <summary>
        /// 在此执行具体的行为
        /// </summary>
        public void Rotate()
        {
            // Absolute form: returns to the angles captured at construction and then applies
            // curangle, so earlier relative turns are discarded.
            transform.localEulerAngles = startangles;
            transform.Rotate(axis, curangle, Space.Self);
        }

        /// <summary>
        /// 在此执行具体的行为
        /// </summary>
        public void Rotate(float angle)
        {
            transform.Rotate(axis, angle, Space.Self);
        }

        IEnumerator Rotate1(float angle)
        {
            float percent = 0;
            float r = 0;
            doing = true;
            while (percent < 1)
            {
                yield return null;
                percent += Time.smoothDeltaTime / totaltime;
                percent = Mathf.Clamp01(percent);
                if (transform)
                {
                    // Each frame turns by the change in percent, so the turns add up to exactly
                    // angle. Example: 90° with smoothDeltaTime 1/60 moves percent by 1/9 a frame,
                    // about 10° over 9 frames.
                    transform.Rotate(axis, angle * (percent - r), Space.Self);
                }
                r = percent;
            }
            doing = false;
            //调用调度程序进行调度
            OnBehaviceCallBack(string.Empty);
        }

        /// <summary>
        /// 修改参数
        /// </summary>
        /// <param name="t"></param>
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            // t must be a boxed float; any other type, int included, throws InvalidCastException
            // on unboxing.
            float cursettingangle = (float)(object)t;
            float temangle = 0;
            // Picks the shorter way round: curangle 350 to 10 gives 10 + 360 − 350 = 20, and 10 to
            // 350 gives 350 − 360 − 10 = −20.
            if (cursettingangle - curangle > 180)
            {
                temangle = -360;
            }
            else if (cursettingangle - curangle < -180)
            {
                temangle = 360;
            }
            ratatevalue = cursettingangle + temangle - curangle;
            curangle = cursettingangle;
            curangle3.x = cursettingangle;
            
        }

        /// <summary>
        ///u:drawcanvas的角度 , V:sendcmd
        /// </summary>
        /// <typeparam name="U"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="u"></param>
        /// <param name="v"></param>
        public override void ChangeObjParam<U, V>(U u, V v)
        {
            forbit = false;
            // u is taken as a ready delta and v is ignored; curangle stays unchanged, so Rotate()
            // does not include this turn.
            ratatevalue = (float)(object)u;
            return;
        }
    }
}
