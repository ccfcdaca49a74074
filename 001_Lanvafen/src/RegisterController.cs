/*
 * Runs the registration screen: it binds the view's buttons and inputs, requests a verification
 * code, checks the phone, code and password, then submits the registration. After a successful
 * registration it fetches the user info, tears down this view and the background, and may move
 * from the login screen to the home views. Listeners attached in SetView are detached in
 * DestroyView, so the two lists must change together.
 */
using Lanvafen.MelvoVio;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RegisterController : UIController
{
    public RegisterController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth) { }


    /// <summary>
    /// Optional arguments: args[0] is a UIDepth that moves the view unless it is None, and args[1]
    /// is a bool for the agreement toggle.
    /// </summary>
    public override void PassValue(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            UIDepth nextDepth = (UIDepth)args[0];
            if (nextDepth != UIDepth.None)
            {
                SetDepth(nextDepth);
                // Only the NormalRegisterView variant, when brought to Forward depth, has its
                // offsetShow turned off; every other depth keeps it.
                if (uiType == UIType.NormalRegisterView)
                {
                    if (nextDepth == UIDepth.Forward)
                    {
                        ((NormalRegisterView)view).offsetShow = false;
                    }
                }
            }
        }

        // Checked separately, so a single-argument call sets depth and leaves the toggle as it is.
        if (args != null && args.Length > 1)
        {
            ((RegisterView)view).agree.toggle.isOn = (bool)args[1];
        }
    }
    protected override void SetView()
    {
        if (view != null)
        {
            ((RegisterView)view).back.AddClickListener(Back);
            ((RegisterView)view).sendCode.button.onClick.AddListener(GetCode);
            ((RegisterView)view).passwordInput.inputField.onEndEdit.AddListener(CheckLength);
            ((RegisterView)view).register.button.onClick.AddListener(Register);
            ((RegisterView)view).serviceContract.AddClickListener(ServiceContract);
        }
    }

    /// <summary>
    /// Hides this view rather than destroying it before showing the contract screen.
    /// </summary>
    private void ServiceContract(GameObject obj)
    {
        HideView();

        Singleton<UIManager>.Instance.ShowUI(UIType.ServerContentView);
    }

    /// <summary>
    /// Checks the password each time editing ends. A length of 5 or 17 reports Psw_Limit, while 6
    /// to 16 passes. It only reports and blocks nothing; Register repeats the check.
    /// </summary>
    void CheckLength(string arg0)
    {
        if (arg0.Length < 6 || arg0.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
        }
    }

    /// <summary>
    /// When view is null, base.DestroyView is skipped, so the callback is never invoked.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            ((RegisterView)view).back.RemoveClickListener(Back);

            ((RegisterView)view).sendCode.button.onClick.RemoveListener(GetCode);
            ((RegisterView)view).passwordInput.inputField.onEndEdit.RemoveListener(CheckLength);
            ((RegisterView)view).register.button.onClick.RemoveListener(Register);
            ((RegisterView)view).serviceContract.RemoveClickListener(ServiceContract);
            base.DestroyView(callback);
        }
    }
    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    /// <summary>
    /// The send-code button stays disabled while the request runs.
    /// </summary>
    void GetCode()
    {
        string phone = ((RegisterView)view).phoneInput.inputField.text;

        ((RegisterView)view).sendCode.Interactable = false;

        ((RegisterView)view).sendCode.text.color = new Color(0.6039216f, 0.6039216f, 0.6039216f);
        // On success the view's countdown starts and the button stays disabled. On failure it is
        // enabled again at once. The text colour is restored in both cases.
        APIHelper.ApplyAuthCode(phone, 1, (empty, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                ((RegisterView)view).StartTimeCount();
            }
            else
            {
                ((RegisterView)view).sendCode.Interactable = true;
            }
            ((RegisterView)view).sendCode.text.color = new Color(1f, 0.627451f, 0.09803922f);
        });
    }

    private void Register()
    {
        // Validation reads TextContent. The submitted values are read separately from each
        // inputField.text.
        string nickName = string.Empty;
        string password = string.Empty;
        string checkCode = string.Empty;

        nickName = ((RegisterView)view).phoneInput.TextContent;
        checkCode = ((RegisterView)view).checkCodeInput.TextContent;
        password = ((RegisterView)view).passwordInput.TextContent;

        if (nickName == string.Empty || password == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Psw);
            return;
        }

        if (checkCode == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Code);
            return;
        }

        // The same 6 to 16 bound as CheckLength, but here it stops submission.
        if (password.Length < 6 || password.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
            return;
        }

        // A registration that does not return OK does nothing further here. Any user feedback must
        // come from UserHelper.
        UserHelper.Register(string.Empty, ((RegisterView)view).phoneInput.inputField.text, ((RegisterView)view).passwordInput.inputField.text, ((RegisterView)view).checkCodeInput.inputField.text
            , (registerStatus) =>
            {
                if (registerStatus == HTTPStatus.OK)
                {
                    // The callback ignores getUserInfoStatus, so teardown proceeds even if
                    // fetching user info fails.
                    UserHelper.GetUserInfo((getUserInfoStatus) =>
                    {
                        DestroyView(() =>
                        {
                            // Replaces the login screen with the home views only when it is
                            // current, and only if NewRichHomeView is not already loaded.
                            if (Singleton<UIManager>.Instance.currentUI == UIType.HomeLoginView)
                            {
                                Singleton<UIManager>.Instance.DestroyUI(UIType.HomeLoginView);
                                if (!Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
                                {
                                    Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
                                    Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView);
                                }
                            }

                            Singleton<PersonalModel>.Instance.UpdateAvatar();
                        });
                        Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                        // The login callback is run once and then cleared, so a later login cannot
                        // fire it again.
                        if (LoginController.loginCallback != null)
                            LoginController.loginCallback();
                        LoginController.loginCallback = null;
                    });
                }
            });
    }
}
