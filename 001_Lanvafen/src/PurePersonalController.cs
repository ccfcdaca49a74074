/*
 * Drives the personal page. Each toggle button calls ShowSelectView, which hands the button to
 * PersonalModel.DoAction. DoAction dispatches it to one of the handlers that SetView registers in
 * ActionDic. Guests may open only the toggle named "Home"; any other toggle shows the login view
 * first and runs the action in the login callback. lastView remembers the last toggle opened, so
 * ShowView reopens it and otherwise clicks the second toggle.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurePersonalController : UIController
{
    /// <summary>
    /// Toggle last opened by ShowSelectView; reset to null each time SetView runs.
    /// </summary>
    private GameObject lastView;

    public PurePersonalController() : base(UIType.PurePersonalView, UILayer.Forward, UIDepth.Forward)
    {
        // The controller is marked resident.
        resident = true;
    }

    protected override void SetView()
    {
        if (view != null)
        {
            ToggleButton[] toggleBtns = (view as PurePersonalView).toggleGroup.childrens;
            for (int index = 0; index < toggleBtns.Length; index++)
            {
                toggleBtns[index].ClickAction += ShowSelectView;
            }

            // Assigning with = replaces whatever delegate each key held, so running SetView again
            // does not stack handlers.
            Singleton<PersonalModel>.Instance.ActionDic["Avatar"] = InfoView;
            Singleton<PersonalModel>.Instance.ActionDic["Home"] = HomeView;
            Singleton<PersonalModel>.Instance.ActionDic["Design"] = DesignView;
            Singleton<PersonalModel>.Instance.ActionDic["Chat"] = ChatView;
            Singleton<PersonalModel>.Instance.ActionDic["Picture"] = PicsView;
            Singleton<PersonalModel>.Instance.ActionDic["Goods"] = GoodsView;
            Singleton<PersonalModel>.Instance.ActionDic["Money"] = MoneyView;
            Singleton<PersonalModel>.Instance.ActionDic["Setting"] = SettingView;
            Singleton<PersonalModel>.Instance.ActionDic["Feedback"] = FeedBackView;
            lastView = null;
        }
    }

    /// <summary>
    /// Removes this controller's handlers from the shared ActionDic before the base destroys the
    /// view.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            ToggleButton[] toggleBtns = (view as PurePersonalView).toggleGroup.childrens;
            for (int index = 0; index < toggleBtns.Length; index++)
            {
                UIClickListener.Get(toggleBtns[index].gameObject).ClickHandler -= ShowSelectView;
            }

            Singleton<PersonalModel>.Instance.ActionDic["Avatar"] -= InfoView;
            Singleton<PersonalModel>.Instance.ActionDic["Home"] -= HomeView;
            Singleton<PersonalModel>.Instance.ActionDic["Design"] -= DesignView;
            Singleton<PersonalModel>.Instance.ActionDic["Chat"] -= ChatView;
            Singleton<PersonalModel>.Instance.ActionDic["Picture"] -= PicsView;
            Singleton<PersonalModel>.Instance.ActionDic["Goods"] -= GoodsView;
            Singleton<PersonalModel>.Instance.ActionDic["Money"] -= MoneyView;
            Singleton<PersonalModel>.Instance.ActionDic["Setting"] -= SettingView;
            Singleton<PersonalModel>.Instance.ActionDic["Feedback"] -= FeedBackView;
            base.DestroyView(callback);
        }
    }

    public override void ShowView(Action callback, params object[] args)
    {
        base.ShowView(callback, args);
        UpdateAvatar();
        // Reopens the last tab; with none, the second toggle is clicked to open a default.
        if (lastView != null)
        {
            Singleton<PersonalModel>.Instance.DoAction(lastView);
        }
        else
        {
            (view as PurePersonalView).toggleGroup.childrens[1].OnClick();
        }
    }

    public override void HideView(Action callback = null)
    {
        // Adds a step to the hide callback that frees the cached Picture textures, then hides as
        // usual.
        UIUtility.CombineAction(ref callback, () => { Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Picture); });
        base.HideView(callback);
    }

    public void UpdateAvatar()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as PurePersonalView).avatar.rawImage);
    }

    private void ShowSelectView(GameObject go)
    {
        Singleton<PersonalModel>.Instance.CheckClose();
        // The guest path does not set lastView; the callback runs the chosen action and calls
        // DesignerFader(1) after login.
        if (UserHelper.AuthLevel == AuthLevel.Guest && go.name != "Home")
        {
            LoginController.loginCallback = () => { Singleton<PersonalModel>.Instance.DoAction(go); (view as PurePersonalView).DesignerFader(1); };
            Singleton<UIManager>.Instance.ShowUI(UIType.NormalLoginView, null, UIDepth.LastDepth);
        }
        else
        {
            lastView = go;
            Singleton<PersonalModel>.Instance.DoAction(go);
        }
    }

    private void InfoView(GameObject go)
    {
        // Guests get nothing here; other users see MyInfoView.
        if (UserHelper.AuthLevel == AuthLevel.Guest)
        {
            return;
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MyInfoView);
        }
    }

    private void HomeView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.RichHomeView);
    }

    private void DesignView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NewMyDesignView);
    }

    private void ChatView(GameObject go)
    {
    }

    private void PicsView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysView);
    }

    private void GoodsView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView);
    }

    private void MoneyView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MoneyView);
    }

    private void SettingView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SettingView);
    }

    private void FeedBackView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.FeedbackView);
    }
}
