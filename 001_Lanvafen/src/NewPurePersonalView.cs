/*
 * Runs the top bar of the personal home screen: title tabs, the menu, the profile and settings
 * drop boxes, cache and version info, the workspace expiry notice and the company logo. WhenAwake
 * finds most child objects by path, picks the new or old profile panel by EnableFeaturePermission,
 * and fills in user and workspace data. Tabs are added later through CreateSingleToggle, which
 * records them in toggleGroup and tabpages. Each frame, Update checks mouse clicks through
 * UIUtility.IsHitUI to close drop boxes and forwards Left Ctrl shortcuts to
 * NewPurePersonalController. Drop boxes fade through a CanvasGroup, and WhenDestroy closes the
 * recorded tabs.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
public class NewPurePersonalView : ViewPresenter
{

    public ButtonView LognBtn;
    public ButtonView startDesginBtn;
    public ButtonView myDesignBtn;
    public ButtonView modelBtn;
    public ButtonView imageBtn;
    public ButtonView guideBtn;
    public ButtonView videoBtn;
    public ButtonView feedbackBtn;
    public ButtonView shortcutKeyBtn;
    [HideInInspector]
    public GameObject UpUI;

    #region 个人信息下拉
    public RawImage avator;
    public RawImage avatorRaw;
    public RawImage avatorRawOld;
    public Text avatorName;
    public Text avatorNameOld;

    [HideInInspector]
    public Transform personalInfo;            //个人信息根物体
    [HideInInspector]
    public Transform purPersonalInfo;         //个人信息面板
    [HideInInspector]
    public Transform purPersonalInfoOld;      //个人信息面板（old）
    #endregion

    #region 帮助下拉
    [HideInInspector]
    public Transform settingView;            //设置根物体
    [HideInInspector]
    public Transform settingDropBox;
    #endregion

    #region 推出菜单
    public ButtonView menuBtn;
    [HideInInspector]
    public Transform menuDrowBox;
    private Image menuBtnbackground;

    #endregion

    [HideInInspector]
    public Button Blocker;

    #region 设置
    public Text cacheText;
    public Text version;
    public ButtonView clearCacheButton;
    public ButtonView clearDataButton;
    public ButtonView cancelBtn;
    public ButtonView cancelBtnOld;
    #endregion

    #region 顶部标签栏

    public ButtonView personalBtn;
    public ButtonView settingBtn;
    public ButtonView personalBtnOld;
    public ButtonView settingBtnOld;
    public ButtonView mySpace;
    public ButtonView myBag;
    public ButtonView myDesign;
    public ButtonView myMaterial;
    public ButtonView myMessage;
    public ButtonView myCollection;

    [HideInInspector]
    public Transform titleToggleGroup;
    public Transform itemTra;
    [HideInInspector]
    public List<Toggle> toggleGroup;
    [HideInInspector]
    public ToggleGroup toggleGrou;
    /// <summary>
    /// Maps each tab page to its toggle. CreateSingleToggle adds to it, so adding the same tab page
    /// twice throws from Dictionary.Add.
    /// </summary>
    public Dictionary<Tabpage, Toggle> tabpages;
    #endregion

    #region 版本
    public ButtonView versionBtn;
    public ButtonView fpsBtn;
    public Image verImage;
    public Image verImageOld;
    #endregion

    #region 网站
    public ButtonView officialWebsite;
    #endregion

    #region 语言
    public ButtonView languageBtn;
    #endregion

    #region 侧边收缩
    public Toggle houseBox;
    public Text fps;
    public bool isOpenFps = false;
    #endregion

    #region 升级试用,获取试用币
    public Button gainCoinBtn;
    public Button upgradeNowBtn;
    public Text expiryTime;
    #endregion

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Each drop box is tested against its parent transform. The callback passed as the
            // third argument hides that box, and UIUtility.IsHitUI decides when it runs.
            UIUtility.IsHitUI(menuBtn.transform.parent, null, () =>
            {
                menuDrowBox.gameObject.SetActive(false);
                ChangeExitMenuBtnColor();
            });
            UIUtility.IsHitUI(settingDropBox.transform.parent, null, () =>
            {
                DownBtnExit(settingDropBox.gameObject);
            });
            UIUtility.IsHitUI(purPersonalInfo.transform.parent, null, () =>
            {
                DownBtnExit(purPersonalInfo.gameObject);
            });
            
        }
        // Shortcuts are checked every frame, whether or not the mouse was clicked.
        KeyCodeControll();
    }

    void KeyCodeControll()
    {
        // Each shortcut needs Left Ctrl held and the other key pressed in this frame, so Right
        // Ctrl does not trigger any of them.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha0))
        {
            Debug.Log("返回首页");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).HomeBtnClick();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Tab))
        {
            Debug.Log("切换标签");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeTab();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            Debug.Log("开始设计");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).StartDeginBtnClick();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha2))
        {
            Debug.Log("方案库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).MyDesignBtnClick();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha3))
        {
            Debug.Log("模型库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha4))
        {
            Debug.Log("图库");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ImageBtnClick();
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha9))
        {
            Debug.Log("打开快捷键");
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ShortcutKeyBtnClick();
        }
    }

    public void DownBtnEnter(GameObject obj)
    {
        // A CanvasGroup is added when missing, because both this fade and DownBtnExit work on it.
        CanvasGroup cg = obj.transform.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = obj.AddComponent<CanvasGroup>();
        }
        // Acts as a toggle. A hidden box is shown at alpha 0 and faded in over 0.2 seconds, after
        // which the cache size and version text are refreshed. A visible box is set to alpha 1 and
        // faded out.
        if (!obj.activeSelf)
        {
            cg.alpha = 0;
            obj.SetActive(true);
            cg.DOFade(1, 0.2f).OnComplete(() =>
            {
                CacheSize();
            }).Play();
        }
        else
        {
            cg.alpha = 1;
            DownBtnExit(obj);
        }

    }

    public void DownBtnExit(GameObject obj)
    {
        // Expects a CanvasGroup on the object. The object is deactivated only after the 0.2 second
        // fade ends.
        obj.transform.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {
            obj.SetActive(false);
        }).Play();
    }

    public void HideAllDropBox()
    {

    }
    public void ChangeEnterMenuBtnColor()
    {
        menuBtn.ImageColor = Color.black;
        menuBtnbackground.color = new Color(1, 1, 1);
        menuBtn.transform.Find("Button/Text").GetComponent<Text>().color = Color.black;
    }

    public void ChangeLogoEnterColor()
    {
        // Hover colour for the logo button: a blue of RGB 25, 109, 233, scaled to the 0 to 1
        // range.
        LognBtn.background.color = new Color(25f / 255f, 109 / 255f, 233 / 255f);
    }

    public void ChangeLogoExitColor()
    {
        LognBtn.background.color = new Color(1, 1, 1);
    }

    public void ChangeExitMenuBtnColor()
    {
        menuBtn.ImageColor = new Color(1, 1, 1);
        // Restores the dark background (28/255 per channel) and white text at alpha 138/255, about
        // 54 percent.
        menuBtnbackground.color = new Color(28f / 255f, 28f / 255f, 28f / 255f);
        menuBtn.transform.Find("Button/Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 138f / 255f);
    }
    public void CreateSingleToggle(Tabpage tabpage, string name, ref Button closeBtn)
    {
        // Clones the template tab, which WhenAwake takes as the first child of titleToggleGroup.
        Transform onItem = GameObject.Instantiate(itemTra, titleToggleGroup);
        onItem.name = tabpage.ToString();
        onItem.gameObject.SetActive(true);
        // After cloning, the new tab is the last child, and childCount - 2 moves it in front of
        // the child that was last before. Example: the template, two tabs and one trailing element
        // make 4 children; cloning makes 5, so the new tab goes to index 3, just before the
        // trailing element.
        onItem.SetSiblingIndex(titleToggleGroup.childCount - 2);
        // Hands the clone's Close button back through ref so the caller can wire it up.
        closeBtn = onItem.Find("Close").gameObject.GetComponent<Button>();
        onItem.transform.Find("Label").GetComponent<Text>().text = name;
        onItem.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
        toggleGroup.Add(onItem.GetComponent<Toggle>());
        tabpages.Add(tabpage, onItem.GetComponent<Toggle>());
    }

    public void ChangeOtherToggleColor()
    {
        for (int i = 0; i < toggleGroup.Count; i++)
        {
            // Only toggles that are off turn grey (161/255 per channel); toggles that are on keep
            // their current colour.
            if (toggleGroup[i].isOn == false)
            {
                toggleGroup[i].transform.Find("Label").GetComponent<Text>().color = new Color(161f / 255f, 161f / 255f, 161f / 255f);
            }
        }
    }

    public void ToggleChangeColor(GameObject go)
    {
        // The white stays only if this toggle is already on; otherwise the call below turns it
        // grey again.
        go.transform.Find("Label").GetComponent<Text>().color = Color.white;
        ChangeOtherToggleColor();
    }

    #region 字典
    protected override void WhenAwake()
    {
        this.gameObject.AddComponent<LanguageView>();
        // Both collections must exist before any CreateSingleToggle call, since that method adds
        // to them.
        toggleGroup = new List<Toggle>();
        tabpages = new Dictionary<Tabpage, Toggle>();
        UpUI = GameObject.Find("UIRoot/UIForward");

        titleToggleGroup = m_transform.Find("TitleToggleGroup");
        toggleGrou = titleToggleGroup.GetComponent<ToggleGroup>();
        // Replaces any Inspector value with the tab group's first child, which serves as the clone
        // template.
        itemTra = titleToggleGroup.GetChild(0).transform;
        personalInfo = transform.Find("PersonalInfo");
        // When EnableFeaturePermission is set, the new profile panel, avatar and name fields are
        // used; otherwise the Old ones are. The same choice is repeated below.
        if (ConfigHelper.ProductSetting.EnableFeaturePermission)
        {
            purPersonalInfo = personalInfo.Find("PurePersonalInfo");
        }
        else
        {
            purPersonalInfo = personalInfo.Find("PurePersonalInfoOld");
        }
        menuDrowBox = transform.Find("TitleToggleGroup/MenuView/MenuDrowBox");
        // The menu button's background image is found here, so the menu colour methods need
        // WhenAwake to have run first.
        menuBtnbackground = menuBtn.transform.Find("Button/background").GetComponent<Image>();
        settingView = transform.Find("SettingView");
        settingDropBox = transform.Find("SettingView/SettingDropBox");
        houseBox = transform.Find("HouseBox").GetComponent<Toggle>();
        // Keeps the scene's own logo sprite when the product setting has none.
        if (ConfigHelper.ProductSetting.LogoSprite != null)
        {
            transform.Find("HouseBox/HouseboxLogo").GetComponent<Image>().sprite = ConfigHelper.ProductSetting.LogoSprite;
        }
        fps = transform.Find("FPS").GetComponent<Text>();

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, avator, true, null, PlaceHolderType.X1x1);
        if (ConfigHelper.ProductSetting.EnableFeaturePermission)
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, avatorRaw, true, null, PlaceHolderType.X1x1);
        }
        else
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, avatorRawOld, true, null, PlaceHolderType.X1x1);
        }
        if (ConfigHelper.ProductSetting.EnableFeaturePermission)
        {
            avatorName.text = UserHelper.User.Name;
        }
        else
        {
            avatorNameOld.text = UserHelper.User.Name;
        }
        

        //版本信息
        Workspace workspaceDatas = UserHelper.User.Workspaces.Find(c => c.Id == UserHelper.User.WorkspaceId);
        // If none of the user's workspaces matches the current WorkspaceId, the version and expiry
        // fields are left unchanged.
        if (workspaceDatas != null)
        {
            verImage.GetComponentInChildren<Text>().text = workspaceDatas.Package;
            verImageOld.GetComponentInChildren<Text>().text = workspaceDatas.Package;
            // ValidPeriod picks the expiry text. At 0 or below, it shows the short date with an
            // expired note in red. Above 0 but below 7 (e.g. 3), it shows the short date with a
            // soon-to-expire note in red. At 7 or more, it shows ExpireTime as given.
            // DateTime.Parse throws if ExpireTime is not a parsable date.
            if (workspaceDatas.ValidPeriod <= 0)
            {
                expiryTime.color = Color.red;
                expiryTime.text = DateTime.Parse(workspaceDatas.ExpireTime).ToShortDateString() + " (已过期)";
            }
            else if(workspaceDatas.ValidPeriod < 7)
            {
                expiryTime.color = Color.red;
                expiryTime.text = DateTime.Parse(workspaceDatas.ExpireTime).ToShortDateString() + " (即将过期)";
            }
            else
            {
                expiryTime.text = workspaceDatas.ExpireTime;
            }
        }

        SetLogn();
        // Finds gainCoinBtn by path, replacing any Inspector reference.
        gainCoinBtn = transform.Find("GainCoinBtn").GetComponent<Button>();
    }

    #endregion

    public void SetLogn()
    {
        // The request is made only when the workspace has a company Id, and DoWaiting runs before
        // it.
        if (!string.IsNullOrEmpty(UserHelper.Workspace.CompanyId))
        {
            Lanvafen.HouseBox.APIHelper.DoWaiting();
            Lanvafen.HouseBox.APIHelper.GetCompanyDetail(UserHelper.Workspace.CompanyId, (r, s) =>
            {

                //公司logo
                if (r != null && r.HomeLogo != null)
                {
                    // The logo texture changes only when the response and its HomeLogo are both
                    // present; otherwise the current image stays.
                    LognBtn.transform.Find("Button/RawImage").GetComponent<RawImage>().texture = Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.HomeLogo, r.HomeLogo, false, Priority.Normal);
                }
            });
        }
    }

    #region 缓存及清除缓存
    public void CacheSize()
    {
        // The model recomputes cacheLength first, so the text shows the current value with an M
        // suffix.
        Singleton<NewPersonalModel>.Instance.CacheSize();
        float cacheValue = Singleton<NewPersonalModel>.Instance.cacheLength;
        cacheText.text = cacheValue.ToString() + "M";
        // Appends 64bit or 32bit according to the product's X64 setting.
        version.text = ConfigHelper.Version + (ConfigHelper.ProductSetting.X64 ? "(64bit)" : "(32bit)");
    }

    public void OnClearCache()
    {
        // Recomputes the size before the check, so the zero test reflects the current cache.
        Singleton<NewPersonalModel>.Instance.CacheSize();
        if (Singleton<NewPersonalModel>.Instance.cacheLength == 0)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.No_Wipe_Cache, MessageInfoStr.Sure);
        }
        else
        {
            // The callback deletes the files at MJPath.TemporaryCacheFilePath and sets the shown
            // size to 0 M. It is handed to the message box, which decides when it runs.
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Wipe_Cache, MessageInfoStr.Sure, null, MessageInfoStr.Cancel, () =>
            {
                Singleton<NewPersonalModel>.Instance.DeleteCache(MJPath.TemporaryCacheFilePath);
                cacheText.text = "0 M";
            }, null);
        }
    }
    #endregion

    public void ToggleDestory(GameObject ga)
    {
        Destroy(ga);
    }
    protected override void WhenDestroy()
    {
        // Closes each recorded tab page except PlanDesign through TabpageManager, then makes Home
        // the current page before the base cleanup runs.
        foreach (var item in tabpages.Keys)
        {
            if (item != Tabpage.PlanDesign)
            {
                TabpageManager.Close(item);
            }
        }
        TabpageManager.currentTabpage = Tabpage.Home;
        base.WhenDestroy();
    }
}
