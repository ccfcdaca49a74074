/*
 * Controls the home screen: SetView binds its five buttons to navigation handlers, and DestroyView
 * unbinds those same handlers before the base teardown. Login and register hide the home view
 * first. Appreciate and direction destroy it and open PurePersonalView at forward depth, and
 * go-ahead opens SearchView.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class HomeController : UIController
{
    public HomeController() : base(UIType.HomeView, UILayer.Back, UIDepth.Forward)
    {

    }
    /// <summary>
    /// 注册View组件事件
    /// </summary>
    protected override void SetView()
    {
        if (view != null)
        {
            (view as HomeView).login.button.onClick.AddListener(GoLogin);
            (view as HomeView).register.button.onClick.AddListener(GoRegister);

            (view as HomeView).appreciate.button.onClick.AddListener(GoAppreciate);
            (view as HomeView).direction.button.onClick.AddListener(GoDirection);
            (view as HomeView).goAhead.button.onClick.AddListener(GoAhead);
        }
    }
    /// <summary>
    /// 清除组件监听事件
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        // Listeners are removed before base.DestroyView is called; when view is null nothing here
        // runs, so the callback is not invoked either.
        if (view != null)
        {
            (view as HomeView).login.button.onClick.RemoveListener(GoLogin);
            (view as HomeView).register.button.onClick.RemoveListener(GoRegister);

            (view as HomeView).appreciate.button.onClick.RemoveListener(GoAppreciate);
            (view as HomeView).direction.button.onClick.RemoveListener(GoDirection);
            (view as HomeView).goAhead.button.onClick.RemoveListener(GoAhead);

            base.DestroyView(callback);
        }
    }
    private void GoLogin()
    {
        // The next screen is opened inside the hide callback, so it appears only after the home
        // view's hide step finishes.
        HideView(() =>
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
        });
    }
    private void GoRegister()
    {
        HideView(() =>
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.HomeRegisterView);
        });
    }

    private void GoAppreciate()
    {
        DestroyView();
        Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
        Singleton<UIManager>.Instance.SetUIDepth(UIType.PurePersonalView, UIDepth.Forward);
    }
    private void GoDirection()
    {
        DestroyView();

        Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
        Singleton<UIManager>.Instance.SetUIDepth(UIType.PurePersonalView, UIDepth.Forward);

        // The guide opens only while GuideController.guide is false, on top of the personal view
        // just shown.
        if (!GuideController.guide)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.GuideView, null, 0);
        }

    }
    private void GoAhead()
    {
        // Unlike login and register, SearchView is opened at once without waiting for a hide
        // callback, so it appears while the home view is still fading.
        HideView();
        Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
    }
}
