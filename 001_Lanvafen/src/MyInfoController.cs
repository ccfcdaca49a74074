/*
 * Runs the profile popup: SetView wires the close button for everyone, but for other users it also
 * wires avatar, phone, email, password, nickname, region and admin buttons, then fills the fields.
 * FillData copies UserHelper.User into the MyInfoView widgets. Avatar and nickname changes go to
 * the server first and touch local state only on an OK reply, then push the change to the personal
 * and home models. Closing destroys the popup and may reopen the decorate view that
 * MyInfoView.Show hid.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.HouseBox;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人信息弹窗
/// </summary>
public class MyInfoController : UIController
{
    /// <summary>
    /// Holds the picker only while a file is being chosen; each SetAvatar call replaces it.
    /// </summary>
    private GetLocalPic getPic;

    /// <summary>
    /// Name sent to the server, stored in a field so the reply callback writes the same value into
    /// UserHelper.User.
    /// </summary>
    private string userName;

    public MyInfoController() : base(UIType.MyInfoView, UILayer.Top, UIDepth.Back)
    { }

    /// <summary>
    /// Models update their avatars before FillData redraws this popup. SetAvatar reaches this
    /// through UIManager.Refresh once the new account data arrives.
    /// </summary>
    public override void Refresh()
    {
        Singleton<NewPersonalModel>.Instance.UpdateAvatar();
        Singleton<NewRichHomeModel>.Instance.UpdateAvatar();
        FillData();
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MyInfoView).close.AddClickListener(CloseBtnClick);
            // Guests return here, so only the close button works and FillData is not run from
            // SetView.
            if (UserHelper.AuthLevel == UserAuthLevel.Guest) return;
            (view as MyInfoView).setAvatar.onClick.AddListener(SetAvatar);
            (view as MyInfoView).setPhoneBtn.onClick.AddListener(SetPhone);
            (view as MyInfoView).bindPhoneBtn.onClick.AddListener(SetPhone);
            (view as MyInfoView).setPwd.onClick.AddListener(SetPwd);
            (view as MyInfoView).nameInputField.onEndEdit.AddListener(SaveChangeName);
            (view as MyInfoView).setEml.onClick.AddListener(SetEmail);
            (view as MyInfoView).bindEml.onClick.AddListener(SetEmail);
            (view as MyInfoView).CompanyAdmin.onClick.AddListener(SpaceAdminClick);
            (view as MyInfoView).enterpriseAdmin.onClick.AddListener(AdminClick);
            (view as MyInfoView).spacePerAdmin.onClick.AddListener(SpaceAdminClick);
            (view as MyInfoView).enterpriseHomePage.onClick.AddListener(HomePageClick);
            (view as MyInfoView).enterpriseSet.onClick.AddListener(AccsetClick);
            (view as MyInfoView).avatarBtn.onClick.AddListener(SetAvatar);
            (view as MyInfoView).doubleDropBox.selectObjAction = Selectobj;
            (view as MyInfoView).coloseBtn.onClick.AddListener(panoramaColseClick);
            // Filled after the listeners are attached, so text written into nameInputField here
            // raises no onEndEdit.
            FillData();
        }
    }

    /// <summary>
    /// Fades the panorama tip's CanvasGroup to 0 over 0.2 s and only then deactivates it. It undoes
    /// the fade-in started by a SetSpace button in MyInfoView.
    /// </summary>
    private void panoramaColseClick()
    {
        ((view as MyInfoView).panoramaTips).GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => { (view as MyInfoView).panoramaTips.gameObject.SetActive(false); });
    }

    private void Selectobj(int arg1, string arg2)
    {
        // arg1 is the selected region id sent to the server; arg2 only appears in this log.
        Debug.Log((arg1 + "          " + arg2));
        Lanvafen.HouseBox.APIHelper.DoWaiting();
        Lanvafen.HouseBox.APIHelper.ModifyLocation(arg1, (r, s) =>
        {
            if (s == HTTPStatus.OK) { }
        });
    }

    #region 保存个人昵称改变
    private void SaveChangeName(string arg0)
    {
        // Leaving the field with the name unchanged sends no request.
        if (arg0.Equals(UserHelper.User.Name)) return;
        // The value sent is read from the input field rather than taken from the event argument.
        userName = (view as MyInfoView).nameInputField.text;
        Lanvafen.MelvoVio.APIHelper.ModifyNickname(userName, (e, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                // Local name and both models change only after the server answers OK; on failure
                // the field keeps the typed text.
                UserHelper.User.Name = userName;
                Singleton<NewPersonalModel>.Instance.UpdateName();
                Singleton<NewRichHomeModel>.Instance.UpdateUserName();
            }
        });
    }
    #endregion

    #region 跳转二维码企业设置界面
    private void AccsetClick()
    {
        Debug.Log("企业设置按钮");
    }
    #endregion

    #region 跳转二维码企业后台管理界面
    private void HomePageClick()
    {
        // Shows a QR code for the enterprise workspace that MyInfoView stored in spaceEnterId
        // while building its workspace list.
        Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.EnterpriseLink((view as MyInfoView).spaceEnterId), "扫描二维码进入后台管理");
    }
    #endregion

    #region 跳转二维码个人空间管理界面
    private void SpaceAdminClick()
    {
        Debug.Log("空间管理按钮");
    }
    #endregion

    #region 跳转企业管理场景
    private void AdminClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.CompanyView);
    }
    #endregion

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="obj"></param>
    private void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.MyInfoView);
        // Undoes MyInfoView.Show, which hid DecorateView; it is shown again only when MainView is
        // loaded and the back layer is active.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) && Singleton<UIManager>.Instance.uiBack.gameObject.activeSelf)
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
    }

    /// <summary>
    /// base.DestroyView runs only when a view exists, so a second call does nothing.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView();
        }
    }

    /// <summary>
    /// Needs a live view, because every line casts it. Each pair of bind/set buttons shows "bind"
    /// when the value is empty and "set" otherwise.
    /// </summary>
    private void FillData()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as MyInfoView).rawImage);
        (view as MyInfoView).phoneNum.text = UserHelper.User.Phone;
        (view as MyInfoView).nameInputField.text = UserHelper.User.Name;
        (view as MyInfoView).emailNum.text = UserHelper.User.Email;
        // A null or empty phone counts as unbound.
        if (String.IsNullOrEmpty(UserHelper.User.Phone))
        {
            (view as MyInfoView).bindPhoneBtn.gameObject.SetActive(true);
            (view as MyInfoView).setPhoneBtn.gameObject.SetActive(false);
        }
        else
        {
            (view as MyInfoView).bindPhoneBtn.gameObject.SetActive(false);
            (view as MyInfoView).setPhoneBtn.gameObject.SetActive(true);
        }
        if (String.IsNullOrEmpty(UserHelper.User.Email))
        {
            (view as MyInfoView).bindEml.gameObject.SetActive(true);
            (view as MyInfoView).setEml.gameObject.SetActive(false);
        }
        else
        {
            (view as MyInfoView).bindEml.gameObject.SetActive(false);
            (view as MyInfoView).setEml.gameObject.SetActive(true);
        }
        (view as MyInfoView).OnEnable();
    }

    /// <summary>
    /// Signs out on the server and locally, runs the global logout callback, closes this popup and
    /// then drops the cached avatar texture.
    /// </summary>
    private void LoginOut()
    {
        Lanvafen.MelvoVio.APIHelper.Logout();
        UserHelper.Logout();
        GlobalFunc.LoginOutCallback();
        DestroyView();
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Avatar);
    }

    private void SetAction(GameObject go)
    {
        // Guests cannot start personal actions.
        if (UserHelper.AuthLevel == UserAuthLevel.Guest) return;
        Singleton<PersonalModel>.Instance.DoAction(go);
    }


    /// <summary>
    /// 设置头像
    /// </summary>
    private void SetAvatar()
    {
        // The picked texture is uploaded as PNG; only on an OK reply the account is read again,
        // for its new avatar, and the panel refreshed, which shows it here and on the personal bar.
        getPic = new GetLocalPic { callback = (Texture2D t) =>
        {
            Lanvafen.MelvoVio.APIHelper.DoWaiting();
            var data = t.EncodeToPNG();
            Lanvafen.MelvoVio.APIHelper.ModifyAvatar(data, (e, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    UserHelper.GetUserInfo(st => Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView));
                }
            });
        } };
        getPic.SelectFile();
    }

    /// <summary>
    /// 名字
    /// </summary>
    /// <param name="obj"></param>
    private void SetName(GameObject obj)
    {
    }

    /// <summary>
    /// 性别
    /// </summary>
    /// <param name="obj"></param>
    private void SetSex(GameObject obj)
    {
        Debug.Log("性别 " + obj.name);
    }

    /// <summary>
    /// 邮箱验证
    /// </summary>
    private void SetEmail()
    {
        // Phone, email and password all open SetVerifyView, told apart only by its argument: 1 for
        // phone, 2 for email, 3 for password.
        Singleton<UIManager>.Instance.ShowUI(UIType.SetVerifyView, null, 2);
    }

    /// <summary>
    /// 手机验证
    /// </summary>
    private void SetPhone()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetVerifyView, null, 1);
    }

    /// <summary>
    /// 个人认证
    /// </summary>
    /// <param name="obj"></param>
    private void SetAuthentic(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.AuthenticationView);
    }

    /// <summary>
    /// 密码修改
    /// </summary>
    private void SetPwd()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetVerifyView, null, 3);
    }

    /// <summary>
    /// 品牌管理
    /// </summary>
    /// <param name="obj"></param>
    private void BrandManager(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView);
    }

    /// <summary>
    /// 个人主页
    /// </summary>
    /// <param name="go"></param>
    private void ShowPersonalHomeView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
    }
}
