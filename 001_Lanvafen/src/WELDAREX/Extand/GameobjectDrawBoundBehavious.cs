/*
 * Keeps a DrawBoundBox on a transform sized to match that object's collider bounds.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    class GameobjectDrawBoundBehavious : GameobjectBehavious
    {
        private Transform transform;
        private Bounds bounds;
        private DrawBoundBox dbb;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_trans"></param>
        public GameobjectDrawBoundBehavious(Transform _trans)
        {
            transform = _trans; Init();
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        private void Init()
        {
            dbb = transform.gameObject.AddComponent<DrawBoundBox>();
            // bounds still holds its default value here, so the box starts with zero center and
            // zero size until ExecuteBehavious copies in the collider's world-space bounds.
            dbb.InitBound(bounds.center,bounds.size);
        }
        public override void ExecuteBehavious()
        {
            bounds = transform.GetComponent<Collider>().bounds;
            dbb.InitBound(bounds.center, bounds.size);
        }
    }
}
