/*
 * Controller for DecorationListView that passes it a plan, wires its close button and, when data
 * is unsaved, asks the user whether to save. The "Not Save" answer destroys the list view and then
 * shows or hides DecorateView depending on whether MainView, ToolsView and the UI back panel are
 * loaded or active.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class DecorationListController : UIController {

    public DecorationListController()
        : base(UIType.DecorationListView, UILayer.Forward, UIDepth.Forward) {
        isJudgeClose = true;
    }

    public override void PassValue(object[] args)
    {
        // Only args[0] is read, and it must be a HousePlanInfo or the cast throws. An empty array
        // leaves planInfo unchanged.
        if (args.Length > 0)
        {
            (view as DecorationListView).planInfo = (HousePlanInfo)args[0];
        }
    }

    public override void NeedJudgeView(Action callback = null)
    {
        MessageBoxView.DisplayWithContent(
            MessageInfoStr.Prompt,
            MessageInfoStr.Update_A_list,
            MessageInfoStr.Save,
            MessageInfoStr.Not_Save,
            string.Empty,
            () =>
            {
                (view as DecorationListView).SaveInfo();
                // callback must be non-null: both answers invoke it directly, and the parameter
                // defaults to null.
                callback();
            },
            () =>
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView);
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
                {
	                
                    // DecorateView is hidden if ToolsView is not loaded or uiBack is inactive, and
                    // shown only when both hold.
                    if(!Singleton<UIManager>.Instance.LoadedUI(UIType.ToolsView))
                        Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                    else if (!Singleton<UIManager>.Instance.uiBack.gameObject.activeSelf)
                        Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                    else
                        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
	               
                }
                callback();
            });
    }
    
    protected override void SetView() {
        if (view != null)
        {
            (view as DecorationListView).close.AddClickListener(CloseBtnClick);
            if (HousePlanHelper.Plan != null) {
                // Opening the view flags the current plan as changed, when one exists.
                HousePlanHelper.Plan.Changed = true;
            }
        }
    }

    private void CloseBtnClick(GameObject obj) {
        // Unchanged data closes the view at once; otherwise the same save prompt as NeedJudgeView
        // appears, without a continuation callback.
        if ((view as DecorationListView).NoJudeInfoChanged) {
            Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView);
        }
        else
        {
	        
            MessageBoxView.DisplayWithContent(
                MessageInfoStr.Prompt,
                MessageInfoStr.Update_A_list,
                MessageInfoStr.Save,
                MessageInfoStr.Not_Save,
                string.Empty,
                () =>
                {
                    (view as DecorationListView).SaveInfo();
                },
                () =>
                {
                    Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView);
                    if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
                    {
	                    
                        if(!Singleton<UIManager>.Instance.LoadedUI(UIType.ToolsView))
                            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                        else if (!Singleton<UIManager>.Instance.uiBack.gameObject.activeSelf)
                            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
                        else
                            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
	                    
                    }
                });
        }
        // Runs on both branches right after DisplayWithContent returns, not in the dialog
        // handlers.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
    }

    public override void DestroyView(Action callback = null) {
        if (view != null)
        {
            (view as DecorationListView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            // base.DestroyView, and so callback, is reached only when a view exists.
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go) {
        // Has the GameObject parameter of a click handler and forwards to UIManager.BackUI.
        Singleton<UIManager>.Instance.BackUI();;
    }
}
