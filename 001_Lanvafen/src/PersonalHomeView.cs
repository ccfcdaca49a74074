/*
 * Drives a designer's personal home page: it lists the designer's house plans in a scroll view,
 * loads and saves the profile and up to five recommended works, and manages chips for chosen
 * expert styles. Private Show() fills the shared PersonalModel.housePlanDict from designList and
 * requests the home data, which refills recommendWorksList and the recommended-work cards. The
 * work-selection panel's cells (PersonalSingeView) edit that same recommendWorksList directly.
 * Closing the panel rebuilds the cards from the list and then sends the list to the server with
 * the cached PersonalHomeModel fields. Style chips are tracked in selectExperDic, keyed by label
 * text, so the toggle list and the chips stay in step.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// 个人主页界面
public class PersonalHomeView : PersonalNextView
{
    public InputField homeName;

    public RawImage qrCode;
    [Header("输入文本")] public InputField selfIntroduction;
    public InputField designConcept;

    public GameObject submitBtn;

    public GameObject qrCodeObject;

    [Header("添加推荐作品")] public GameObject addRecommendWorkBtn;
    public GameObject viewContent;

    [Header("作品选择界面")] public GameObject workSelectPanel;
    public GameObject worksContent;
    public GameObject cancelSelectWorkBtn;

    public Transform workSelectGrid;
    public GameObject workSelectViewContent;

    [Header("输入字数统计")] public Text introductionWordCount;
    public Text conceptWordCount;

    [Header("添加选品风格")] public GameObject selectExpertStyleList;

    public Toggle selectExpertStyleToggle;

    //专家风格对象的存储
    private Dictionary<string, GameObject> selectExperDic;

    [Header("添加推荐作品")] public GameObject recommendWorkTemplate;
    public Transform recommendWorksGrid;
    public GameObject addTransWorkview;
    public RawImage noneImageTemplate;
    private List<string> tempNames;
    public Text location;

    [Header("选择识别")] public GameObject experItem;

    public DoubleDropBox doubleDropBox;

    [Header("首页输入隔绝框")] public Image introductionInputMask;
    public Image conceptInputMask;
    public Image nameInputMask;
    public RawImage rawImage;
    public Transform panoramaTips;
    public Button panoramaColseBtn;
    public Button queLinkBtn;
    public RawImage qrCodeRaw;
    public Button editBtn;
    public Button addBtn;
    public Text pageName;
    public Text servedAreas;

    public Text workCompany;
    public Text workYears;
    public Text styleIdstext;
    public Text Profiletext;
    public Button showAll;
    public SupScrollView supScrollView;
    /// <summary>
    /// Never cleared anywhere in this class, so OnDeleteRecommendWorkBtnClick skips the branch that
    /// re-enables a work in the selection list.
    /// </summary>
    private bool isFirstSelect = true;
    /// <summary>
    /// Maps each recommended-work card object to the work id it shows;
    /// OnDeleteRecommendWorkBtnClick reads and removes entries from it.
    /// </summary>
    private Dictionary<GameObject, string> dicRecommendWorks = new Dictionary<GameObject, string>();

    /// <summary>
    /// Reverse index from selectable work objects to their ids, searched by GetWorkByID.
    /// </summary>
    private Dictionary<GameObject, string> dicAllWorks = new Dictionary<GameObject, string>();

    /// <summary>
    /// Set by Show() to the same list as designList; ColoeRecomendView indexes it with
    /// housePlanDict keys.
    /// </summary>
    public List<HousePlanInfo> myHousePlans;

    private void Update()
    {
        // The select panel counts as open only while its CanvasGroup alpha is exactly 1.
        // OnAddRecommendWorkBtnClick sets alpha to 1 directly so this check is live at once.
        if (workSelectPanel.GetComponent<CanvasGroup>().alpha == 1 && Input.GetMouseButtonDown(0))
        {
            // The callback passed as the third argument runs the same close sequence as
            // OnCancelSelectWorkBtnClick: rebuild the cards, submit, then fade and deactivate.
            UIUtility.IsHitUI(worksContent.transform, null, () =>
            {
                ColoeRecomendView();
                OnSubmitBtnClick();
                workSelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
                {
                    workSelectPanel.gameObject.SetActive(false);
                });
            });
        }

        // activeSelf is checked as well because the fade-out leaves alpha at 0 but only
        // deactivates the object when the tween completes.
        if (panoramaTips.GetComponent<CanvasGroup>().alpha == 1 && Input.GetMouseButtonDown(0) &&
            panoramaTips.gameObject.activeSelf)
        {
            UIUtility.IsHitUI(panoramaTips.transform, null, () =>
            {
                panoramaTips.GetComponent<CanvasGroup>()
                    .DOFade(0, 0.2f)
                    .OnComplete(() => { panoramaTips.gameObject.SetActive(false); });
            });
        }

        // Debug aid: pressing R logs every id currently in the shared recommendWorksList.
        if (Input.GetKeyDown(KeyCode.R))
        {
            foreach (var VARIABLE in Singleton<PersonalModel>.Instance.recommendWorksList)
            {
                Debug.Log(VARIABLE + "XXXXXXXXXXXXXXXXXX");
            }
        }
    }


    protected override void WhenStart()
    {
        selectExperDic = new Dictionary<string, GameObject>();
        // Assigned before Show() so the scroll view already has its fill callback when Show() sets
        // its item count.
        supScrollView.FillItem = FillItem;
        Show();
        SetUIClickEvent();
        base.WhenStart();
    }

    /// <summary>
    /// arg1 is used directly as a key into housePlanDict, whose keys are 0..n-1 when Show() built
    /// it.
    /// </summary>
    private void FillItem(int arg1, Transform tra)
    {
        var script = tra.GetComponent<PersonalSingeView>();
        script.FillData(Singleton<PersonalModel>.Instance.housePlanDict[arg1]);
    }

    /// <summary>
    /// Shows the style list while the toggle is on and hides it while it is off.
    /// </summary>
    private void SelectStyleListClick(bool arg0)
    {
        if (arg0)
        {
            selectExpertStyleList.SetActive(true);
        }
        else
        {
            selectExpertStyleList.SetActive(false);
        }
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);

        // MyInfoView is always hidden. DecorateView is hidden only when MainView has been loaded.
        Singleton<UIManager>.Instance.HideUI(UIType.MyInfoView);

        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
        }
    }

    private void Show()
    {
        List<HousePlanInfo> housePlanInfos = Singleton<PersonalModel>.Instance.designList;

        // The dictionary is filled only when it is empty, so later calls keep the existing keys.
        // For example, three plans give keys 0, 1 and 2.
        if (Singleton<PersonalModel>.Instance.housePlanDict.Count <= 0)
        {
            for (int i = 0; i < housePlanInfos.Count; i++)
            {
                Singleton<PersonalModel>.Instance.housePlanDict.Add(i, housePlanInfos[i]);
            }
        }

        supScrollView.UpdateCurScrollView(Singleton<PersonalModel>.Instance.housePlanDict.Count,
            Singleton<PersonalModel>.Instance.housePlanDict.Count);
        myHousePlans = housePlanInfos;
        Singleton<PersonalModel>.Instance.designList = housePlanInfos;

        APIHelper.DoWaiting();


        // Only an OK status updates the model. Any other status leaves the cached profile and the
        // recommended list unchanged.
        APIHelper.GetDesignerHome((r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                Debug.Log("sdas");
                Singleton<PersonalHomeModel>.Instance.year = r.WorkingYears;
                Singleton<PersonalHomeModel>.Instance.Profile = r.Profile;
                Singleton<PersonalHomeModel>.Instance.ServedAreas = r.ServedAreas;

                Singleton<PersonalHomeModel>.Instance.StyleIds = r.StyleIds;
                Singleton<PersonalHomeModel>.Instance.Company = r.Company;
                Singleton<PersonalHomeModel>.Instance.QueLink = r.Link;
                Debug.Log(Singleton<PersonalHomeModel>.Instance.year + " 年");

                // A null DesignWorks leaves recommendWorksList and the placeholder as they were.
                // An empty list shows the placeholder and clears the list.
                if (r.DesignWorks != null)
                {
                    List<DesignWorkItem> designWorkItems = r.DesignWorks;
                    if (designWorkItems.Count > 0)
                        addTransWorkview.SetActive(false);
                    else
                        addTransWorkview.SetActive(true);

                    // The server's works replace any local selection, and each card is named after
                    // its work id.
                    Singleton<PersonalModel>.Instance.recommendWorksList.Clear();
                    for (int i = 0; i < designWorkItems.Count; i++)
                    {
                        Singleton<PersonalModel>.Instance.recommendWorksList.Add(designWorkItems[i].Id);
                        Transform template = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
                        template.name = designWorkItems[i].Id;
                        template.Find("Title").GetComponent<Text>().text = designWorkItems[i].Name;
                        RawImage rawImage = template.Find("RawImage").GetComponent<RawImage>();
                        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, designWorkItems[i].Thumb,
                            rawImage, false, null, PlaceHolderType.X4x3);
                    }
                }
            }
        });
    }

    private void AddSelectList()
    {
        List<Style> allStyle = Singleton<NewDecorateMenuModel>.Instance.styles;
        Debug.Log("款式的数量:" + allStyle.Count);
        // The first child of the style list is the template. Each clone is added under the same
        // parent, after the existing children.
        GameObject templateStyleObject = selectExpertStyleList.transform.GetChild(0).gameObject;

        for (int i = 0; i < allStyle.Count; i++)
        {
            GameObject tempObject =
                UnityEngine.Object.Instantiate(templateStyleObject, templateStyleObject.transform.parent);

            Toggle toggle = tempObject.GetComponent<Toggle>();

            Text text = tempObject.transform.Find("Label").GetComponent<Text>();
            text.text = allStyle[i].Name;
            tempObject.transform.Find("Label").gameObject.AddComponent<LanguageItem>();

            // A style that already has a chip starts switched on with white text, so the list
            // reflects earlier selections.
            if (selectExperDic.ContainsKey(text.text))
            {
                toggle.isOn = true;
                text.color = Color.white;
            }

            //专家风格的选择
            UIClickListener.Get(toggle.gameObject).ClickHandler = StyleToggleClick;
        }
    }

    private void StyleToggleClick(GameObject obj)
    {
        Text titleObjectText = obj.transform.Find("Label").GetComponent<Text>();
        if (selectExperDic.ContainsKey(titleObjectText.text))
        {
            Destroy(selectExperDic[titleObjectText.text]);
            selectExperDic.Remove(titleObjectText.text);
            titleObjectText.color = Color.black;
        }
        else
        {
            // Caps the chips at five. With five chips, Count > 4 is true, so a sixth click turns
            // the toggle back off and nothing is created.
            if (selectExperDic.Count > 4)
            {
                obj.GetComponent<Toggle>().isOn = false;
                return;
            }

            titleObjectText.color = Color.white;

            CreateExperItem(titleObjectText.text);
        }
    }


    /// <summary>
    /// Clones the chip template beside itself and registers it under the style name.
    /// StyleToggleClick and ExperItemClick use that name to find the chip again.
    /// </summary>
    private void CreateExperItem(string style)
    {
        Debug.Log("获取的数据擅长的风格:" + style);
        GameObject tempObject =
            UnityEngine.Object.Instantiate(experItem, experItem.transform.parent);
        selectExperDic.Add(style, tempObject);

        tempObject.transform.Find("Text").GetComponent<Text>().text = style;
        tempObject.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
        tempObject.SetActive(true);
        var closeObject = tempObject.transform.Find("Close").gameObject;
        UIClickListener.Get(closeObject).ClickHandler = ExperItemClick;
    }

    private void ExperItemClick(GameObject obj)
    {
        // The break after Remove is required, because continuing to enumerate a Dictionary after
        // changing it throws InvalidOperationException.
        foreach (var VARIABLE in selectExperDic)
        {
            if (VARIABLE.Value == obj.transform.parent.gameObject)
            {
                selectExperDic.Remove(VARIABLE.Key);
                foreach (Transform variable in selectExpertStyleList.transform)
                {
                    if (VARIABLE.Key == variable.Find("Label").GetComponent<Text>().text)
                    {
                        variable.GetComponent<Toggle>().isOn = false;
                        variable.Find("Label").GetComponent<Text>().color = Color.black;
                    }
                }

                break;
            }
        }

        // The chip (the close button's parent) is destroyed even if no dictionary entry matched
        // it.
        Destroy(obj.transform.parent.gameObject);
    }

    private void OnSubmitBtnClick()
    {
        // Ids are joined with underscores. For example, ["12","34"] becomes "12_34_" and then
        // "12_34" after TrimEnd.
        string recommendWorkIds = string.Empty;

        foreach (var Id in Singleton<PersonalModel>.Instance.recommendWorksList)
        {
            recommendWorkIds += Id + "_";
        }

        recommendWorkIds = recommendWorkIds.TrimEnd('_');
        Debug.Log(recommendWorkIds + " 上传作品");

        // An empty selection is sent as "0" rather than as an empty string.
        if (string.IsNullOrEmpty(recommendWorkIds))
        {
            recommendWorkIds = "0";
        }

        APIHelper.DoWaiting();
        // The response callback is empty, so the result of the save is not checked here.
        APIHelper.ModifyDesignerHome(Singleton<PersonalHomeModel>.Instance.Profile,
            Singleton<PersonalHomeModel>.Instance.year, Singleton<PersonalHomeModel>.Instance.StyleIds, recommendWorkIds,
            Singleton<PersonalHomeModel>.Instance.Company, Singleton<PersonalHomeModel>.Instance.ServedAreas,
            (r, s) => { });
    }

    //保存
    private void OnCancelSelectWorkBtnClick(GameObject go)
    {
        ColoeRecomendView();
        OnSubmitBtnClick();
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => { workSelectPanel.SetActive(false); });
    }

    /// <summary>
    /// Rebuilds the recommended cards from recommendWorksList, taking each title and thumbnail from
    /// myHousePlans.
    /// </summary>
    private void ColoeRecomendView()
    {
        // Destroy is deferred to the end of the frame, so the old cards still count in
        // recommendWorksGrid.childCount until then.
        DestroyTransView();
        if (Singleton<PersonalModel>.Instance.recommendWorksList.Count <= 0)
        {
            addTransWorkview.SetActive(true);
            return;
        }

        addTransWorkview.SetActive(false);
        for (int i = 0; i < Singleton<PersonalModel>.Instance.recommendWorksList.Count; i++)
        {
            Transform template = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
            template.name = Singleton<PersonalModel>.Instance.recommendWorksList[i];

            // The housePlanDict key is used as an index into myHousePlans. This assumes the keys
            // follow designList order, as they do when Show() built the dictionary.
            int Index = GetHousePalnsId(Singleton<PersonalModel>.Instance.recommendWorksList[i]);

            template.Find("Title").GetComponent<Text>().text =
                myHousePlans[Index].Name;

            RawImage rawImage = template.Find("RawImage").GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, myHousePlans[Index].Thumb,
                rawImage, false, null, PlaceHolderType.X4x3);
        }
    }

    /// <summary>
    /// Linear search by id. An id that is not found returns 0, so the first plan's title and
    /// thumbnail are shown instead.
    /// </summary>
    private int GetHousePalnsId(string Id)
    {
        foreach (KeyValuePair<int, HousePlanInfo> VARIABLE in Singleton<PersonalModel>.Instance.housePlanDict)
        {
            if (VARIABLE.Value.Id == Id)
            {
                return VARIABLE.Key;
            }
        }

        return 0;
    }


    private void DestroyTransView()
    {
        foreach (Transform variable in recommendWorksGrid.transform)
        {
            Destroy(variable.gameObject);
        }
    }


    private void OnWorkClick(GameObject go)
    {
    }

    private void OnDeleteRecommendWorkBtnClick(GameObject go)
    {
        // The sibling index is taken before the card is destroyed, because it sets where the
        // slide-up animation starts.
        int index = go.transform.parent
            .GetSiblingIndex();

        if (!isFirstSelect)
        {
            GameObject work = GetWorkByID(dicRecommendWorks[go.transform.parent.gameObject]);
            work.transform.Find("UnableSelectFlag2").gameObject.SetActive(false);
            UIClickListener.Get(work).ClickHandler = OnWorkClick;
            work.GetComponent<Button>().enabled = true;
        }

        dicRecommendWorks.Remove(go.transform.parent.gameObject);
        // DestroyImmediate removes the card at once, so childCount and the sibling indices below
        // already exclude it.
        if (recommendWorksGrid.childCount <= 1)
        {
            DestroyImmediate(go.transform.parent.gameObject);
        }
        else
        {
            // The layout group is turned off so the tweens can move cards freely. Only the tween
            // on the last card turns it back on. For example, deleting index 1 of four cards
            // tweens indices 1 and 2, and index 2 restores the layout.
            recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = false;
            DestroyImmediate(go.transform.parent.gameObject);
            for (int i = index; i < recommendWorksGrid.childCount; i++)
            {
                if (i == recommendWorksGrid.childCount - 1)
                {
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(
                            recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f,
                            0.5f)
                        .OnComplete(() => { recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = true; });
                }
                else
                {
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(
                        recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, 0.5f);
                }
            }
        }
    }

    private void OnAddRecommendWorkBtnClick(GameObject go)
    {
        // A null or empty myHousePlans shows a prompt instead of opening the panel.
        if (myHousePlans == null || myHousePlans.Count < 1)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.No_Additions_Available,
                string.Empty, MessageInfoStr.Sure, string.Empty);
            return;
        }

        // This counts card objects in the grid, not recommendWorksList. Cards destroyed by Destroy
        // earlier in the same frame are still counted.
        if (recommendWorksGrid.childCount >= 5)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Restricted_Works_Added,
                string.Empty, MessageInfoStr.Sure, string.Empty);
            return;
        }

        workSelectPanel.SetActive(true);
        // Setting the count again refreshes the cells, so their checkmarks reflect the current
        // recommendWorksList.
        supScrollView.UpdateCurScrollView(Singleton<PersonalModel>.Instance.housePlanDict.Count,
            Singleton<PersonalModel>.Instance.housePlanDict.Count);
        workSelectPanel.GetComponent<CanvasGroup>().alpha = 1;
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
    }

    /// <summary>
    /// Returns the first work object whose stored id matches, or null if there is none.
    /// </summary>
    private GameObject GetWorkByID(string id)
    {
        GameObject result = null;
        foreach (var key in dicAllWorks.Keys)
        {
            if (dicAllWorks[key] == id)
            {
                result = key;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Searches the ids of the recommended-work cards, not PersonalModel.recommendWorksList.
    /// </summary>
    private bool IsRecommendWork(string id)
    {
        bool result = false;
        foreach (var value in dicRecommendWorks.Values)
        {
            if (value == id)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    private Transform InstantiateTemplate(GameObject template, Transform parent)
    {
        GameObject temp = UnityEngine.Object.Instantiate(template);
        // Passing false keeps the template's local position, scale and anchors under the new
        // parent instead of its world position. The clone is activated because templates may be
        // inactive.
        temp.transform.SetParent(parent, false);
        temp.gameObject.SetActive(true);
        return temp.transform;
    }

    private void SetRecommendedWorksGrid()
    {
        // Height grows by 261 per card. For example, three cards give 783.
        recommendWorksGrid.GetComponent<RectTransform>().sizeDelta =
            new Vector2(1867.5f, recommendWorksGrid.childCount * 261f);
    }

    private void SetViewContent()
    {
    }

    private void SetSaveBtnPos()
    {
    }

    private void SetSelectViewGrid()
    {
        // Height grows by 290 per child. For example, four children give 1160.
        workSelectGrid.GetComponent<RectTransform>().sizeDelta =
            new Vector2(1320f, workSelectGrid.childCount * 290f);
        Debug.Log("选择面板的Grid 尺寸：" + workSelectGrid.childCount * 248f + "数量：" + workSelectGrid.childCount);
    }

    private void SetSelectViewContent()
    {
        // Up to four items use a fixed height of 1048. Above that the height is 1110 + (n - 3.5) *
        // 287. For example, n = 6 gives 1110 + 717.5 = 1827.5.
        workSelectViewContent.GetComponent<RectTransform>().sizeDelta = workSelectGrid.childCount <= 4
            ? new Vector2(1577f, 1048f)
            : new Vector2(1577f, 1110f + (workSelectGrid.childCount - 3.5f) * 287f);
    }

    private void SetUIClickEvent()
    {
        UIClickListener.Get(addRecommendWorkBtn).ClickHandler = OnAddRecommendWorkBtnClick;
        UIClickListener.Get(cancelSelectWorkBtn).ClickHandler = OnCancelSelectWorkBtnClick;
        queLinkBtn.onClick.AddListener(QrCodeEncoding);
        panoramaColseBtn.onClick.AddListener(panoramaColseClick);
    }

    /// <summary>
    /// Fades the panorama tips out and deactivates them only when the fade finishes, matching the
    /// check in Update.
    /// </summary>
    private void panoramaColseClick()
    {
        panoramaTips.GetComponent<CanvasGroup>()
            .DOFade(0, 0.2f)
            .OnComplete(() => { panoramaTips.gameObject.SetActive(false); });
    }

    //二维码
    private void QrCodeEncoding()
    {
        // Opens the QR code view with the link cached from GetDesignerHome and a caption. The link
        // is empty until that request succeeds.
        Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null,
            Singleton<PersonalHomeModel>.Instance.QueLink, "扫描二维码进入个人主页");
    }

    private void OnDestroy()
    {
        // Removes the callback assigned in WhenStart so the scroll view no longer calls into this
        // destroyed view.
        supScrollView.FillItem -= FillItem;
    }
}
