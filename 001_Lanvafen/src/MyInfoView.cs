/*
 * Builds the profile popup's workspace list once, at wake: one card per workspace of
 * UserHelper.User, cloned from spaceView. Each card shows a package label with a hover panel of
 * resource quotas, a button that switches to that workspace, and an optional button that shows a
 * QR code. Switching saves the account, starts a helper process and quits. The view also records
 * the first enterprise workspace in spaceEnterId for MyInfoController. GetGMTDateTime turns a
 * workspace's ValidPeriod, counted in seconds, into the expiry time shown on the card.
 */
using Lanvafen.HouseBox;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 我的信息界面
/// </summary>
public class MyInfoView : PersonalNextView
{
    /// <summary>
    /// Maps User.City to the label shown in togCity; MyInfoController sets its selectObjAction.
    /// </summary>
    public DoubleDropBox doubleDropBox;//二级下拉框
    public Text togCity;//地市区

    //接口对接
    public Button setAvatar;     //个人头像
    public Button setPwd;        //密码选择
    public Button setEml;        //邮箱选择
    public Button setPhoneBtn;       //手机号选择
    public Button bindEml;           //邮箱绑定
    public Button bindPhoneBtn;          //手机绑定

    public Button spacePerAdmin;     //进入个人管理
    public Button CompanyAdmin;      //进入个人管理
    public Button enterpriseSet;     // 企业设置
    public Button enterpriseAdmin;   // 进入管理
    public Button enterpriseHomePage;    // 企业后台
    public InputField nameInputField;    //昵称输入
    public Text phoneNum;            //显示手机
    public Text emailNum;          //显示邮箱  
    public Text cityText;            //地市区

    public string[] content = new string[] { "未认证", "认证审核中", "认证失败", "已认证" };
    public GameObject avatarShowObj;//头像的的显示Obj
    public GameObject avatarBtnObj;//头像的的显示Obj
    public Button avatarBtn;
    public Text remainingTime;
    /// <summary>
    /// Template card; each workspace gets its own clone, and this object stays as it was.
    /// </summary>
    public GameObject spaceView;
    [HideInInspector]
    public Button spaceSetMainSpace;
    /// <summary>
    /// Looked up in WhenAwake before Initializefolatwindow, which shows or hides it.
    /// </summary>
    Transform enterAdmin;

    /// <summary>
    /// Row template inside the card being built; one active copy is made for each resource.
    /// </summary>
    GameObject PermissionColoe;
    Transform BGiamge;
    Text PackageText;

    public Transform grid;
    protected override void WhenAwake()
    {
        // Must come before Initializefolatwindow, which uses enterAdmin.
        enterAdmin = transform.Find("EnterAdmin");
        base.WhenAwake();
        Initializefolatwindow();

        // Hovering the avatar shows avatarBtnObj, and leaving hides it again.
        UIClickListener.Get(avatarShowObj).MouseEnterHandler = EnterButtonOpen;
        UIClickListener.Get(avatarShowObj).MouseExitHandler = ExitButtonOff;
    }


    #region 用于存放空间信息
    public RawImage rawImage;
    public Button coloseBtn;
    public Transform panoramaTips;
    public RawImage qrCodeRaw;
    #endregion
    [HideInInspector]
    public string spaceEnterId;
    public override void Show(Action callback = null)
    {
        base.Show(callback);
        // Hides PersonalHomeView. DecorateView is hidden only when MainView is loaded, and
        // MyInfoController.CloseBtnClick shows it again.
        Singleton<UIManager>.Instance.HideUI(UIType.PersonalHomeView);
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
    }

