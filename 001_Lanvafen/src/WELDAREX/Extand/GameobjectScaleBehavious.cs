/*
 * Applies a requested scale to a transform once per request. ChangeObjParam stores the Vector3 in
 * scale and clears forbit. The next ExecuteBehavious sets localScale to ExVector.Mul(firscale,
 * scale) and sets forbit again, so later calls do nothing until a new value arrives.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 物体缩放控制
    /// </summary>
    public class GameobjectScaleBehavious : GameobjectBehavious
    {
        Transform transform;
        private bool forbit;
        public Vector3 scale;
        private Vector3 firscale;
        public Vector3 mirrore;
        public GameobjectScaleBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        /// <summary>
        /// 初始化内容
        /// </summary>
        private void Init()
        {
            forbit = true;
            firscale = Vector3.one;
            mirrore = Vector3.one;
            scale = Vector3.one;
        }
        /// <summary>
        /// 执行行为
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (!forbit) {
                Scale();
            }
            forbit = true;
        }

        /// <summary>
        /// 对象缩放
        /// </summary>
        public void Scale()
        {
            transform.localScale = ExVector.Mul(firscale, scale);
        }

        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            // T must be Vector3, or the cast through object throws; forbit has already been
            // cleared by that point.
            scale = (Vector3)(object)t;
        }
    }
}
