/*
 * Drives a design-list screen whose header holds style, tag and permission filter rows, two sort
 * toggles and a search box. Each filter or sort click stores its choice in static fields and then
 * calls ChangListAction with the current style, sort, permission and tag ids, keeping the returned
 * list in housePlanInfoList. WhenAwake finds the child controls, wires their handlers and records
 * the collapsed header sizes. WhenStart fills the style and permission rows, and each Show
 * refetches the tag row. A "more" toggle expands the style or tag row by turning off its Mask,
 * growing the header and pushing every control below it down by the same amount.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewMyDesignView : ViewPresenter
{
    /// <summary>
    /// Replaced wholesale by the return value of ChangListAction on every filter or sort change; it
    /// stays at its previous contents when the delegate is null.
    /// </summary>
    public List<HousePlanInfo> housePlanInfoList = new List<HousePlanInfo>();
    public RectTransform imageList;
    public Transform initDesign;
    public Transform initImage;

    /// <summary>
    /// Supplied from outside and called as (styleId, isSort, limitId, tagId); when it is null,
    /// filter clicks still update the static fields but no list is requested.
    /// </summary>
    public Func<int, bool, int, int, List<HousePlanInfo>> ChangListAction;

    /// <summary>
    /// Filter state is held in static fields, so it is shared by every instance and survives
    /// closing and reopening the view.
    /// </summary>
    public static int designStyleId;

    /// <summary>
    /// Only OnTag writes the name; OnStyle and OnLimit receive a name but do not keep it.
    /// </summary>
    public static string designTagName = "全部";
    public static int designTagID;

    public static int designLimitId;

    public Text noDataText;
    public SupScrollView supScrollView;
    public MyToggleGroup sortTogGroup;

    /// <summary>
    /// Show slides the view vertically from yfrom to yTo; WhenAwake sets them to 0 and -60.
    /// </summary>
    private float yfrom;
    private float yTo;

    public RectTransform topContent;
    public Mask styleContent;
    public TagGroupBox styleTagGroupBox;
    public RectTransform styleListRectTransform;
    public Toggle moreStyle;

    public Mask tagContent;
    public TagGroupBox tagTagGroupBox;
    public RectTransform tagListRectTransform;
    public Toggle moreTag;
    public Button tagManagerBtn;

    public TagGroupBox jurisdictionBox;

    public InputField searchInput;
    public RectTransform scrollViewTop;
    public Image recycleBin;
    public Image newDesign;
    public Toggle comprehensiveSort;
    public Toggle reviseTime;

    /// <summary>
    /// Collapsed sizes captured in WhenAwake, before any expansion; the expand and collapse math
    /// measures every offset against these baselines.
    /// </summary>
    private Vector2 topContentOldSize;
    private Vector2 styleListOldSize;
    private Vector2 tagListOldSize;

    /// <summary>
    /// True selects the comprehensive sort and false the revise-time sort; it is passed straight to
    /// ChangListAction as its second argument.
    /// </summary>
    public static bool isSort = true;

    /// <summary>
    /// 0.46666667 is 119/255, a mid grey for the unselected sort toggle icon, while selected parts
    /// are pure white.
    /// </summary>
    private Color ImageNormalColor = new Color(0.46666667f, 0.46666667f, 0.46666667f);
    private Color ImageSelectColor = new Color(1f, 1f, 1f);
    private Color TextNormalColor = new Color(0.6f, 0.6f, 0.6f);
    private Color TextSelectColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Written by the search-related handlers so a repeated search with unchanged text can return
    /// early.
    /// </summary>
    private string lastSearchKeyWords = string.Empty;

    /// <summary>
    /// Held as a delegate so it can be passed to the tag manager view as its callback argument.
    /// </summary>
    private Action RefreshAllToggle;

    protected override void WhenAwake()
    {
        // Each Find assumes that exact child path exists; a missing child yields null and the
        // following GetComponent or member access throws.
        imageList = m_transform.Find("ImageList") as RectTransform;
        initDesign = m_transform.Find("InitDesign");
        initImage = m_transform.Find("InitImage");
        noDataText.gameObject.SetActive(false);

        topContent = transform.Find("TopContent").GetComponent<RectTransform>();
        topContentOldSize = topContent.sizeDelta;
        styleContent = topContent.Find("StyleContent").GetComponent<Mask>();
        styleTagGroupBox = styleContent.transform.Find("StyleTagGroupBox").GetComponent<TagGroupBox>();
        // The group box reports its last item's position through TheLastItemAction, which is how
        // the "more" toggle gets placed after the final style.
        styleTagGroupBox.TheLastItemAction = StyleLastItemActionHandler;
        styleTagGroupBox.ToggleClickAction = StyleToggleClickHandler;
        styleListRectTransform = styleTagGroupBox.transform.Find("List").GetComponent<RectTransform>();
        styleListOldSize = styleListRectTransform.sizeDelta;

        moreStyle = topContent.Find("MoreStyle").GetComponent<Toggle>();
        // Clicks come through UIClickListener rather than onValueChanged, so the handler reads the
        // toggle's isOn value after the click.
        UIClickListener.Get(moreStyle.gameObject).ClickHandler = MoreStyleClickHandler;

        tagContent = topContent.Find("TagContent").GetComponent<Mask>();
        tagTagGroupBox = tagContent.gameObject.transform.Find("TagTagGroupBox").GetComponent<TagGroupBox>();
        tagTagGroupBox.TheLastItemAction = TagLastItemActionHandler;
        tagTagGroupBox.ToggleClickAction = TagToggleClickHandler;
        tagListRectTransform = tagTagGroupBox.transform.Find("List").GetComponent<RectTransform>();
        tagListOldSize = tagListRectTransform.sizeDelta;

        moreTag = topContent.Find("MoreTag").GetComponent<Toggle>();
        UIClickListener.Get(moreTag.gameObject).ClickHandler = MoreTagClickHandler;
        tagManagerBtn = topContent.Find("TagManager").GetComponent<Button>();
        UIClickListener.Get(tagManagerBtn.gameObject).ClickHandler = OnTagManagerBtnClick;

        jurisdictionBox = topContent.Find("JurisdictionBox").GetComponent<TagGroupBox>();
        jurisdictionBox.ToggleClickAction = JurisdictionToggleClickHandler;

        scrollViewTop = transform.Find("ScrollViewTop").GetComponent<RectTransform>();
        recycleBin = scrollViewTop.Find("RecycleBin").GetComponent<Image>();
        newDesign = scrollViewTop.Find("NewDesign").GetComponent<Image>();

        comprehensiveSort = scrollViewTop.Find("ToggleGroup/ComprehensiveSort").GetComponent<Toggle>();
        reviseTime = scrollViewTop.Find("ToggleGroup/ReviseTime").GetComponent<Toggle>();

        UIClickListener.Get(comprehensiveSort.gameObject).ClickHandler = OnComprehensiveSortClick;
        UIClickListener.Get(reviseTime.gameObject).ClickHandler = OnReviseTimeClick;

        searchInput = topContent.Find("SearchInfoBox").GetComponent<InputField>();
        UIClickListener.Get(searchInput.gameObject).MouseEnterHandler = SearchInputMouseEnterHandler;
        UIClickListener.Get(searchInput.gameObject).MouseExitHandler = SearchInputMouseExitHandler;

        // Starts the view at y 0 and fully transparent so the Show tween can fade it in while
        // sliding it to -60.
        yfrom = 0;
        yTo = -60f;
        m_transform.anchoredPosition = new Vector2(m_transform.anchoredPosition.x, yfrom);
        ViewGroup.alpha = 0f;

        RefreshAllToggle = RefreshAllToggleAction;

        // Resets the recycle bin model's change flag each time the view is created.
        Singleton<NewRecycleBinModel>.Instance.isChange = false;
    }

    protected override void WhenStart()
    {
        // The style row lists a "全部" entry with id 0 first, then one entry per configured decor
        // style in config order.
        List<DropBoxItemInfo> drInfolist = new List<DropBoxItemInfo>();
        DropBoxItemInfo temp = new DropBoxItemInfo();
        temp.id = 0;
        temp.name = "全部";
        drInfolist.Add(temp);
        for (int i = 0; i < WebConfigHelper.DecorStyles.Count; i++)
        {
            DropBoxItemInfo drInfo = new DropBoxItemInfo();
            drInfo.id = WebConfigHelper.DecorStyles[i].Id;
            drInfo.name = WebConfigHelper.DecorStyles[i].Name;
            drInfolist.Add(drInfo);
        }

        styleTagGroupBox.FillItem(drInfolist);

        // Permission entries use ids 0, 1 and 3 as written; the id is what OnLimit stores and
        // sends to ChangListAction.
        List<DropBoxItemInfo> limitlist = new List<DropBoxItemInfo>();
        {
            DropBoxItemInfo drInfo = new DropBoxItemInfo { id = 0, name = "全部" };

            limitlist.Add(drInfo);
        }
        {
            DropBoxItemInfo drInfo = new DropBoxItemInfo { id = 1, name = "私有" };

            limitlist.Add(drInfo);
        }
        {
            DropBoxItemInfo drInfo = new DropBoxItemInfo { id = 3, name = "公开" };

            limitlist.Add(drInfo);
        }

        jurisdictionBox.FillItem(limitlist);

        // The base call runs after both rows are filled.
        base.WhenStart();
    }

    private void KeyWordHandler(string value)
    {
        lastSearchKeyWords = searchInput.text;
    }

    private void TypeHandler(int value)
    {
        lastSearchKeyWords = searchInput.text;
    }

    private void BrandHandler(int value)
    {
        Debug.Log("返回为品牌ID，无法搜索");
    }

    private void SearchInputMouseEnterHandler(GameObject obj)
    {
        // Hover brightens the search box to white; leaving restores 153/255 grey.
        searchInput.GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
    }

    private void SearchInputMouseExitHandler(GameObject obj)
    {
        searchInput.GetComponent<Image>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
    }

    private void OnSearchGoodsBtnClick(GameObject go = null)
    {
        // Skips work when the text matches the last search, so repeated clicks with unchanged
        // input do nothing.
        if (lastSearchKeyWords == searchInput.text) return;
        lastSearchKeyWords = searchInput.text;
    }

    private void OnRecycleBinClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NewRecycleBinView, null);
    }

    private void OnReviseTimeClick(GameObject obj)
    {
        // Acts only when the click leaves this toggle on, so a click that turns it off changes
        // neither the colours nor the query.
        if (reviseTime.isOn)
        {
            comprehensiveSort.GetComponentInChildren<Image>().color = ImageNormalColor;
            comprehensiveSort.GetComponentInChildren<Text>().color = TextNormalColor;
            reviseTime.GetComponentInChildren<Image>().color = ImageSelectColor;
            reviseTime.GetComponentInChildren<Text>().color = TextSelectColor;
            isSort = false;

            OnClickTog();
        }
    }

    private void OnComprehensiveSortClick(GameObject obj)
    {
        if (comprehensiveSort.isOn)
        {
            comprehensiveSort.GetComponentInChildren<Image>().color = ImageSelectColor;
            comprehensiveSort.GetComponentInChildren<Text>().color = TextSelectColor;
            reviseTime.GetComponentInChildren<Image>().color = ImageNormalColor;
            reviseTime.GetComponentInChildren<Text>().color = TextNormalColor;
            isSort = true;

            OnClickTog();
        }
    }

    private void OnTagManagerBtnClick(GameObject obj)
    {
        // RefreshAllToggle is passed along so the tag view has a way to trigger a refetch of this
        // view's tag row.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewTagView, null, 1, RefreshAllToggle);
    }

    private void MoreStyleClickHandler(GameObject obj)
    {
        if (moreStyle.isOn)
        {
            // Only one row can be expanded at a time; the tag row is collapsed first so its offset
            // is undone before the style offset is applied.
            if (moreTag.isOn)
            {
                moreTag.isOn = false;
                CloseMoreTag();
            }

            // Flips the arrow graphic 180 degrees to show the expanded state; collapse sets it
            // back to zero.
            moreStyle.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);

            // Disabling the Mask lets wrapped rows beyond the collapsed height become visible.
            styleContent.enabled = false;

            // Grows the header by the extra list height; for example old list height 40 and
            // current 120 give +80 to the header height.
            topContent.sizeDelta = new Vector2(topContentOldSize.x, topContentOldSize.y + styleListRectTransform.sizeDelta.y - styleListOldSize.y);

            // Passing the positive extra height moves the controls below down; with the numbers
            // above each moves 80 units.
            ChangePosByClickStyle(styleListRectTransform.sizeDelta.y - styleListOldSize.y);
        }
        else
        {
            CloseMoreStyle();
        }
    }

    private void CloseMoreStyle()
    {
        // Also forces isOn off, so it works both from the toggle's own click and when called from
        // other handlers.
        moreStyle.isOn = false;
        moreStyle.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = Vector3.zero;
        styleContent.enabled = true;

        topContent.sizeDelta = new Vector2(topContentOldSize.x, topContentOldSize.y);

        // Passes the negated offset (40 - 120 = -80 in the example) so controls move back up; this
        // cancels only if the list height has not changed since expansion.
        ChangePosByClickStyle(styleListOldSize.y - styleListRectTransform.sizeDelta.y);
    }

    private void ChangePosByClickStyle(float value)
    {
        // Shifts the tag row, the permission row and the scroll area, since all of them sit below
        // the style row; each y is reduced by value, so a positive value moves down.
        topContent.Find("Tag").GetComponent<RectTransform>().anchoredPosition = new Vector2(topContent.Find("Tag").GetComponent<RectTransform>().anchoredPosition.x, topContent.Find("Tag").GetComponent<RectTransform>().anchoredPosition.y - value);
        tagContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(tagContent.GetComponent<RectTransform>().anchoredPosition.x, tagContent.GetComponent<RectTransform>().anchoredPosition.y - value);
        moreTag.GetComponent<RectTransform>().anchoredPosition = new Vector2(moreTag.GetComponent<RectTransform>().anchoredPosition.x, moreTag.GetComponent<RectTransform>().anchoredPosition.y - value);
        tagManagerBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(tagManagerBtn.GetComponent<RectTransform>().anchoredPosition.x, tagManagerBtn.GetComponent<RectTransform>().anchoredPosition.y - value);

        topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition = new Vector2(topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition.x, topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition.y - value);
        jurisdictionBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(jurisdictionBox.GetComponent<RectTransform>().anchoredPosition.x, jurisdictionBox.GetComponent<RectTransform>().anchoredPosition.y - value);

        transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.y - value);
        scrollViewTop.anchoredPosition = new Vector2(scrollViewTop.anchoredPosition.x, scrollViewTop.anchoredPosition.y - value);

        supScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(supScrollView.GetComponent<RectTransform>().anchoredPosition.x, supScrollView.GetComponent<RectTransform>().anchoredPosition.y - value);
    }

    private void MoreTagClickHandler(GameObject obj)
    {
        if (moreTag.isOn)
        {
            if (moreStyle.isOn)
            {
                moreStyle.isOn = false;
                CloseMoreStyle();
            }

            moreTag.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);

            tagContent.enabled = false;

            topContent.sizeDelta = new Vector2(topContentOldSize.x, topContentOldSize.y + tagListRectTransform.sizeDelta.y - tagListOldSize.y);

            ChangePosByClickTag(tagListRectTransform.sizeDelta.y - tagListOldSize.y);
        }
        else
        {
            CloseMoreTag();
        }
    }

    private void CloseMoreTag()
    {
        moreTag.isOn = false;
        moreTag.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = Vector3.zero;
        tagContent.enabled = true;

        topContent.sizeDelta = new Vector2(topContentOldSize.x, topContentOldSize.y);

        ChangePosByClickTag(tagListOldSize.y - tagListRectTransform.sizeDelta.y);
    }

    private void ChangePosByClickTag(float value)
    {
        // Only controls below the tag row move here, because the tag row itself is where the
        // growth happens.
        topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition = new Vector2(topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition.x, topContent.Find("Jurisdiction").GetComponent<RectTransform>().anchoredPosition.y - value);
        jurisdictionBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(jurisdictionBox.GetComponent<RectTransform>().anchoredPosition.x, jurisdictionBox.GetComponent<RectTransform>().anchoredPosition.y - value);
        transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.y - value);
        scrollViewTop.anchoredPosition = new Vector2(scrollViewTop.anchoredPosition.x, scrollViewTop.anchoredPosition.y - value);
        supScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(supScrollView.GetComponent<RectTransform>().anchoredPosition.x, supScrollView.GetComponent<RectTransform>().anchoredPosition.y - value);
    }

    private void AllToggleGetHandler(List<TagItem> tagItemList)
    {
        // Returns early if the tag box has not been assigned, since the tag fetch can complete at
        // any time.
        if (tagTagGroupBox == null) return;
        tagTagGroupBox.ClearAll();

        List<DropBoxItemInfo> dropBoxItemInfoList = new List<DropBoxItemInfo>();

        //添加"全部"
        DropBoxItemInfo temp = new DropBoxItemInfo()
        {
            name = "全部",
            id = -1,
        };

        // The tag row's "全部" entry uses id -1, not 0, so OnTag sends -1 to ChangListAction when it
        // is chosen.
        dropBoxItemInfoList.Add(temp);

        // An empty tag list leaves only the "全部" entry.
        foreach (var item in tagItemList)
        {
            DropBoxItemInfo tempd = new DropBoxItemInfo()
            {
                id = item.Id,
                name = item.Name,
            };

            dropBoxItemInfoList.Add(tempd);
        }

        tagTagGroupBox.FillItem(dropBoxItemInfoList);
    }

    private void StyleLastItemActionHandler(Vector3 pos, Vector2 size, bool isNewLine)
    {
        // isNewLine true means the items wrapped past the first line, so the "more" toggle is
        // shown; otherwise it is hidden.
        if (isNewLine)
        {
            moreStyle.gameObject.SetActive(true);

            // Snaps to the last item's world position, then shifts right in anchored space by the
            // item width plus a 10-unit gap; a last item at x 300 and width 80 puts the toggle at
            // 390.
            moreStyle.transform.position = pos;

            Vector3 anchoredPosition3D = moreStyle.GetComponent<RectTransform>().anchoredPosition;

            moreStyle.GetComponent<RectTransform>().anchoredPosition = new Vector3(anchoredPosition3D.x + size.x + 10, anchoredPosition3D.y, anchoredPosition3D.z);
        }
        else
        {
            moreStyle.gameObject.SetActive(false);
        }
    }

    private void StyleToggleClickHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        OnStyle(dropBoxItemInfo.id, dropBoxItemInfo.name);

        if (styleContent.enabled) return;

        CloseMoreStyle();
    }

    private void TagToggleClickHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        OnTag(dropBoxItemInfo.id, dropBoxItemInfo.name);

        if (tagContent.enabled) return;

        CloseMoreTag();
    }

    private void JurisdictionToggleClickHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        OnLimit(dropBoxItemInfo.id, dropBoxItemInfo.name);
    }

    private void TagLastItemActionHandler(Vector3 pos, Vector2 size, bool isNewLine)
    {
        if (isNewLine)
        {
            moreTag.gameObject.SetActive(true);

            moreTag.transform.position = pos;

            Vector3 anchoredPosition3D = moreTag.GetComponent<RectTransform>().anchoredPosition;

            moreTag.GetComponent<RectTransform>().anchoredPosition = new Vector3(anchoredPosition3D.x + size.x + 10, anchoredPosition3D.y, anchoredPosition3D.z);
            var moreTagSize = moreTag.GetComponent<RectTransform>();
            // Places the manager button after both the last item and the "more" toggle with a
            // 20-unit gap, using the anchored position taken before the toggle was shifted; with
            // last item x 300, width 80 and toggle width 40 it lands at 440.
            tagManagerBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(anchoredPosition3D.x + size.x + moreTagSize.sizeDelta.x + 20, anchoredPosition3D.y, anchoredPosition3D.z);
        }
        else
        {
            // Without wrapping there is no "more" toggle, so the manager button takes its place 10
            // units after the last tag.
            moreTag.gameObject.SetActive(false);

            tagManagerBtn.transform.position = pos;

            Vector3 anchoredPosition3D = tagManagerBtn.GetComponent<RectTransform>().anchoredPosition;

            tagManagerBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(anchoredPosition3D.x + size.x + 10, anchoredPosition3D.y, anchoredPosition3D.z);
        }
    }

    private void OpenTagView()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NewTagView, null, 1);
    }

    private void RefreshAllToggleAction()
    {
        Singleton<TagManager>.Instance.GetTags(1, AllToggleGetHandler);
    }

    public override void Show(Action callback = null)
    {
        // The fade-and-slide sequence is built only when the view is not already at yTo.
        if (m_transform.anchoredPosition.y != yTo)
        {
            ShowTween = DOTween.Sequence();
            ((Sequence)ShowTween).Append(ViewGroup.DOFade(1f, 0.4f));
            ((Sequence)ShowTween).Join(m_transform.DOAnchorPos(new Vector2(m_transform.anchoredPosition.x, yTo), 0.4f).SetEase(Ease.InOutSine));
        }

        // Tags are refetched on each Show, so the tag row reflects changes made elsewhere.
        Singleton<TagManager>.Instance.GetTags(1, AllToggleGetHandler);
        base.Show(callback);
    }

    public void OnClickTog()
    {
        // Uses the stored ids and sort flag unchanged; only isSort is new at this point, having
        // been set by the sort handler.
        if (ChangListAction != null)
        {
            housePlanInfoList = ChangListAction(designStyleId, isSort, designLimitId, designTagID);
        }
    }

    public void OnStyle(int Id, string Name)
    {
        designStyleId = Id;

        if (ChangListAction != null)
        {
            housePlanInfoList = ChangListAction(designStyleId, isSort, designLimitId, designTagID);
        }
    }

    public void OnLimit(int Id, string Name)
    {
        designLimitId = Id;

        if (ChangListAction != null)
        {
            housePlanInfoList = ChangListAction(designStyleId, isSort, designLimitId, designTagID);
        }
    }

    public void OnTag(int Id, string Name)
    {
        // Stores both name and id before the query, so the call already sees the new tag id.
        designTagName = Name;
        designTagID = Id;

        if (ChangListAction != null)
        {
            housePlanInfoList = ChangListAction(designStyleId, isSort, designLimitId, designTagID);
        }
    }
}
