/*
 * Builds the top bar and its drop-down menus and keeps the tab strip of open workspace pages in
 * step with TabpageManager. SetView wires every button, hover effect and toggle to handlers here,
 * and DestroyView unhooks the menu handlers before the base teardown. Tab changes follow one path:
 * ToggleController creates a tab or selects an existing one, ToggleChange and ChangeTab select,
 * and CloseTitleItem and JudgeCloseItem close. Closing updates the view's tabpages dictionary and
 * toggleGroup list together. The account menu reads UserHelper.User to fill in the name, avatar,
 * package and expiry text, and handles logout and the data reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DG.Tweening;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class NewPurePersonalController : UIController
{
    /// <summary>
    /// Typed copy of the base view. It is set in SetView and stays null until then, which is why
    /// DestroyView checks it before unhooking anything.
    /// </summary>
    NewPurePersonalView purePersonalView;

    public NewPurePersonalController() : base(UIType.NewPurePersonalView, UILayer.Top, UIDepth.Forward)
    {
        // Marks the controller as resident. It is created with a fixed view type, the top layer
        // and forward depth.
        this.resident = true;
    }

    protected override void SetView()
    {
        base.SetView();
        // Every later line uses this cast. If the view were any other type, "as" would give null
        // and the first listener hookup would throw.
        purePersonalView = this.view as NewPurePersonalView;

        //首页按钮点击事件
        purePersonalView.LognBtn.button.onClick.AddListener(HomeBtnClick);
        //开始设计按钮点击事件
        purePersonalView.startDesginBtn.button.onClick.AddListener(StartDeginBtnClick);
        //我的方案按钮点击事件
        purePersonalView.myDesignBtn.button.onClick.AddListener(MyDesignBtnClick);
        //模型库按钮点击事件
        purePersonalView.modelBtn.button.onClick.AddListener(ModelBtnClick);
        //图库按钮点击事件
        purePersonalView.imageBtn.button.onClick.AddListener(ImageBtnClick);
        //指南按钮点击事件
        purePersonalView.guideBtn.button.onClick.AddListener(GuideBtnClick);
        //视频按钮点击事件
        purePersonalView.videoBtn.button.onClick.AddListener(VideoBtnClick);

        //视频按钮悬停效果
        UIClickListener.Get(purePersonalView.videoBtn.gameObject).MouseEnterHandler = (gameObject) =>
        {
            // Hovering paints both the Background image and the Text label with one highlight
            // colour. The same pattern repeats for each menu item below.
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        // Leaving the button restores the resting colours. The background and the text get
        // different values, so a hover tint is fully undone only if both children exist under
        // these exact names.
        UIClickListener.Get(purePersonalView.videoBtn.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };


        //反馈按钮点击事件
        purePersonalView.feedbackBtn.button.onClick.AddListener(FeedbackBtnClick);
        //反馈按钮悬停效果
        UIClickListener.Get(purePersonalView.feedbackBtn.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.feedbackBtn.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };

        //快捷键按钮点击事件
        purePersonalView.shortcutKeyBtn.button.onClick.AddListener(ShortcutKeyBtnClick);
        UIClickListener.Get(purePersonalView.shortcutKeyBtn.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.shortcutKeyBtn.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };


        // These two lines assign ClickHandler with "=", which replaces any handler already set on
        // the listener. The next three lines use "+=", which adds to it.
        UIClickListener.Get(purePersonalView.verImage.gameObject).ClickHandler = VerImageClick;
        UIClickListener.Get(purePersonalView.verImageOld.gameObject).ClickHandler = VerImageClick;
        UIClickListener.Get(purePersonalView.personalInfo.gameObject).ClickHandler += PersonalInfoClick;
        UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseEnterHandler += MenuBtnMouseEnter;
        UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseExitHandler += MenuBtnMouseExit;

        // 设置文件菜单
        UIClickListener.Get(purePersonalView.settingView.gameObject).ClickHandler = SettingOnClick;

        // 盒子列表文件菜单
        UIClickListener.Get(purePersonalView.houseBox.gameObject).ClickHandler = HouseBoxOnClick;

        // Clear cache goes through the view's OnClearCache. Its hover handlers below also recolour
        // a third child, CacheText, so that child must exist under the button.
        purePersonalView.clearCacheButton.button.onClick.AddListener(OnClearCacheButtonClick);

        UIClickListener.Get(purePersonalView.clearCacheButton.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("CacheText").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);

        };
        UIClickListener.Get(purePersonalView.clearCacheButton.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
            gameObject.transform.Find("CacheText").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };

        purePersonalView.clearDataButton.button.onClick.AddListener(OnClearDataButtonClick);

        UIClickListener.Get(purePersonalView.clearDataButton.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.clearDataButton.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };

        purePersonalView.menuBtn.button.onClick.AddListener(HideOrShowMenuBox);
        purePersonalView.cancelBtn.button.onClick.AddListener(CanceBtnClick);
        purePersonalView.cancelBtnOld.button.onClick.AddListener(CanceBtnClick);
        purePersonalView.personalBtn.button.onClick.AddListener(PersonalClick);
        purePersonalView.settingBtn.button.onClick.AddListener(SettingClick);
        purePersonalView.personalBtnOld.button.onClick.AddListener(PersonalClick);
        purePersonalView.settingBtnOld.button.onClick.AddListener(SettingClick);

        purePersonalView.mySpace.button.onClick.AddListener(MySpaceClick);
        purePersonalView.myBag.button.onClick.AddListener(MyBagClick);
        purePersonalView.myDesign.button.onClick.AddListener(MyDesignClick);
        purePersonalView.myMaterial.button.onClick.AddListener(MyMaterialClick);
        purePersonalView.myCollection.button.onClick.AddListener(MyCollectionClick);
        purePersonalView.upgradeNowBtn.onClick.AddListener(UpgradeNowBtnClick);

        // Closes the settings drop-down before opening the release notes view, so the menu does
        // not stay open behind it.
        purePersonalView.versionBtn.button.onClick.AddListener(() =>
        {
            this.purePersonalView.DownBtnExit(purePersonalView.settingDropBox.gameObject);
            Singleton<UIManager>.Instance.ShowUI(UIType.ReleaseNotesView);
        });
        purePersonalView.fpsBtn.button.onClick.AddListener(() =>
        {
            // The view's isOpenFps flag is flipped first, and both branches key off the new value.
            // When it turns off, the FPS object is hidden and any FPSDisplay component on it is
            // disabled.
            purePersonalView.isOpenFps = !purePersonalView.isOpenFps;
            if (purePersonalView.isOpenFps)
            {
                purePersonalView.fps.gameObject.SetActive(true);
                if (purePersonalView.fps.gameObject.GetComponent<RockVR.Common.FPSDisplay>())
                {
                    purePersonalView.fps.gameObject.GetComponent<RockVR.Common.FPSDisplay>().enabled = true;
                }
                purePersonalView.fps.gameObject.AddComponent<RockVR.Common.FPSDisplay>();
            }
            else
            {
                purePersonalView.fps.gameObject.SetActive(false);
                if (purePersonalView.fps.gameObject.GetComponent<RockVR.Common.FPSDisplay>())
                {
                    purePersonalView.fps.gameObject.GetComponent<RockVR.Common.FPSDisplay>().enabled = false;
                }
            }
        });
        UIClickListener.Get(purePersonalView.fpsBtn.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.fpsBtn.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };
        purePersonalView.officialWebsite.button.onClick.AddListener(OfficialWebsiteClick);
        UIClickListener.Get(purePersonalView.officialWebsite.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.officialWebsite.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };
        purePersonalView.languageBtn.button.onClick.AddListener(LanguageBtnClick);
        UIClickListener.Get(purePersonalView.languageBtn.gameObject).MouseEnterHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.98039216f, 0.54901963f, 0.07450981f, 1);
        };
        UIClickListener.Get(purePersonalView.languageBtn.gameObject).MouseExitHandler = (gameObject) =>
        {
            gameObject.transform.Find("Background").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f, 1);
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        };

        this.purePersonalView.gainCoinBtn.onClick.AddListener(GainCoinClickHandler);

        // The earn-coins button always gets its listener, but it is hidden when the product
        // setting turns off feature permissions.
        if (!ConfigHelper.ProductSetting.EnableFeaturePermission)
        {
            purePersonalView.gainCoinBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 赚取House币
    /// </summary>
    void GainCoinClickHandler()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SignInView);
    }
    private void HouseBoxOnClick(GameObject obj)
    {
        // The houseBox toggle's current state picks the action: on shows HouseBoxView, off hides
        // it. ChangeHouseBoxState sets the same isOn from outside.
        if (purePersonalView.houseBox.isOn)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.HouseBoxView);
        }
        else
        {
            Singleton<UIManager>.Instance.HideUI(UIType.HouseBoxView);
        }
    }
    private void LanguageBtnClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.MultiLanguageView);
    }

    /// <summary>
    /// 改变盒子按钮状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeHouseBoxState(bool state)
    {
        purePersonalView.houseBox.isOn = state;
    }

    /// <summary>
    /// 快捷键点击事件
    /// </summary>
    public void ShortcutKeyBtnClick()
    {
        Debug.Log("快捷键点击");
        Singleton<UIManager>.Instance.ShowUI(UIType.ShortcutKeyView);
    }
    private void VerImageClick(GameObject obj)
    {
    }


    /// <summary>
    /// Copies the texture returned by the CompanyView controller onto the Button/RawImage child of
    /// the logo button. It requires that controller to be registered with UIManager as a
    /// CompanyController.
    /// </summary>
    public void SetLogn()
    {
        (view as NewPurePersonalView).LognBtn.transform.Find("Button/RawImage").GetComponent<RawImage>().texture =
        (Singleton<UIManager>.Instance.GetController(UIType.CompanyView) as CompanyController).RefRawImage();

    }
    private void PersonalInfoClick(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.purPersonalInfo.gameObject);
    }

    private void HelpClick(GameObject obj)
    {

    }

    private void SettingOnClick(GameObject obj)
    {
        purePersonalView.DownBtnEnter(purePersonalView.settingDropBox.gameObject);
    }
    private void OfficialWebsiteClick()
    {
        ConfigHelper.OpenURL("http://www.product.example/");
    }
    public void UpdateAvatar()
    {
        // The main avatar image is always updated. The second avatar image is chosen by
        // EnableFeaturePermission, the same flag that picks between the new and "Old" versions of
        // the personal-info panel.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewPurePersonalView).avator);
        if(ConfigHelper.ProductSetting.EnableFeaturePermission)
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewPurePersonalView).avatorRaw);
        else
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewPurePersonalView).avatorRawOld);
    }
    public void UpdateInfoName()
    {
        // When the user has no name (null or empty), the phone number is shown in both the new and
        // the old name labels.
        if (string.IsNullOrEmpty(UserHelper.User.Name))
        {
            purePersonalView.avatorName.text = UserHelper.User.Phone;
            purePersonalView.avatorNameOld.text = UserHelper.User.Phone;
        }

        else
        {
            purePersonalView.avatorName.text = UserHelper.User.Name;
            purePersonalView.avatorNameOld.text = UserHelper.User.Name;
        }


        // Looks up the workspace whose Id matches the user's current WorkspaceId. If none matches,
        // the package and expiry labels keep whatever they showed before.
        Lanvafen.HouseBox.Models.Workspace thisWorkspaces = UserHelper.User.Workspaces.Find(c => c.Id == UserHelper.User.WorkspaceId);
        if (thisWorkspaces != null)
        {
            purePersonalView.verImage.GetComponentInChildren<UnityEngine.UI.Text>().text = thisWorkspaces.Package;
            purePersonalView.verImageOld.GetComponentInChildren<UnityEngine.UI.Text>().text = thisWorkspaces.Package;
            var validPeriodText = purePersonalView.expiryTime;
            // ValidPeriod picks the expiry text. With 0 or less, the parsed date plus an expired
            // marker is shown in red. With 3, the same date plus an expiring-soon marker is shown
            // in red. With 7 or more, the raw ExpireTime string is shown. DateTime.Parse throws
            // FormatException if ExpireTime cannot be parsed.
            if (thisWorkspaces.ValidPeriod <= 0)
            {
                validPeriodText.color = UnityEngine.Color.red;
                validPeriodText.text = DateTime.Parse(thisWorkspaces.ExpireTime).ToShortDateString() + " (已过期)";
            }
            else if (thisWorkspaces.ValidPeriod < 7)
            {
                validPeriodText.color = UnityEngine.Color.red;
                validPeriodText.text = DateTime.Parse(thisWorkspaces.ExpireTime).ToShortDateString() + " (即将过期)";
            }
            else
                validPeriodText.text = thisWorkspaces.ExpireTime;
        }

    }

    private void SettingClick()
    {
        // Each personal-menu action first closes the personal-info drop-down and then opens its
        // target view.
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.MyInfoView);
    }

    private void PersonalClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
    }

    private void MySpaceClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
         Singleton<UIManager>.Instance.ShowUI(UIType.SpaceCapacityView);
    }

    private void MyBagClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
         Singleton<UIManager>.Instance.ShowUI(UIType.MyBagView);
    }

    private void MyDesignClick()
    {
        // Goes through UIManager's registered NewPurePersonalView controller to open the plan-list
        // tab, the same path AddTitle(Tabpage.PlanList) takes.
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanList);
    }

    private void MyMaterialClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
    }

    private void MyCollectionClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
    }

    private void LognBtnMouseExit(GameObject obj)
    {
        purePersonalView.ChangeLogoExitColor();
    }

    private void LognBtnMouseEnter(GameObject obj)
    {
        purePersonalView.ChangeLogoEnterColor();
    }

    private void UpgradeNowBtnClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
        // Passes UserHelper.PurchaseLink as the extra argument to the QR-code view.
        Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.PurchaseLink);
    }

    #region Toggle标签页切换处理

    public void HomeBtnClick()
    {
        // The toggle group is allowed to have every toggle off while each tab is cleared, then
        // switched back. Without this, a group that does not allow switch-off would keep one tab
        // on. Home has no tab of its own, so selecting it leaves every tab toggle off.
        purePersonalView.toggleGrou.allowSwitchOff = true;
        foreach (var key in purePersonalView.tabpages.Keys)
        {
            purePersonalView.tabpages[key].isOn = false;
            purePersonalView.ChangeOtherToggleColor();
        }
        purePersonalView.toggleGrou.allowSwitchOff = false;
        TabpageManager.Selected(Tabpage.Home);
    }

    /// <summary>
    /// 重置所有标签
    /// </summary>
    public void ResetAllToggle()
    {
        // Runs the same clearing as HomeBtnClick, but does not change the selected page in
        // TabpageManager.
        purePersonalView.toggleGrou.allowSwitchOff = true;
        foreach (var key in purePersonalView.tabpages.Keys)
        {
            purePersonalView.tabpages[key].isOn = false;
            purePersonalView.ChangeOtherToggleColor();
        }
        purePersonalView.toggleGrou.allowSwitchOff = false;
    }

    // 注销此视图
    public override void DestroyView(Action callback = null)
    {
        // The guard covers a controller whose SetView never ran. The menu button's hover handlers
        // and its click listener are removed before base.DestroyView tears the view down.
        if (purePersonalView != null)
        {
            // 个人信息菜单
            UIClickListener.Get(purePersonalView.personalInfo.gameObject).MouseEnterHandler -= DownBtnMouseExit;
            UIClickListener.Get(purePersonalView.personalInfo.gameObject).MouseExitHandler -= DownBtnMouseExit;

            // 下拉菜单的显示和隐藏
            UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseEnterHandler -= MenuBtnMouseEnter;
            UIClickListener.Get(purePersonalView.menuBtn.gameObject).MouseExitHandler -= MenuBtnMouseExit;
            purePersonalView.menuBtn.button.onClick.RemoveListener(HideOrShowMenuBox);
        }

        base.DestroyView(callback);
    }

    private void OnClearCacheButtonClick()
    {
        purePersonalView.OnClearCache();
    }

    private void OnClearDataButtonClick()
    {
        // After the confirm dialog, the reset callback starts a helper process and then quits. The
        // helper gets the arguments "-reset <pid> \"<exe path>\" \"<persistent data path>\"". For
        // pid 1234 that begins "-reset 1234 ". The helper has to be launched before
        // QuitApplication runs.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Reboot_Software_Save_Plan, MessageInfoStr.Reset, null, MessageInfoStr.Cancel, () =>
        {
            Process currentProcess = Process.GetCurrentProcess();

            // 方式启动子进程并在启动之前设置所有参数。
            var arguments = $"-reset {currentProcess.Id} \"{currentProcess.MainModule.FileName}\" \"{MJPath.PersistentDataFilePath}\"";

            ExecuteInternalMono.ProcessStart("HouseBoxHelper", arguments);
            GlobalFunc.QuitApplication(true);

        }, null, null);
    }

    private void CanceBtnClick()
    {
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);

        // With plans open, all plans are closed first and logout happens in that close callback.
        // With no plans, logout waits for the confirm dialog instead.
        if (Singleton<MainModel>.Instance.planInfos.Count > 0)
        {
                (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan(() =>
                {
                    APIHelper.Logout();
                    UserHelper.Logout();
                    GlobalFunc.LoginOutCallback();
                });
        }
        else
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Cancellation_Of_Number, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, () =>
            {
                APIHelper.Logout();
                UserHelper.Logout();
                GlobalFunc.LoginOutCallback();
            }, null, null);

        // This runs right after the logout is scheduled, not inside either callback, so it does
        // not wait for the plans to close or for the dialog to be confirmed.
        GuideTipsBoxManager.UpdateBySwitchUser();
    }
    
    private void FeedbackBtnClick()
    {
        Debug.Log("反馈点击");
        Singleton<UIManager>.Instance.ShowUI(UIType.FeedbackView);
    }
    
    private void VideoBtnClick()
    {
        ConfigHelper.OpenURL("http://www.product.example/jc.html");
    }

    private void GuideBtnClick()
    {
    }


    private void ToggleController(Tabpage tabpage, string name, bool openView = true)
    {

        // All drop-downs are hidden before any tab change.
        purePersonalView.HideAllDropBox();

        Button closeBtn = null;
        // A tab not yet in tabpages is created through TabpageManager.Create. Its toggle is built
        // in the callback, and openView is passed on to Create. A tab that exists is only
        // selected, relabelled and recoloured.
        if (!purePersonalView.tabpages.ContainsKey(tabpage))
        {

            TabpageManager.Create(tabpage, () =>
            {
                // CreateSingleToggle fills closeBtn through ref. If it comes back null, the
                // callback stops and the tab gets no click handlers. The tab's Toggle is the close
                // button's parent.
                purePersonalView.CreateSingleToggle(tabpage, name, ref closeBtn);
                if (closeBtn == null)
                {
                    return;
                }
                Toggle toggle = closeBtn.transform.parent.GetComponent<Toggle>();
                toggle.isOn = true;
                purePersonalView.ChangeOtherToggleColor();

                // 标签的Toggle按钮点击事件
                UIClickListener.Get(toggle.gameObject).ClickHandler = ToggleChange;

                // The start-design tab is created and registered like the others, but its toggle
                // object is hidden.
                if (tabpage == Tabpage.PlanDesign)
                {
                    toggle.gameObject.SetActive(false);
                }
                
                // 标签的按钮点击事件
                UIClickListener.Get(closeBtn.gameObject).ClickHandler = CloseTitleItem;

            }, openView);
        }
        else
        {
            TabpageManager.Selected(tabpage, () =>
            {
                // On reselection the label is passed through LanguageHelper.Lang. The name passed
                // to CreateSingleToggle on creation is not run through it here.
                purePersonalView.tabpages[tabpage].transform.Find("Label").GetComponent<Text>().text = LanguageHelper.Lang(name);
                purePersonalView.tabpages[tabpage].isOn = true;
                purePersonalView.ToggleChangeColor(purePersonalView.tabpages[tabpage].gameObject);
            });
        }
    }


    /// <summary>
    /// 切换标签
    /// </summary>
    public void ChangeTab()
    {
        // Copies the dictionary keys into a list so that a position can be indexed.
        List<Tabpage> tabList = new List<Tabpage>();

        foreach (var tab in purePersonalView.tabpages.Keys)
        {
            tabList.Add(tab);
        }

        if (tabList.Count == 0)
        {
            return;
        }

        // Cycles to the next tab and wraps at the end. With tabs [PlanList, ModelLibrary, Gallery]
        // and Gallery current: IndexOf gives 2, plus 1 is 3, which reaches Count, so index becomes
        // 0 and PlanList is chosen. If the current page is not a tab (such as Home), IndexOf gives
        // -1, so the first tab is chosen.
        var index = tabList.IndexOf(TabpageManager.currentTabpage) + 1;
        if (index >= tabList.Count)
        {
            index = 0;
        }

        TabpageManager.Selected(tabList[index], () =>
        {
            Debug.Log("选中标签");
            purePersonalView.tabpages[tabList[index]].isOn = true;
            purePersonalView.ToggleChangeColor(purePersonalView.tabpages[tabList[index]].gameObject);
        });


    }


    /// <summary>
    /// 标签页发生了改变
    /// </summary>
    /// <param name="go"></param>
    private void ToggleChange(GameObject go)
    {
        // The tab toggle's GameObject name must match a Tabpage member exactly. Enum.Parse throws
        // ArgumentException otherwise.
        Tabpage tabpage = (Tabpage)System.Enum.Parse(typeof(Tabpage), go.name);

        if (purePersonalView.tabpages.ContainsKey(TabpageManager.currentTabpage))
        {
            // The current tab's toggle is set back on. The clicked tab is switched on and
            // recoloured only inside the Selected callback.
            purePersonalView.tabpages[TabpageManager.currentTabpage].isOn = true;
        }
        TabpageManager.Selected(tabpage, () =>
        {
            purePersonalView.tabpages[tabpage].isOn = true;
            purePersonalView.ToggleChangeColor(go);
        });
    }

    /// <summary>
    /// 关闭标签页
    /// </summary>
    /// <param name="go"></param>
    void CloseTitleItem(GameObject go)
    {
        // The close button sits under its tab toggle, so the tab is read from the parent's name.
        // Closing the start-design tab also closes every open plan after the tab is removed.
        Tabpage tabpage = (Tabpage)System.Enum.Parse(typeof(Tabpage), go.transform.parent.name);
        if (tabpage == Tabpage.PlanDesign)
        {
            TabpageManager.Close(tabpage, () =>
            {
                JudgeCloseItem(go, tabpage);
                (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan();
            });
        }
        else
        {
            TabpageManager.Close(tabpage, () =>
            {
                JudgeCloseItem(go, tabpage);
            });
        }
    }

    void JudgeCloseItem(GameObject go, Tabpage tabpage, bool showHome = true)
    {
        // Removes the tab from both the toggleGroup list and the tabpages dictionary, then
        // destroys its toggle. Both collections must stay in step, because other methods index
        // tabpages by the toggles' names.
        Toggle closeToggle = go.transform.parent.gameObject.GetComponent<Toggle>();
        purePersonalView.toggleGroup.Remove(closeToggle);
        purePersonalView.tabpages.Remove(tabpage);
        purePersonalView.ToggleDestory(closeToggle.gameObject);
        // Only closing the active tab moves the selection, and it moves to the last toggle in the
        // list. For tabs [PlanList, ModelLibrary, Gallery], closing an active Gallery selects
        // ModelLibrary. Closing an inactive tab leaves the selection alone.
        if (closeToggle.isOn && purePersonalView.toggleGroup.Count != 0)
        {
            GameObject lastToggle = purePersonalView.toggleGroup[purePersonalView.toggleGroup.Count - 1].gameObject;
            tabpage = (Tabpage)System.Enum.Parse(typeof(Tabpage), lastToggle.name);

            purePersonalView.toggleGroup[purePersonalView.toggleGroup.Count - 1].isOn = true;
            if (purePersonalView.tabpages.ContainsKey(TabpageManager.currentTabpage))
            {
                purePersonalView.tabpages[TabpageManager.currentTabpage].isOn = true;
            }
            // UnJudgeSelected is used here instead of Selected, and the toggle is then marked on
            // and recoloured directly.
            TabpageManager.UnJudgeSelected(tabpage);
            purePersonalView.tabpages[tabpage].isOn = true;
            purePersonalView.ToggleChangeColor(lastToggle);
        }
        // When the last tab closes and showHome is true, the Home page is selected.
        if (purePersonalView.toggleGroup.Count == 0 && showHome)
        {
            TabpageManager.UnJudgeSelected(Tabpage.Home);
        }
    }

    /// <summary>
    /// 标签添加
    /// </summary>
    /// <param name="tab"></param>
    public void AddTitle(Tabpage tabpage, string text = null, bool OpenView = true)
    {
        // Only these four tab kinds are handled, and any other value does nothing. SampleRoom
        // takes its label from text, and only ModelLibrary passes OpenView on.
        switch (tabpage)
        {
            case Tabpage.PlanDesign:
                ToggleController(tabpage, "开始设计");
                break;
            case Tabpage.PlanList:
                ToggleController(tabpage, "方案库");
                break;
            case Tabpage.SampleRoom:
                ToggleController(tabpage, text);
                break;
            case Tabpage.ModelLibrary:
                ToggleController(tabpage, "模型库", OpenView);
                break;
        }
    }

    /// <summary>
    /// 关闭开始设计标签
    /// </summary>
    public void CloseStartDesignToggle()
    {
        // Returns quietly if there is no start-design tab. The tab is removed directly through
        // JudgeCloseItem, without TabpageManager.Close, and its "Close" child stands in for the
        // clicked button.
        if (!purePersonalView.tabpages.ContainsKey(Tabpage.PlanDesign))
        {
            return;
        }
        Toggle toggle = purePersonalView.tabpages[Tabpage.PlanDesign];
        Button button = toggle.transform.Find("Close").gameObject.GetComponent<Button>();
        JudgeCloseItem(button.gameObject, Tabpage.PlanDesign);
    }

    /// <summary>
    /// 关闭模型库标签
    /// </summary>
    public void CloseModelToggle()
    {
        // Indexes tabpages directly, so a model-library tab must already exist. Closing goes
        // through TabpageManager.Close, and the tab is removed in its callback.
        Toggle toggle = purePersonalView.tabpages[Tabpage.ModelLibrary];
        Button button = toggle.transform.Find("Close").gameObject.GetComponent<Button>();
        TabpageManager.Close(Tabpage.ModelLibrary, () =>
        {
            JudgeCloseItem(button.gameObject, Tabpage.ModelLibrary);
        });
    }


    /// <summary>
    /// 开始设计按钮点击事件
    /// </summary>
    public void OnStartDeginBtnClick()
    {
        ToggleController(Tabpage.PlanDesign, "开始设计");
    }

    #region 模型库按钮点击事件

    /// <summary>
    /// 模型库按钮点击事件
    /// </summary>
    public void ModelBtnClick()
    {
        ToggleController(Tabpage.ModelLibrary, "模型库");
    }

    #endregion

    #region 我的方案按钮点击事件

    /// <summary>
    /// 我的方案按钮点击事件
    /// </summary>
    public void MyDesignBtnClick()
    {
        ToggleController(Tabpage.PlanList, "方案库");
    }


    #endregion

    #region 开始设计按钮点击事件

    public void StartDeginBtnClick()
    {
        ToggleController(Tabpage.PlanDesign, "开始设计");

        // 主视图未加载或没有方案时新建方案
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) || Singleton<MainModel>.Instance.plans.Count == 0)
        {
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    #endregion

    #region 图库按钮点击事件

    /// <summary>
    /// 图库按钮点击事件
    /// </summary>
    public void ImageBtnClick()
    {

        ToggleController(Tabpage.Gallery, "图库");
    }


    #endregion

    #endregion

    #region 菜单按钮的下拉特效

    private void MenuBtnMouseExit(GameObject obj)
    {
        // The menu button keeps its hover colour while its drop-down is open. The colour is reset
        // only on exit with the drop-down closed.
        if (!purePersonalView.menuDrowBox.gameObject.activeSelf)
        {
            purePersonalView.ChangeExitMenuBtnColor();
        }
    }

    private void MenuBtnMouseEnter(GameObject obj)
    {
        purePersonalView.ChangeEnterMenuBtnColor();
    }



    private void HideOrShowMenuBox()
    {
        // Clicking flips the drop-down's visibility, and the button colour follows: highlighted
        // when open, resting when closed.
        if (purePersonalView.menuDrowBox.gameObject.activeSelf)
        {
            purePersonalView.menuDrowBox.gameObject.SetActive(false);
            purePersonalView.ChangeExitMenuBtnColor();
        }
        else
        {
            purePersonalView.menuDrowBox.gameObject.SetActive(true);
            purePersonalView.ChangeEnterMenuBtnColor();
        }
    }

    private void CloseDropBox()
    {
        purePersonalView.HideAllDropBox();
    }
    #endregion

    #region 个人信息菜单的显示和隐藏事件

    /// <summary>
    /// 鼠标切入个人信息按钮
    /// </summary>
    /// <param name="obj"></param>
    private void DownBtnMouseEnter(GameObject obj)
    {
        // Opens the personal-info drop-down.
        purePersonalView.DownBtnEnter(purePersonalView.purPersonalInfo.gameObject);
    }

    /// <summary>
    /// 鼠标切出个人信息按钮
    /// </summary>
    /// <param name="obj"></param>
    private void DownBtnMouseExit(GameObject obj)
    {
        // Closes the personal-info drop-down.
        purePersonalView.DownBtnExit(purePersonalView.purPersonalInfo.gameObject);
    }

    /// <summary>
    /// 帮助菜单的鼠标切出
    /// </summary>
    /// <param name="obj"></param>
    private void HelpImgMouseExit(GameObject obj)
    {

    }

    /// <summary>
    /// 帮助菜单的鼠标切入
    /// </summary>
    /// <param name="obj"></param>
    private void HelpImgMouseEnter(GameObject obj)
    {

    }

    /// <summary>
    /// 设置菜单的鼠标切出
    /// </summary>
    /// <param name="obj"></param>
    private void SettingImgImgMouseExit(GameObject obj)
    {
        //文件菜单
        purePersonalView.DownBtnExit(purePersonalView.settingDropBox.gameObject);
    }

    /// <summary>
    /// 设置菜单的鼠标切入
    /// </summary>
    /// <param name="obj"></param>
    private void SettingImgImgMouseEnter(GameObject obj)
    {
        //文件菜单
        purePersonalView.DownBtnEnter(purePersonalView.settingDropBox.gameObject);
        //显示文件目录大小
        purePersonalView.CacheSize();
    }

    #endregion
}
