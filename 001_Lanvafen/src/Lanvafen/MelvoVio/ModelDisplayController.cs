/*
 * Controller for the model display view. It hands the view its exploded-view flag, target object
 * and decoration data, and it sets isJudgeClose so that leaving is routed through NeedJudgeView,
 * which shows a prompt dialog first.
 */
namespace Lanvafen.MelvoVio
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using System;
    using Lanvafen.HouseBox;
    using Lanvafen.HouseBox.Models;
    using UnityEngine.SceneManagement;

    public class ModelDisplayController : UIController
    {
        public ModelDisplayController() : base(UIType.ModelDisplayView, UILayer.Back, UIDepth.Forward)
        {
            isJudgeClose = true;
        }

        /// <summary>
        /// Expects args in this order: a bool exploded-view flag, the GameObject target and the
        /// DecoData. Fewer entries or wrong types throw here.
        /// </summary>
        public override void PassValue(object[] args)
        {
            (view as ModelDisplayView).HasExplodedView = (bool)args[0];
            (view as ModelDisplayView).Target = (GameObject)args[1];
            (view as ModelDisplayView).DecoData = (DecoData)args[2];
        }

        public override void NeedJudgeView(Action callback = null)
        {
            // The supplied action closes the view without camera easing and then invokes callback.
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
            {
                (view as ModelDisplayView).Close(false);
                callback.Invoke();
            });
        }
    }
}
