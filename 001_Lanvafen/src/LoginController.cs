/*
 * Runs a login screen. It wires the view's buttons to handlers and checks either the
 * account/password pair or the phone/code pair, depending on which input group is visible. On a
 * successful login it fetches the user's info, tears down the view and opens the home, personal
 * and sign-in screens. Listeners added in SetView are removed in DestroyView before the base
 * teardown.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class LoginController : UIController {
    public LoginController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth)
    {
    }

    /// <summary>
    /// Static, so every instance shares it. It runs once after a successful login and is then
    /// cleared. Back also clears it, so a cancelled login never fires it.
    /// </summary>
    public static System.Action loginCallback;

    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            // The first argument is cast straight to UIDepth, so any other type throws.
            // UIDepth.None leaves the current depth unchanged.
            UIDepth depth = (UIDepth) args[0];
            if (depth != UIDepth.None)
            {
                SetDepth(depth);
                // A NormalLoginView brought forward is shown without its offset.
                if (this.uiType == UIType.NormalLoginView && depth == UIDepth.Forward)
                {
                    (this.view as NormalLoginView).offsetShow = false;
                }
            }
        }
    }

    protected override void SetView()
    {
        if (this.view != null)
        {
            (this.view as LoginView).back.AddClickListener(Back);
            (this.view as LoginView).login    .button.onClick.AddListener(Login);
            (this.view as LoginView).register .AddClickListener(Register);
            (this.view as LoginView).sendCode .button.onClick.AddListener(GetCode);
            (this.view as LoginView).forgetPassword.AddClickListener(ForgetPassWord);
        }
    }
    
    public override void DestroyView(Action callback = null)
    {
        // With no view, nothing happens: base.DestroyView is not reached and the callback is never
        // invoked.
        if (this.view != null)
        {
            (this.view as LoginView).back.RemoveClickListener(Back);
            (this.view as LoginView).login    .button.onClick.RemoveListener(Login);
            (this.view as LoginView).sendCode .button.onClick.RemoveListener(GetCode);
            (this.view as LoginView).register .RemoveClickListener(Register);
            (this.view as LoginView).forgetPassword.RemoveClickListener(ForgetPassWord);
            base.DestroyView(callback);
        }
    }
    

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
        loginCallback = null;
        
    }

    

    private void Login()
    {
        
        string accountNumber  = string.Empty;
        string passWord       = string.Empty;
        string linkCode    = string.Empty;
        // The visible input group picks the mode. In password mode linkCode stays empty, and in
        // code mode passWord stays empty; both are passed to UserHelper.Login.
        if ((this.view as LoginView).accountInput.transform.parent.gameObject.activeSelf)
        {
            accountNumber = (this.view as LoginView).accountInput.TextContent;
            passWord      = (this.view as LoginView).passwordInput.TextContent;
            if (accountNumber == string.Empty || passWord == string.Empty)
            {
                HTTPEvents.ErrorHandle(-1,InfoStr.Empty_PhoneNum_Or_Psw);
                return;
            }
        }
        else
        {
            accountNumber = (this.view as LoginView).phoneInput.TextContent;
            linkCode      = (this.view as LoginView).codeInput.TextContent;
            if (accountNumber == string.Empty || linkCode == string.Empty)
            {
                HTTPEvents.ErrorHandle(-1,InfoStr.Empty_PhoneNum_Or_Code);
                return;
            }
        }
        // A non-success status is not handled here.
        UserHelper.Login(accountNumber, passWord, linkCode, status =>
        {
            if (status == HTTPStatus.Success)
            {
                UserHelper.GetUserInfo(callback =>
                {
                    // BgView is destroyed and loginCallback runs right after this teardown is
                    // started.
                    DestroyView(() =>
                    {
                        // Home and personal views open only on the first login, so logging in
                        // again does not create them twice.
                        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
                        {
                            Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView, null);
                            Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView, null);
                        }
                        Singleton<PersonalModel>.Instance.UpdateAvatar();
                        Singleton<TagManager>.Instance.ClearData();
                        Singleton<UIManager>.Instance.ShowUI(UIType.SignInView, null);
                    });
                    Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                    if (loginCallback != null)
                    {
                        loginCallback();
                    }

                    loginCallback = null;
                });
            }
        });
    }

    private void Register(GameObject go)
    {
        // The Unity object converts to true only when the view is a HomeLoginView. Either branch
        // reopens registration at this controller's current depth.
        if (this.view as HomeLoginView)
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.HomeRegisterView, null, uiDepth); });
        }
        else
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.NormalRegisterView, null, uiDepth); });
        }
    }

    private void ForgetPassWord(GameObject obj)
    {
        // Only the home login view opens the modify screen; other views ignore the click.
        if (this.view as HomeLoginView)
        {
            HideView(() => { Singleton<UIManager>.Instance.ShowUI(UIType.HomeModifyView, null, uiDepth); });
        }
    }
    /// <summary>
    /// 获取验证码
    /// </summary>
    private void GetCode()
    {
        string telephone = (this.view as LoginView).phoneInput.inputField.text;
        (this.view as LoginView).sendCode.text.color = new Color(0.6039216f,0.6039216f,0.6039216f);
        APIHelper.ApplyAuthCode(telephone, 2, (empty, status) =>
        {
            // The countdown starts only when the code request succeeds.
            if (status == HTTPStatus.Success)
            {
                (this.view as LoginView).StartTimeCount();
            }
            (this.view as LoginView).sendCode.text.color = new Color(1,0.627451f,0.09803922f);
        });
    }
}
