/*
 * Prefills the nickname form with the current user name and sends a changed name to the server. On
 * success it goes back and refreshes the info view.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

/// <summary>
/// 修改名称
/// </summary>
public class SetNameController : UIController
{
    public SetNameController() : base(UIType.SetNameView, UILayer.Forward, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (this.view != null)
        {
            (view as SetNameView).back.AddClickListener(Back);
            (view as SetNameView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as SetNameView).nameInput.TextContent = UserHelper.User.Name;
            (view as SetNameView).submitBtn.button.onClick.AddListener(Submit);

            base.SetView();
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void Submit()
    {
        string nickName = (view as SetNameView).nameInput.TextContent;
        // Submitting the unchanged name shows an error and sends no request. An empty name is not
        // checked here.
        if (nickName == UserHelper.User.Name)
        {
            HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.UnModifyName);
            return;
        }

        APIHelper.DoWaiting();
        APIHelper.ModifyNickname((view as SetNameView).nameInput.TextContent, delegate (Empty e, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // Back ignores its argument and just calls BackUI, so null is accepted; the info
                // view is refreshed afterwards.
                Back(null);
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
}
