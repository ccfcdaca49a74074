/*
 * Runs the change-email dialog. It takes an old code through PassValue and requests a code for the
 * new address. It then submits old code, new address and new code to APIHelper.ModifyEmail. On a
 * zero status it copies the new address into UserHelper.User, destroys the dialog and refreshes
 * MyInfoView. PassValue must run before Submit, or oldCode is still null.
 */
using Lanvafen.HouseBox;
using System;
using UnityEngine;

public class SetEmailController : UIController
{
    public string oldCode;
    public SetEmailController() : base(UIType.SetEmailView, UILayer.Top, UIDepth.LastDepth) { }

    public override void PassValue(object[] args)
    {
        if (args != null)
        {
            if (args.Length > 0)
            {
                // Only the first argument is used, and it must be a string or the cast throws.
                oldCode = (string)args[0];
            }
            Debug.Log(oldCode);
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetEmailView).close.AddClickListener(CloseBtn);
            // Assigned with =, so it replaces any handler already on that listener instead of
            // adding one.
            UIClickListener.Get((view as SetEmailView).newGetCode.gameObject).ClickHandler = (EmailGetCode);
            (view as SetEmailView).submitBtn.button.onClick.AddListener(Submit);
            base.SetView();
        }
    }

    void CloseBtn(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.SetEmailView);
    }

    void Submit()
    {
        APIHelper.DoWaiting();
        APIHelper.ModifyEmail(oldCode, (view as SetEmailView).emailInput.TextContent, (view as SetEmailView).codeInput.TextContent, (e, s) =>
        {
            if (s == 0)
            {
                UserHelper.User.Email = (view as SetEmailView).emailInput.inputField.text;
                Singleton<UIManager>.Instance.DestroyUI(UIType.SetEmailView);
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }

    public void EmailGetCode(GameObject go)
    {
        // A missing "@" is the only address check here; it reports Account_Is_Illegal and sends no
        // request.
        if (!(view as SetEmailView).emailInput.TextContent.Contains("@"))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Account_Is_Illegal);
            return;
        }
        // The button's EmailGetCode component is filled just before Execute, which reads emailNum
        // and codeType.
        var emailCode = go.GetComponent<EmailGetCode>();
        emailCode.emailNum = (view as SetEmailView).emailInput.TextContent;
        emailCode.codeType = 8;
        emailCode.Execute();
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
