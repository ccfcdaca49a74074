/*
 * Controls the paving tool view. Opening it enables AreaDraw under the 2D parent and starts paving
 * with the passed arguments. Closing it shuts both down, and leaving it first asks for
 * confirmation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lanvafen.HouseBox.Models;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;

public class JoinToolController : UIController
{
    private JoinToolView joinView;
    private Lanvafen.MelvoVio.Models.IVector3 mousePosition;
    public JoinToolController() : base(UIType.JoinToolView, UILayer.Back, UIDepth.Forward)
    {
        this.isJudgeClose = true;
    }

    public override void PassValue(object[] args)
    {
        base.PassValue(args);
        // AreaDraw is enabled before BeginPaving receives the same arguments that were passed to
        // the controller.
        GlobalValue._2DParent.GetComponent<AreaDraw>().enabled = true;
        GlobalValue._2DParent.GetComponent<AreaDraw>().BeginPaving(args);
    }

    protected override void SetView()
    {
        if (view != null)
        {
            joinView = view as JoinToolView;
            // Resets minTogGroup to its first state; joinView is assigned only here, so
            // HideOrActiveRightView needs SetView to have run first.
            joinView.minTogGroup.ForceChangeState(0);
        }
    }

    public void StartDrag(GameObject go,string pavingname)
    {
        mousePosition = null;
        int index = int.Parse(go.name);
    }

    private System.Collections.IEnumerator YieldAddPaving(AssetDetail pavingCell, string pavingname)
    {
        yield return new WaitUntil(() => mousePosition != null);
        if (pavingCell != null)
        {
            EventDispatcher.TriggerEvent(MyEventType.AddPaving, pavingCell, mousePosition, pavingname);
        }
    }

    public override void NeedJudgeView(Action callback = null)
    {
        // The one action given closes the view with false and then invokes the optional callback.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
         {
             (view as JoinToolView).Close(false);
             callback?.Invoke();
         }, null);
    }

    public void ExecuteClose()
    {
        // AreaDraw closes before the view does.
        GlobalValue._2DParent.GetComponent<AreaDraw>().Close();
        (view as JoinToolView).ExecuteClose();
    }

    public void HideOrActiveRightView(bool trueFalse)
    {
        joinView.threeArea.gameObject.SetActive(trueFalse);
    }
}
