using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 行为基类(抽象类)
    /// </summary>
    public abstract class GameobjectBehavious:IBehavious
    {
        /// <summary>
        /// 具体的行为体
        /// </summary>
        public BehaviousBody BB;
        /// <summary>
        /// 是否处于执行
        /// </summary>
        public bool doing;

        public GameObject Obj { get; set; }
        /// <summary>
        /// The callback starts as an empty handler so it can be invoked without a null check.
        /// </summary>
        public event AProc<object> BehaviceCallBack = (t) => { };//行为回调函数

        /// <summary>
        /// 执行行为
        /// </summary>
        public abstract void ExecuteBehavious();//行为执行时到方法

        /// <summary>
        /// 执行行为之后
        /// </summary>
        public virtual void PhyExecuteBehavious()
        {
        }

        /// <summary>
        /// 修改执行体的参数
        /// </summary>
        /// <param name="t"></param>
        public virtual void ChangeObjParam<T>(T t)
        {
        }

        /// <summary>
        /// 修改执行体的参数,能了解输入返回两种数据类型
        /// </summary>
        /// <param name="t"></param>
        public virtual void ChangeObjParam<U,V>(U u,V v)
        {

        }
        /// <summary>
        /// BB holds the concrete step a subclass runs from ExecuteBehavious.
        /// </summary>
        public delegate void BehaviousBody();//行为体：是行为的抽像方法

        /// <summary>
        /// 行为完成后的回调
        /// </summary>
        public virtual void OnBehaviceCallBack<T>(T t)
        {
            BehaviceCallBack(t);
        }
    }
}