    private void Initializefolatwindow()
    {
        for (int j = 0; j < UserHelper.User.Workspaces.Count; j++)
        {
            var tempWork = UserHelper.User.Workspaces[j];
            // Card j sits 93 units lower than the template, so card 2 is 186 units down.
            var spaceViewclone = Instantiate(spaceView, spaceView.transform.parent, false);
            (spaceViewclone.transform as RectTransform).anchoredPosition = new Vector2((spaceView.transform as RectTransform).anchoredPosition.x, (spaceView.transform as RectTransform).anchoredPosition.y - 93 * j);
            // A workspace without a CompanyId is labelled as the personal space, with a
            // LanguageItem added to the label.
            if (string.IsNullOrEmpty(tempWork.CompanyId))
            {
                spaceViewclone.transform.Find("Name").GetComponent<Text>().text = "个人空间";
                spaceViewclone.transform.Find("Name").gameObject.AddComponent<LanguageItem>();
            }
            else
            {
                spaceViewclone.transform.Find("Name").GetComponent<Text>().text = tempWork.Name;
            }
            // The click fades the panorama tips in over 0.2 s and loads the QR image for this
            // workspace's link. tempWork is declared inside the loop, so each button keeps its own
            // workspace.
            spaceViewclone.transform.Find("SetSpace").GetComponent<Button>().onClick.AddListener(() =>
            {
                panoramaTips.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() => { panoramaTips.gameObject.SetActive(true); });
                qrCodeRaw.texture = QrCode.Encoding(UserHelper.UserLink(tempWork.Id));
            });

            // Expiry is now plus ValidPeriod seconds, as computed by GetGMTDateTime.
            spaceViewclone.transform.Find("Floatwindow/TimeView/timeNum").GetComponent<Text>().text = GetGMTDateTime(System.DateTime.Now, tempWork.ValidPeriod).ToString("yyyy-MM-dd HH:mm:ss");
            PermissionColoe = spaceViewclone.transform.Find("Floatwindow/CaseView/ModelView").gameObject;
            spaceViewclone.gameObject.SetActive(true);
            PackageText = spaceViewclone.transform.Find("PackageText").GetComponent<Text>();
            PackageText.text = tempWork.Package;
            PackageText.gameObject.AddComponent<LanguageItem>();
            // Hovering the package label shows the card's Floatwindow, and leaving hides it,
            // through EnterMouse and ExitMouse.
            UIClickListener.Get(PackageText.gameObject).MouseEnterHandler = EnterMouse;
            UIClickListener.Get(PackageText.gameObject).MouseExitHandler = ExitMouse;
            spaceSetMainSpace = spaceViewclone.transform.Find("AdminSpace").GetComponent<Button>();
            spaceSetMainSpace.onClick.AddListener(() =>
            {
                // Switching asks for confirmation first; nothing is sent unless the user confirms.
                MessageBoxView.DisplayWithContent("切换空间", "切换空间将自动重启软件，请注意保存数据！", "切换并重启", string.Empty, "取消", () =>
                {
                    APIHelper.DoWaiting();
                    APIHelper.SwitchWorkspace(tempWork.Id, (workSpace, status) =>
                    {
                        if (status == HTTPStatus.OK)
                        {
                            // On OK the returned workspace becomes current and replaces its entry
                            // in the list, if the list has one, before the account is saved under
                            // "account".
                            UserHelper.User.WorkspaceId = workSpace.Id;
                            var index = UserHelper.User.Workspaces.FindIndex(x => x.Id == workSpace.Id);
                            if (index >= 0)
                            {
                                UserHelper.User.Workspaces[index] = workSpace;
                            }
                            StorageHelper.Save(UserHelper.User, "account");
                            var curProcess = System.Diagnostics.Process.GetCurrentProcess();
                            // The helper gets this process's id and executable path, then the app
                            // quits.
                            var arg = $"-switchworkspace {curProcess.Id} \"{curProcess.MainModule.FileName}\"";
                            ExecuteInternalMono.ProcessStart("HouseBoxHelper", arg);
                            GlobalFunc.QuitApplication(true);
                        }
                    });
                });
            });
            // The current workspace's switch button is disabled and its text drawn with alpha
            // 60/255; other cards use full alpha.
            if (tempWork.Id == UserHelper.User.WorkspaceId)
            {
                spaceSetMainSpace.interactable = false;
                spaceSetMainSpace.transform.Find("Text").GetComponent<Text>().color = new Color(1, 140 / 255f, 20 / 255f, 60 / 255f);
            }
            else
            {
                spaceSetMainSpace.interactable = true;
                spaceSetMainSpace.transform.Find("Text").GetComponent<Text>().color = new Color(1, 140 / 255f, 20 / 255f, 255 / 255f);
            }
            // The SetSpace button is shown only for Type >= 1; otherwise it keeps its state from
            // the template.
            if (tempWork.Type >= 1)
            {
                spaceViewclone.transform.Find("SetSpace").gameObject.SetActive(true);
            }
            for (int k = 0; k < tempWork.Resources.Count; k++)
            {
                var permission = tempWork.Resources[k];
                var FolaView = Instantiate(PermissionColoe, PermissionColoe.transform.parent);
                FolaView.SetActive(true);
                Text FolaText = FolaView.transform.Find("Text").GetComponent<Text>();
                // A row reads as name, colon, available/total and unit, such as "Disk: 3/10GB".
                FolaText.text = permission.Name + ": " + permission.AvailableAmount + "/" + permission.TotalAmount + permission.Unit;
                if (tempWork.Resources.Count > 2)
                {
                    BGiamge = spaceViewclone.transform.Find("Floatwindow/Image");
                    // With more than two resources, the float window grows 36 units for each extra
                    // row. Four resources give 401 by 352.
                    BGiamge.GetComponent<RectTransform>().sizeDelta = new Vector2(401, 280 + (tempWork.Resources.Count - 2) * 36);
                }
            }
        }

        togCity.text = doubleDropBox.IdFindCity(UserHelper.User.City);

        if (UserHelper.User.Workspaces.Count > 0)
        {
            // Only a workspace with Type >= 1 and a CompanyId enables the admin entry; an empty
            // list hides it.
            var tempWorkspace = UserHelper.User.Workspaces.Find(m => m.Type >= 1 && !string.IsNullOrEmpty(m.CompanyId));
            if (tempWorkspace != null)
            {
                spaceEnterId = tempWorkspace.Id;
                enterAdmin.gameObject.SetActive(true);
                // This path is resolved under enterAdmin, which is itself the "EnterAdmin" child.
                enterAdmin.transform.Find("EnterAdmin/SpaceView/Text").GetComponent<Text>().text = tempWorkspace.Name;
            }
            else
            {
                enterAdmin.gameObject.SetActive(false);
            }
        }
        else
        {
            enterAdmin.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Logs the first workspace's details. It expects at least one workspace, one resource and
    /// three features.
    /// </summary>
    private void Folatwindowlog()
    {
        var permission = UserHelper.User.Workspaces[0];
        Debug.Log(permission.Name + " 空 " + permission.ValidPeriod + " 空 " + permission.Package + " 空 " + permission.Type);
        var feature = permission.Resources[0];
        foreach (var item in permission.Resources)
        {
            Debug.Log(item.Name + "(" + item.Alias + "): " + item.AvailableAmount + "/" + item.TotalAmount + item.Unit);
        }
        Debug.Log(feature.Name + "(" + feature.Alias + "): " + feature.AvailableAmount + "/" + feature.TotalAmount + feature.Unit);
        var feature1 = permission.Features[2];
        foreach (var item in permission.Features)
        {
            Debug.Log(item.Name + "(" + item.Alias + "): " + item.Available);
        }
        Debug.Log(feature1.Name + "(" + feature1.Alias + "): " + feature1.Available);
    }

    private void ExitButtonOff(GameObject obj)
    {
        avatarBtnObj.SetActive(false);
    }
    private void EnterButtonOpen(GameObject obj)
    {
        avatarBtnObj.SetActive(true);
    }

    private void ExitMouse(GameObject obj)
    {
        // obj is the package label; the Floatwindow is its sibling in the same card.
        GameObject go = obj.transform.parent.Find("Floatwindow").gameObject;
        go.SetActive(false);
    }

    private void EnterMouse(GameObject obj)
    {
        GameObject go = obj.transform.parent.Find("Floatwindow").gameObject;
        go.SetActive(true);
    }
    /// <summary>
    /// Adds Value seconds to dt by splitting Value into 365-day years, days, hours, minutes and
    /// seconds. Seconds, minutes and hours each carry at most once. For example, Value 90061 is 1
    /// day, 1 hour, 1 minute and 1 second: from 12:30:59 the seconds reach 60 and carry, giving
    /// 13:32:00 on the next day.
    /// </summary>
    public static System.DateTime GetGMTDateTime(System.DateTime dt, int Value)
    {
        long Year = dt.Year;
        long Month = dt.Month;
        long Day = dt.Day;
        long Hour = dt.Hour;
        long Minute = dt.Minute;
        long Second = dt.Second;

        long timeYear = 0; //Y
        long timeDay = 0; //DD
        long timeHour = 0; //hh
        long timeMinute = 0;
        long timeSecond = 0;

        // 60*60*24*365 = 31,536,000 fits in int, so these products do not overflow.
        timeYear = (Value) / (60 * 60 * 24 * 365); //year
        Year = Year + timeYear;
        timeDay = (Value) % (60 * 60 * 24 * 365) / (60 * 60 * 24);//day

        int years = 0;
        for (int r = (int)dt.Year; r < Year; r++)
        {
            if (r % 4 == 0) years++;
        }

        timeSecond = ((Value) % (60 * 60 * 24 * 365) % (60 * 60 * 24) % (60 * 60)) % 60;//ss
        Second = Second + timeSecond; //余“秒钟”数
        if (Second >= 60)
        {
            Minute++;//增1分钟
            Second = Second - 60;
        }


        timeMinute = (Value) % (60 * 60 * 24 * 365) % (60 * 60 * 24) % (60 * 60) / 60;//mi
        Minute = Minute + timeMinute; //余“分钟”数
        if (Minute >= 60)
        {
            Hour++;//增1小时
            Minute = Minute - 60;
        }

        timeHour = (Value) % (60 * 60 * 24 * 365) % (60 * 60 * 24) / (60 * 60);//hh
        Hour = Hour + timeHour; //余“小时”数
        if (Hour >= 24)
        {
            Day++;//增1天
            Hour = Hour - 24;
        }


        // Built from the first of the month plus Day - 1 days, so a Day carried past the month's
        // end rolls into the next month.
        System.DateTime GMTtime = new System.DateTime((int)Year, (int)Month, 1).AddDays(Day - 1).AddHours(Hour).AddMinutes(Minute).AddSeconds(Second);
        var returnDateTime = GMTtime.AddDays(timeDay - years);
        return returnDateTime;
    }


    /// <summary>
    /// Called by MyInfoController.FillData and by Unity when the component is enabled; the body is
    /// empty.
    /// </summary>
    public void OnEnable()
    {
    }

}
