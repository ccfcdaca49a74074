/*
 * Runs the "my goods" screen: a paged, filterable grid of the user's assets with an upload
 * progress bar, a tag filter strip, a goods-details editor and a tag editor, plus the jump into
 * the model editor. Every search path (keyword box, classify, tag strip) sets the filter fields
 * and calls GetPersonalGoodsInfo. That method rebuilds MyGoodModel.GoodsDetailDict, keyed by grid
 * position, from page one. The scroll view then pulls further pages through BeginCHnagePage and
 * draws cells through FillItemsHandler. UpdateBtn and DeleteHandler overwrite or truncate parts of
 * that shared dictionary. EnterModleEdit copies AssetEditorHelper state into the
 * UploadModelManager singleton, then GoToEditModelView switches screens.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The view's controls are found by fixed child paths in WhenAwake, so renaming or moving a child
/// in the prefab breaks the matching Find call.
/// </summary>
public class MyGoodView : ViewPresenter
{

    /// <summary>
    /// Maps an open dropdown list to the button that opens it. Update and SwitchOptionList look up
    /// the button through the current dropdown, so each dropdown that can become curShowingDropdown
    /// needs an entry here.
    /// </summary>
    private Dictionary<GameObject, GameObject> dicDropdown = new Dictionary<GameObject, GameObject>();

    //记录点击的种类
    int curClassify = -1;

    //记录点击的标签
    int curTag = -1;

    //记录点击的范围（全部、本账号创建、其他账号创建）
    int curRange = -1;

    //记录上次按搜索按钮的关键词
    string lastSearchKeyWords = string.Empty;

    //记录当前页码
    private int _curPage;

    //记录当前检索的关键词
    private string _curKeywrod;

    //存储加载好的模型
    private Dictionary<int, GameObject> gameObjDict;

    /// <summary>
    /// Shown only when the last GetPersonalGoodsInfo reply had no items on its page.
    /// </summary>
    private Text noDataText;

    //下载进度View
    private GameObject progressObj;

    //Close按钮
    private GameObject closeBtn;

    //记录每页显示的数量
    int pageSize = 24;

    //自定义滚动视图
    public SupScrollView supScrollView;

    //记录新增按钮物体的引用
    private GameObject addGoodBtn;

    //记录向下箭头资源
    private Image downArrowImage;

    //记录向上箭头资源
    private Image upArrowImage;

    //记录黑框资源
    private Image blackImage;

    //记录白框资源
    private Image whiteImage;

    //当前显示的下拉框
    private GameObject curShowingDropdown;

    //加载缩略图用的纹理加载器
    MJTextureLoader loader;

    //向上翻页按钮
    private Button upPageBtn;

    //向下翻页按钮
    private Button downPageBtn;

    //刷新按钮
    private Button updateBtn;

    //资源新增提示
    private Image totalProgress;

    //资源新增百分比
    private Text totalPercent;

    //素材库toggle
    private Toggle materialLibrary;

    //商品库toggle
    private Toggle commodityLibrary;

    //供应链toggle
    private Toggle supplyChain;

    //特征Mask
    private Mask allTagGroupBoxMask;

    //更多toggle
    private Toggle moreToggle;

    //特征全部box
    private TagGroupBox allTagGroupBox;

    //特征全部列表rect
    private RectTransform listRectTransform;

    //商品信息View
    private Image goodDetailsView;

    //确认按钮
    private Button confirmBtn;

    //商品名字
    private Text goodDetailsName;

    //商品品牌
    private SelectBrand goodDetailsBrand;

    //商品价格
    private InputField goodDetailsPrice;

    //记录上一次价格
    private float oldPrice;

    //商品链接
    private InputField goodDetailsLink;

    //每个商品信息
    private GoodDetails goodDetails;

    //关闭信息按钮
    private Button goodDetailsClose;

    //标签选择
    private Image tagSelectView;

    //当前标签
    private TagGroupBoxExtend currentTags;

    //历史标签
    private TagGroupBox historyTags;

    //关闭标签选着
    private Button tagSelectClose;

    //搜索框文字
    private SearchInfoBox searchInfoBox;

    //搜索框
    private InputField searchInput;

    //搜索按钮
    private Button searchBtn;

    //标签管理按钮
    private Button tagManagerBtn;

    //记录filterpanel原始大小
    private Vector2 filterPanelOldSize;

    //记录列表原始大小
    private Vector2 listOldSize;

    // 进行刷新操作
    private Action RefreshAllToggleAction;

    //记录商品库类型ID
    int libraryTypeId;

    //记录当前选着的标签的ID
    List<int> tagIds = new List<int>();
    /// <summary>
    /// Runs every frame for two jobs: closing an open dropdown when the mouse is pressed outside
    /// it, and mirroring the upload model's total progress into the progress bar and percent label.
    /// </summary>
    void Update()
    {
        //模块下拉框显示后点击Mask区域实现不选择该下拉框
        if (curShowingDropdown != null && Input.GetMouseButtonDown(0))
        {
            // A press on the dropdown's own button is left to the button, so the list is not
            // closed here and then reopened by the button.
            if (!UIUtility.IsHitUI(dicDropdown[curShowingDropdown].transform))
            {
                //点击下拉按钮显示列表 再点击也隐藏列表
                UIUtility.IsHitUI(curShowingDropdown.transform, null, () =>
                 {
                     // For the open dropdown, SwitchOptionList takes its "same dropdown" branch,
                     // which hides the list and clears curShowingDropdown. Which hit result runs
                     // this callback is decided by IsHitUI.
                     SwitchOptionList(dicDropdown[curShowingDropdown], curShowingDropdown);
                 });
            }
        }

        // The bar and label are shown only while at least one upload is counted, and hidden again
        // on the first frame the count is zero.
        if (Singleton<UploadResourceModel>.Instance.GetUploadNum() > 0)
        {
            totalProgress.gameObject.SetActive(true);
            totalPercent.gameObject.SetActive(true);
            // fillAmount takes the raw progress, so it should lie in the 0 to 1 range the Image
            // fill uses.
            totalProgress.fillAmount = Singleton<UploadResourceModel>.Instance.GetUploadTotalProgress();
            // The label rounds to two decimals before scaling. A progress of 0.4567 fills the bar
            // to 0.4567 but labels about 46%.
            totalPercent.text = Math.Round(Singleton<UploadResourceModel>.Instance.GetUploadTotalProgress(), 2) * 100 + "%";
        }
        else
        {
            totalProgress.gameObject.SetActive(false);
            totalPercent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds and wires every child control once. Update reads totalProgress and totalPercent, so
    /// this must have run before the first frame.
    /// </summary>
    protected override void WhenAwake()
    {
        base.WhenAwake();
        // Paging starts at page 1, matching the page numbers passed to GetPersonalAssets.
        _curPage = 1;
        _curKeywrod = string.Empty;
        // The library type id filters every GetPersonalAssets call in this view to the goods
        // library.
        libraryTypeId = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);

        if (progressObj == null)
        {
            // Only looked up when no reference is already set in the inspector.
            progressObj = transform.Find("ScrollViewBg/ModelDownload").gameObject;
        }
        // Collapsed filter panel size. AllToggleClickHandler and OnMoreToggleClickHandler restore
        // it or grow from it, so it must be read before the tag strip is ever expanded.
        filterPanelOldSize = transform.Find("FilterPanel").GetComponent<RectTransform>().sizeDelta;

        //搜索框
        searchInfoBox = transform.Find("FilterPanel/SearchInfoBox").GetComponent<SearchInfoBox>();
        // Hover handlers brighten and dim this field's background image.
        searchInput = searchInfoBox.transform.Find("SearchInputField/InputField").GetComponent<InputField>();
        UIClickListener.Get(searchInput.gameObject).MouseEnterHandler = SearchInputMouseEnterHandler;
        UIClickListener.Get(searchInput.gameObject).MouseExitHandler = SearchInputMouseExitHandler;
        searchBtn = searchInfoBox.transform.Find("SearchBtn/Button").GetComponent<Button>();
        // The search button and the box's keyword callback both end in GetPersonalGoodsInfo, but
        // this handler skips the request when the text has not changed since the last search.
        UIClickListener.Get(searchBtn.gameObject).ClickHandler = OnSearchGoodsBtnClick;
        //给searchInfoBox赋值
        searchInfoBox.FillInfo(KeyWordHandler, TypeHandler, BrandHandler, "素材");


        //标签管理提示
        tagManagerBtn = transform.Find("FilterPanel/TagManager").GetComponent<Button>();
        // Opens the tag manager, whose close callback refreshes the tag strip.
        UIClickListener.Get(tagManagerBtn.gameObject).ClickHandler = OnTagManagerBtnClick;


        //进度
        progressObj.SetActive(false);
        // The close button inside the download panel stops the coroutine named in CloseBtnClick.
        closeBtn = progressObj.transform.Find("Close").gameObject;

        //向下翻页的箭头
        downArrowImage = transform.Find("ScrollViewBg/Sprites/DownArrowSprite").GetComponent<Image>();

        //向上翻页的箭头
        upArrowImage = transform.Find("ScrollViewBg/Sprites/UpArrowSprite").GetComponent<Image>();

        //黑框
        blackImage = transform.Find("ScrollViewBg/Sprites/BlackBg").GetComponent<Image>();

        //白框
        whiteImage = transform.Find("ScrollViewBg/Sprites/WhiteBg").GetComponent<Image>();

        //新增按钮
        addGoodBtn = transform.Find("ScrollViewBg/AddGoodBtn").gameObject;

        //暂无数据
        noDataText = transform.Find("ScrollViewBg/NoDataText").GetComponent<Text>();
        // Hidden until a query comes back empty.
        noDataText.gameObject.SetActive(false);

        //初始化滚动视图
        supScrollView = transform.Find("SupScrollView").GetComponent<SupScrollView>();
        // The scroll view calls BeginCHnagePage when it needs the next page and FillItemsHandler
        // to draw a cell by its grid index.
        supScrollView.BeginChangePage = BeginCHnagePage;
        supScrollView.FillItem = FillItemsHandler;

        //资源新增提示
        totalProgress = transform.Find("ScrollViewBg/TotalProgress").GetComponent<Image>();
        // Update toggles these two elements each frame by the upload count.
        totalPercent = transform.Find("ScrollViewBg/TotalPercent").GetComponent<Text>();

        //进度条按钮的监听
        UIClickListener.Get(closeBtn).ClickHandler = CloseBtnClick;
        UIClickListener.Get(addGoodBtn).ClickHandler = OnAddGoodBtnClick;
        // The total progress bar doubles as a shortcut to the upload screen, the same as the add
        // button.
        UIClickListener.Get(totalProgress.gameObject).ClickHandler = OnAddGoodBtnClick;

        //刷新按钮
        updateBtn = transform.Find("ScrollViewBg/UpdateCurBtn").GetComponent<Button>();
        // A click reloads the rows in view. Hovering tints the button white and leaving dims it to
        // 60% grey.
        updateBtn.onClick.AddListener(UpdateBtn);
        UIClickListener.Get(updateBtn.gameObject).MouseEnterHandler = UpdateBtnMouseEnterHandler;
        UIClickListener.Get(updateBtn.gameObject).MouseExitHandler = UpdateBtnMouseExitHandler;

        //素材库
        materialLibrary = transform.Find("ScrollViewBg/ToggleGroup/MaterialLibrary").GetComponent<Toggle>();
        commodityLibrary = transform.Find("ScrollViewBg/ToggleGroup/CommodityLibrary").GetComponent<Toggle>();
        supplyChain = transform.Find("ScrollViewBg/ToggleGroup/SupplyChain").GetComponent<Toggle>();
        UIClickListener.Get(materialLibrary.gameObject).ClickHandler = MaterialLibraryClickHandler;
        UIClickListener.Get(commodityLibrary.gameObject).ClickHandler = CommodityLibraryClickHandler;
        // The commodity and supply-chain toggles only carry a hover tip, and their click handlers
        // do nothing.
        UITipListener.Get(commodityLibrary.gameObject).SetTextInfo("此功能未开放");
        UIClickListener.Get(supplyChain.gameObject).ClickHandler = SupplyChainClickHandler;
        UITipListener.Get(supplyChain.gameObject).SetTextInfo("此功能未开放");


        //初始化 allTagGroupBox
        moreToggle = transform.Find("FilterPanel/MoreToggle").GetComponent<Toggle>();
        // Expands or collapses the tag strip and shifts the panels below it.
        UIClickListener.Get(moreToggle.gameObject).ClickHandler = OnMoreToggleClickHandler;
        allTagGroupBox = transform.Find("FilterPanel/Mask/AllToggleGroup").GetComponent<TagGroupBox>();
        // The tag box reports where its last item lands so the "more" toggle and tag manager
        // button can be placed after it.
        allTagGroupBox.TheLastItemAction = TheLastItemHandler;
        allTagGroupBox.ToggleClickAction = AllToggleClickHandler;
        // While this mask is enabled, only the first row of tags shows. Disabling it reveals the
        // full list.
        allTagGroupBoxMask = transform.Find("FilterPanel/Mask").GetComponent<Mask>();
        listRectTransform = transform.Find("FilterPanel/Mask/AllToggleGroup/List").GetComponent<RectTransform>();
        // Height of the tag list at wake time. Later the difference between the list's current
        // height and this value is the extra height added when the strip is expanded.
        listOldSize = listRectTransform.sizeDelta;

        //商品信息
        goodDetailsView = transform.Find("GoodDetailsView").GetComponent<Image>();
        confirmBtn = goodDetailsView.transform.Find("ConfirmBtn").GetComponent<Button>();
        goodDetailsName = goodDetailsView.transform.Find("Name").GetComponent<Text>();
        goodDetailsBrand = goodDetailsView.transform.Find("SelectBrand").GetComponent<SelectBrand>();
        goodDetailsPrice = goodDetailsView.transform.Find("Price").GetComponent<InputField>();
        // Limits the price field, see PriceOnValueChanged.
        goodDetailsPrice.onValueChanged.AddListener(PriceOnValueChanged);
        goodDetailsLink = goodDetailsView.transform.Find("Link").GetComponent<InputField>();
        goodDetailsClose = goodDetailsView.transform.Find("Close").GetComponent<Button>();
        // Confirm writes the edited fields back and sends them to the server. Close only hides the
        // panel.
        UIClickListener.Get(confirmBtn.gameObject).ClickHandler = OnConfirmBtnClickHandler;
        UIClickListener.Get(goodDetailsClose.gameObject).ClickHandler = OnGoodDetailsCloseClickHandler;

        //标签选择
        tagSelectView = transform.Find("TagSelectView").GetComponent<Image>();
        currentTags = transform.Find("TagSelectView/CurrentTags").GetComponent<TagGroupBoxExtend>();
        historyTags = transform.Find("TagSelectView/HistoryTags").GetComponent<TagGroupBox>();
        // A typed tag becomes a server tag in OnEditEndHandler. A clicked history tag is copied
        // into the current tags.
        currentTags.OnEditEndHandler = OnEditEndHandler;

        historyTags.ToggleClickAction = HistoryToggleClickHandler;
        tagSelectClose = transform.Find("TagSelectView/Close").GetComponent<Button>();
        UIClickListener.Get(tagSelectClose.gameObject).ClickHandler = OnTagSelectCloseHandler;

        //标签管理界面关闭后的刷新回调
        RefreshAllToggleAction = RefreshAllToggle;
    }

    /// <summary>
    /// 展示商品
    /// </summary>
    /// <param name="callback"></param>
    public override void Show(Action callback = null)
    {
        //刷新标签
        Singleton<TagManager>.Instance.GetTags(0, AllToggleGetHandler);

        // The tag request is made before the base show, and its reply fills allTagGroupBox
        // whenever it arrives.
        base.Show(callback);
    }

    /// <summary>
    /// 通过当前页面，及搜索信息获取我的商品信息
    /// </summary>
    public void UpdateInfo()
    {
        //重置页码
        _curPage = 1;
        // Resetting the page before fetching makes the reload start from the first page.
        GetPersonalGoodsInfo();

    }

    /// <summary>
    /// Reloads the grid from the first page of results. It replaces the model's dictionary and
    /// releases its textures before sending the request, so cells drawn before the reply find no
    /// entries.
    /// </summary>
    void GetPersonalGoodsInfo()
    {
        //重置当前商品字典
        Singleton<MyGoodModel>.Instance.GoodsDetailDict = new Dictionary<int, PersonalAsset>();
        Singleton<MyGoodModel>.Instance.ReleaseTexture();
        // Shown while the request runs. BeginCHnagePage and DeleteHandler do not call it.
        APIHelper.DoWaiting();
        // Sends the current classify, page, page size, keyword, tag, range and library filters. A
        // value of -1 in classify or tag is the state every search handler resets to.
        APIHelper.GetPersonalAssets(curClassify, _curPage, pageSize, _curKeywrod, curTag, curRange, libraryTypeId, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Debug.Log("r.Count总数为：" + result.Count);
                Debug.Log("r.Items.Coun总数为：" + result.Items.Count);
                // result.Count is the total number of matches and result.Items only this page.
                if (result.Items.Count == 0)
                {
                    noDataText.gameObject.SetActive(true);
                }
                else
                {
                    noDataText.gameObject.SetActive(false);
                }
                for (int i = 0; i < result.Items.Count; i++)
                {
                    // Keys are grid positions starting at 0. BeginCHnagePage appends later pages
                    // at Count, so the keys must stay 0 to Count-1 with no gaps.
                    Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(i, result.Items[i]);
                }
                // Passes the total so the scroll view can size itself for every match, and the
                // loaded count for the rows it can fill now.
                supScrollView.FillCurScrollView(result.Count, result.Items.Count);
                _curPage = 1;

            }
        });
    }

    protected override void WhenStart()
    {
        // The texture loader is created here. FillItemsHandler passes it to each cell, so it is
        // null until WhenStart has run.
        base.WhenStart();

        //初始化纹理的加载器
        loader = new MJTextureLoader();
    }

    /// <summary>
    /// Copies the non-empty fields of the details panel into the selected cell and the shown goods
    /// item. It then sends the record and closes the panel without waiting for the reply.
    /// </summary>
    private void OnConfirmBtnClickHandler(GameObject obj)
    {
        // Empty fields leave the cell's old value, so a field cannot be cleared to empty through
        // this panel.
        if (!string.IsNullOrEmpty(goodDetailsBrand.brandName))
        {
            Singleton<MyGoodModel>.Instance.myGood.brand.text = goodDetailsBrand.brandName;
            //修改商品缩略图上的品牌信息
            goodDetails.BrandName = goodDetailsBrand.brandName;
        }
        if (!string.IsNullOrEmpty(goodDetailsBrand.brandSortName))
        {
            goodDetails.BrandSortName = goodDetailsBrand.brandSortName;
        }
        if (!string.IsNullOrEmpty(goodDetailsPrice.text))
        {
            Singleton<MyGoodModel>.Instance.myGood.price.text = goodDetailsPrice.text;
            goodDetails.Price = goodDetailsPrice.text;
        }
        if (!string.IsNullOrEmpty(goodDetailsLink.text))
        {
            Singleton<MyGoodModel>.Instance.myGood.link.text = goodDetailsLink.text;
            goodDetails.Link = goodDetailsLink.text;
        }

        // A brand id of -1 marks a name not picked from the list, so the typed name is sent. For a
        // known id, the name is sent as empty and the id alone identifies it. The brand sort field
        // follows the same rule.
        string brandName = goodDetailsBrand.brandId == -1 ? goodDetailsBrand.brandName : string.Empty;
        string brandSortName = goodDetailsBrand.brandSortId == -1 ? goodDetailsBrand.brandSortName : string.Empty;
        APIHelper.DoWaiting();
        APIHelper.AddGoodsDetails(goodDetails.Id, goodDetails.Price, goodDetails.SKU, goodDetails.Link, goodDetails.assetStyleId, goodDetailsBrand.brandId, brandName, goodDetailsBrand.brandSortId, brandSortName, (recordId, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // The returned Guid becomes the record id on both the cell data and the current
                // goods style, so later saves refer to this record.
                goodDetails.Id = recordId.Guid;
                Singleton<MyGoodModel>.Instance.myGood.curgoodItemStyle.goodsStyle.GoodsId = recordId.Guid;
            }
        });
        // Cleared right after the request is sent. The request already holds its own copies of the
        // strings it was given.
        goodDetailsPrice.text = string.Empty;
        goodDetailsLink.text = string.Empty;
        goodDetailsView.gameObject.SetActive(false);
    }

    private void OnGoodDetailsCloseClickHandler(GameObject obj)
    {
        goodDetailsView.gameObject.SetActive(false);
    }

    private void MaterialLibraryClickHandler(GameObject obj)
    {
    }

    private void CommodityLibraryClickHandler(GameObject obj)
    {
    }

    private void SupplyChainClickHandler(GameObject obj)
    {
    }


    /// <summary>
    /// 搜索框点击搜索按钮触发查找资源操作
    /// </summary>
    /// <param name="value"></param>
    private void KeyWordHandler(string value)
    {
        // A keyword search clears the classify and tag filters but keeps the range.
        curClassify = -1;
        curTag = -1;
        // Records the box text so a repeated press of the search button with the same text sends
        // no request.
        lastSearchKeyWords = searchInput.text;
        _curKeywrod = value;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// 选择分类，搜索嵌套（重置searchInputField）
    /// </summary>
    /// <param name="value"></param>
    private void TypeHandler(int value)
    {
        // The chosen classify replaces the keyword, so the grid shows that classify without text
        // filtering.
        curClassify = value;
        curTag = -1;
        lastSearchKeyWords = searchInput.text;
        _curKeywrod = string.Empty;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// 选择品牌，搜索嵌套
    /// </summary>
    /// <param name="value"></param>
    private void BrandHandler(int value)
    {
        // The int argument is not used. The search runs on the box text only when it differs from
        // the last search.
        if (lastSearchKeyWords == searchInput.text)
        {
            return;
        }
        curClassify = -1;
        curTag = -1;
        lastSearchKeyWords = searchInput.text;
        _curKeywrod = searchInput.text;
        GetPersonalGoodsInfo();
    }

    //标签管理提示的按钮监听
    private void OnTagManagerBtnClick(GameObject obj)
    {
        // RefreshAllToggleAction is run when the tag manager closes, reloading the tag strip.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewTagView, null, 0, RefreshAllToggleAction);
    }

    //每次标签管理界面关闭刷新标签
    public void RefreshAllToggle()
    {
        // Tag type 0 is the type used for every tag request in this view.
        Singleton<TagManager>.Instance.GetTags(0, AllToggleGetHandler);
    }

    //获取大全部类型标签回调
    private void AllToggleGetHandler(List<Lanvafen.MelvoVio.Models.TagItem> tagItemList)
    {
        // Unity's bool check skips the fill when the tag box has been destroyed before the reply
        // came back.
        if (!allTagGroupBox)
        {
            return;
        }
        // Clears the old tags first, so repeated refreshes don't stack duplicates.
        allTagGroupBox.ClearAll();
        List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
        DropBoxItemInfo allDropBoxItem = new DropBoxItemInfo();
        allDropBoxItem.name = "全部";
        // The "全部" (all) entry uses id -1, the same value the search handlers use for "no tag
        // filter". Clicking it clears tag filtering.
        allDropBoxItem.id = -1;
        items.Add(allDropBoxItem);
        foreach (var tagItem in tagItemList)
        {
            var dropBoxItem = new DropBoxItemInfo();
            dropBoxItem.id = tagItem.Id;
            dropBoxItem.name = tagItem.Name;
            items.Add(dropBoxItem);
        }
        // Filling the box triggers TheLastItemAction, which places the "more" toggle and manager
        // button after the last tag.
        allTagGroupBox.FillItem(items);
    }

    /// <summary>
    /// 大类中特征标签点击操作
    /// </summary>
    /// <param name="dropBoxItemInfo"></param>
    private void AllToggleClickHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        // Picking a tag filters the grid by that tag alone, then collapses the strip if it was
        // expanded.
        moreToggle.isOn = false;
        curClassify = -1;
        curTag = dropBoxItemInfo.id;                        //特征标签id
        lastSearchKeyWords = searchInput.text;
        _curKeywrod = string.Empty;
        GetPersonalGoodsInfo();
        // An enabled mask means the strip is already collapsed, so there is no layout to undo.
        if (allTagGroupBoxMask.enabled)
        {
            return;
        }

        #region 展开箭头复位
        moreToggle.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = Vector3.zero;
        #endregion

        #region 设置Mask开、关
        allTagGroupBoxMask.enabled = true;
        #endregion

        #region 改变searchpannel的整体大小
        // Restores the collapsed panel height captured in WhenAwake.
        transform.Find("FilterPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(filterPanelOldSize.x, filterPanelOldSize.y);
        #endregion
        // Moves the three panels back up by the extra list height, mirroring the downward shift in
        // OnMoreToggleClickHandler. If the list grew from 40 to 120, each moves up by 80.
        transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
        transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
        supScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(supScrollView.GetComponent<RectTransform>().anchoredPosition.x, supScrollView.GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
    }

    /// <summary>
    /// 获取类型标签最后一个元素时触发的回调
    /// </summary>
    private void TheLastItemHandler(Vector3 pos, Vector2 size, bool isNewLine)
    {
        // isNewLine reports whether the tags spill past one row. Only then is the "more" toggle
        // needed, and the tag manager button goes after it instead of after the last tag.
        if (isNewLine)
        {
            moreToggle.gameObject.SetActive(true);
            moreToggle.transform.position = pos;
            Vector3 curPos = moreToggle.GetComponent<RectTransform>().anchoredPosition;
            // curPos is the last tag's position in the toggle's anchored space. The toggle sits 10
            // units past the tag's right edge. With curPos.x 300 and tag width 80, it lands at
            // 390.
            moreToggle.GetComponent<RectTransform>().anchoredPosition = new Vector3(curPos.x + size.x + 10, curPos.y, curPos.z);   //更多按钮accoed位置
            RectTransform rectTransform = moreToggle.GetComponent<RectTransform>();
            // The manager button goes 20 units past the last tag plus the toggle's width. With a
            // 60-wide toggle, 300 + 80 + 60 + 20 = 460.
            tagManagerBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(curPos.x + size.x + rectTransform.sizeDelta.x + 20, curPos.y, curPos.z);    //标签管理按钮accoed位置
        }
        else
        {
            moreToggle.gameObject.SetActive(false);
            tagManagerBtn.transform.position = pos;
            Vector3 curPos = tagManagerBtn.GetComponent<RectTransform>().anchoredPosition;
            // With a single row, the manager button sits 10 units past the last tag and the toggle
            // is hidden.
            tagManagerBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(curPos.x + size.x + 10, curPos.y, curPos.z);
        }
    }

    //点击“更多”toggle
    private void OnMoreToggleClickHandler(GameObject obj)
    {
        // Reads isOn after the click has flipped it, so on means expand and off means collapse.
        if (moreToggle.isOn)
        {
            // Flips the arrow 180 degrees to point up and drops the mask so every tag row shows.
            moreToggle.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 180);
            allTagGroupBoxMask.enabled = false;
            // Grows the filter panel by the list's extra height over its wake-time size. A list
            // grown from 40 to 120 adds 80.
            transform.Find("FilterPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(filterPanelOldSize.x, filterPanelOldSize.y + listRectTransform.sizeDelta.y - listOldSize.y);
            // Pushes the grid background, bottom bar and scroll view down by that same amount so
            // they stay below the enlarged panel.
            transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.y - listRectTransform.sizeDelta.y + listOldSize.y);
            transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.y - listRectTransform.sizeDelta.y + listOldSize.y);
            supScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(supScrollView.GetComponent<RectTransform>().anchoredPosition.x, supScrollView.GetComponent<RectTransform>().anchoredPosition.y - listRectTransform.sizeDelta.y + listOldSize.y);
        }
        else
        {
            // Collapsing undoes each expand step: arrow reset, mask back on, panel height
            // restored, and the three panels moved up.
            moreToggle.transform.Find("Background").GetComponent<RectTransform>().eulerAngles = Vector3.zero;
            allTagGroupBoxMask.enabled = true;
            transform.Find("FilterPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(filterPanelOldSize.x, filterPanelOldSize.y);
            transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("ScrollViewBg").GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
            transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.x, transform.Find("BottomBg").GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
            supScrollView.GetComponent<RectTransform>().anchoredPosition = new Vector2(supScrollView.GetComponent<RectTransform>().anchoredPosition.x, supScrollView.GetComponent<RectTransform>().anchoredPosition.y + listRectTransform.sizeDelta.y - listOldSize.y);
        }
    }

    //标签选择窗口关闭
    private void OnTagSelectCloseHandler(GameObject obj)
    {
        tagSelectView.gameObject.SetActive(false);
    }

    //历史标签单击操作
    private void HistoryToggleClickHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        // Clicking a history tag only adds it to the current tag box. Nothing is sent to the
        // server here.
        currentTags.AddItem(dropBoxItemInfo);
    }

    /// <summary>
    /// 当前标签编辑输入完毕回调函数
    /// </summary>
    /// <param name="dropBoxItemInfo"></param>
    private void OnEditEndHandler(DropBoxItemInfo dropBoxItemInfo)
    {
        // The "Notdata" hint is hidden once a tag is entered, since the history list is about to
        // gain an item.
        if (tagSelectView.transform.Find("Notdata").gameObject.activeSelf)
        {
            tagSelectView.transform.Find("Notdata").gameObject.SetActive(false);
        }
        // The tag is created on the server first. Only its reply supplies the id used for the
        // item, the goods' tag list and the history box.
        Singleton<TagManager>.Instance.AddTag(0, dropBoxItemInfo.name, (tagItem) =>
        {
            dropBoxItemInfo.id = tagItem.Id;
            // tagIds is the same list object TagSelectHandler received, so adding here changes the
            // caller's list too.
            tagIds.Add(tagItem.Id);
            historyTags.AddItem(dropBoxItemInfo);
            // Reloads the filter strip so the new tag appears there as well.
            RefreshAllToggle();
        });
    }

    private void UpdateBtnMouseEnterHandler(GameObject obj)
    {
        updateBtn.GetComponent<Image>().color = new Color(1, 1, 1);
    }

    private void UpdateBtnMouseExitHandler(GameObject obj)
    {
        updateBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
    }

    /// <summary>
    /// 更新当前显示的那两行的数据
    /// </summary>
    public void UpdateBtn()
    {
        //从第一个显示的下标起始
        int startIndex = supScrollView.GetCurScrollPerLineIndex() * 4;
        // Four items per row. With the first visible row 11, startIndex is 44 and page is 44 / 24
        // + 1 = 2.
        int page = startIndex / pageSize + 1;
        //从最后一个显示的下标结束
        int endIndex = (supScrollView.GetCurScrollPerLineIndex() + 2) * 4;
        // The last visible index sits two rows further on. Row 11 gives endIndex 52 and endPage 52
        // / 24 + 1 = 3, so the view spans two pages.
        int endPage = endIndex / pageSize + 1;
        APIHelper.DoWaiting();
        // Reloads the page holding the first visible item. Unlike the main search, it passes -1
        // for the range argument.
        APIHelper.GetPersonalAssets(curClassify, page, pageSize, _curKeywrod, curTag, -1, libraryTypeId, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // First key of the reloaded page. Page 2 starts at key 24, and its items overwrite
                // keys 24 to 47 in place.
                int count = (page - 1) * pageSize;
                if (result.Count != 0)
                {
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        Singleton<MyGoodModel>.Instance.GoodsDetailDict[count + i] = result.Items[i];
                    }
                }
                // End of the refreshed key range, extended by one more page when the visible rows
                // cross a page boundary.
                int endEndIndex = count + pageSize;
                if (page != endPage)
                {
                    APIHelper.DoWaiting();
                    // Second request for the next page. Only after it returns does the scroll view
                    // redraw the range (24, 72) in the example.
                    APIHelper.GetPersonalAssets(curClassify, endPage, pageSize, _curKeywrod, curTag, -1, libraryTypeId, (r, s) =>
                    {
                        int endCount = (endPage - 1) * pageSize;
                        for (int i = 0; i < r.Items.Count; i++)
                        {
                            Singleton<MyGoodModel>.Instance.GoodsDetailDict[endCount + i] = r.Items[i];
                        }
                        endEndIndex += pageSize;
                        supScrollView.UpdateCurTwoScrollView(count, endEndIndex);
                    });
                }
                else
                {
                    // Both rows are on one page. From the first row, start 4 and end 12 both fall
                    // on page 1, giving the range (0, 24).
                    supScrollView.UpdateCurTwoScrollView(count, endEndIndex);
                }
            }
        });
    }

    /// <summary>
    /// 向上翻页
    /// </summary>
    void UpPageBtnClick()
    {
        // Scrolls up by 1181 units over one second with DOTween, stopping at the top (y = 0)
        // instead of overshooting.
        if (supScrollView.content.localPosition.y - 1181 < 0)
        {
            supScrollView.content.DOLocalMoveY(0, 1).Play();
        }
        else
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.localPosition.y - 1181, 1).Play();
        }
    }

    /// <summary>
    /// 向下翻页
    /// </summary>
    void DownPageBtnClick()
    {
        // With eight or fewer items there is nothing to scroll down to.
        if (supScrollView.CurCount <= 8)
        {
            return;
        }
        float height = supScrollView.content.parent.GetComponent<RectTransform>().rect.height;
        // The lowest scroll position is content height minus viewport height. With 5000 and 1200
        // the limit is 3800, so from 3000 a step to 4181 is clamped to 3800.
        if (supScrollView.content.localPosition.y + 1181 > supScrollView.content.rect.height - height)
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.rect.height - height, 1).Play();
        }
        else
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.localPosition.y + 1181f, 1).Play();
        }
    }

    /// <summary>
    /// 在页面初始化的时候，再次刷新
    /// </summary>
    void BeginCHnagePage()
    {
        // Loads the page the scroll view asks for and appends it after the items already loaded.
        APIHelper.GetPersonalAssets(curClassify, supScrollView.CurPage, pageSize, _curKeywrod, curTag, -1, libraryTypeId, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // An empty result adds nothing and leaves the scroll view's count and items
                // untouched.
                if (result.Count != 0)
                {
                    //资源总数变量
                    int count = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        // New items continue the position keys. With 24 loaded, the next page
                        // becomes keys 24 to 47, which needs the keys to be 0 to Count-1 with no
                        // gaps.
                        Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(count + i, result.Items[i]);
                    }
                    supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                    supScrollView.AddNewInfo();
                }
            }
        });
    }

    /// <summary>
    /// 根据下标初始化滚动视图里的物体信息
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="tra"></param>
    void FillItemsHandler(int obj, Transform tra)
    {
        // Cells whose index has not been loaded yet are not filled and keep whatever they showed
        // before.
        MyGood myGood = tra.GetComponent<MyGood>();
        if (Singleton<MyGoodModel>.Instance.GoodsDetailDict.ContainsKey(obj))
        {
            // Hands the cell its data and the handlers for delete, edit model, edit tags and edit
            // brand/price, so the cell's buttons route back into this view.
            myGood.FillData(loader, obj, Singleton<MyGoodModel>.Instance.GoodsDetailDict[obj], DeleteHandler, EnterModleEdit, TagSelectHandler, EditBrandAndPriceHandler);
        }
    }

    /// <summary>
    /// 打开包装信息编辑窗口
    /// </summary>
    public void EditBrandAndPriceHandler(GoodDetails goodDetails)
    {
        // Fills the details panel from the clicked cell and remembers that cell for
        // OnConfirmBtnClickHandler.
        goodDetailsView.gameObject.SetActive(true);
        goodDetailsName.text = goodDetails.Name;
        goodDetailsBrand.brandInputField.text = goodDetails.BrandName;
        goodDetailsBrand.brandId = goodDetails.BrandId;
        goodDetailsBrand.brandSortId = goodDetails.BrandSortId;
        goodDetailsBrand.brandSortInputField.text = goodDetails.BrandSortName;
        if (string.IsNullOrEmpty(goodDetails.BrandName))
        {
            // A brand sort can only be edited once a brand is set, so the sort field is locked
            // while the brand name is empty.
            goodDetailsBrand.brandSortInputField.interactable = false;
        }
        else
        {
            goodDetailsBrand.brandSortInputField.interactable = true;
        }

        goodDetailsPrice.text = goodDetails.Price;
        goodDetailsLink.text = goodDetails.Link;
        this.goodDetails = goodDetails;
    }

    private void PriceOnValueChanged(string value)
    {
        // An empty or unparseable entry such as "-" is left as typed and does not change oldPrice.
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        float price;
        if (!float.TryParse(value, out price))
        {
            return;
        }
        // Prices above 100000 are rejected by restoring the last accepted value. With 99999
        // accepted, typing "999990" sets the text back to "99999". That fires this handler again
        // with a valid price.
        if (price > 100000)
        {
            goodDetailsPrice.text = oldPrice.ToString();
            return;
        }
        oldPrice = price;
    }

    /// <summary>
    /// 打开标签编辑窗口
    /// </summary>
    /// <param name="tagIds"></param>
    public void TagSelectHandler(List<int> tagIds)
    {
        // Clears and refills the current tags from the item's ids. Names come from the tag
        // manager's local lookup, with no request.
        currentTags.ClearAll();
        tagSelectView.gameObject.SetActive(true);

        //记录当前的ids
        List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
        // Holds the caller's list itself, not a copy, so OnEditEndHandler's additions go straight
        // into it.
        this.tagIds = tagIds;
        foreach (var tagId in tagIds)
        {
            var dropBoxItem = new DropBoxItemInfo();
            dropBoxItem.id = tagId;
            dropBoxItem.name = Singleton<TagManager>.Instance.LookUpTag(0, tagId);
            items.Add(dropBoxItem);
        }
        currentTags.FillItem(items);

        //刷新标签
        Singleton<TagManager>.Instance.GetTags(0, HistoryTagGetHandler);
    }

    /// <summary>
    /// 获取历史标签回调函数
    /// </summary>
    /// <param name="tagItemList"></param>
    private void HistoryTagGetHandler(List<Lanvafen.MelvoVio.Models.TagItem> tagItemList)
    {
        historyTags.ClearAll();
        List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
        foreach (var tagItem in tagItemList)
        {
            var dropBoxItem = new DropBoxItemInfo();
            dropBoxItem.id = tagItem.Id;
            dropBoxItem.name = tagItem.Name;
            items.Add(dropBoxItem);
        }
        if (items.Count == 0)
        {
            // Only shown here. OnEditEndHandler is what hides it again.
            tagSelectView.transform.Find("Notdata").gameObject.SetActive(true);
        }
        historyTags.FillItem(items);
    }

    /// <summary>
    /// 进入商品编辑界面
    /// </summary>
    /// <param name="styleID"></param>
    public void EnterModleEdit(string styleID, EditType editType = EditType.Edit)
    {
        // Resets the edit model and undo history, then loads the selected asset from
        // AssetEditorHelper into the upload manager before building a scene object for it.
        Singleton<ModelEditModel>.Instance.InitInfo();
        ModelRedoHelper.ClearInfo();
        Singleton<UploadModelManager>.Instance.personalAssetDetail = AssetEditorHelper.AssetDetail;
        PersonalAssetDetail assetDetail = AssetEditorHelper.AssetDetail;
        Singleton<UploadModelManager>.Instance.editStyleId = styleID;
        // Without styles, the asset is marked as not an OBJ model.
        if (AssetEditorHelper.AssetDetail.Styles == null)
        {
            Singleton<UploadModelManager>.Instance.FbxInfo.isObj = false;
        }
        //设置资源分类所对应的第二层（创建界面）
        ThirdLevelDto thirdLevelDto = WebConfigHelper.GetCategoryById(AssetEditorHelper.AssetDetail.Category);
        // An unknown category leaves the upload manager's category fields as they were.
        if (thirdLevelDto != null)
        {
            Singleton<UploadModelManager>.Instance.SecondId = thirdLevelDto.SecondId;
            Singleton<UploadModelManager>.Instance.selectedTx = thirdLevelDto.Seletx;
            Singleton<UploadModelManager>.Instance.mouldType = thirdLevelDto.Layer;
            Singleton<UploadModelManager>.Instance.SetAssistPlaneType(thirdLevelDto.Layer);
        }
        Dictionary<string, Texture2D> tex = new Dictionary<string, Texture2D>();
        Dictionary<string, Texture2D> normalTex = new Dictionary<string, Texture2D>();
        foreach (var item in AssetEditorHelper.TexturesType)
        {
            // Texture type 0 goes to the main texture set and any other type to the normal-map
            // set, keyed by texture name.
            if (item.Value == 0)
            {
                tex.Add(item.Key, AssetEditorHelper.Textures[item.Key]);
            }
            else
            {
                normalTex.Add(item.Key, AssetEditorHelper.Textures[item.Key]);
            }
        }
        // The same style id is stored as both editStyleId and StyleId.
        Singleton<UploadModelManager>.Instance.StyleId = styleID;
        Singleton<UploadModelManager>.Instance.Tex = tex;
        Singleton<UploadModelManager>.Instance.norTex = normalTex;
        GameObject model = null;
        if (AssetEditorHelper.MainAsset != null)
        {
            Singleton<UploadModelManager>.Instance.renderType = RenderType.Model;
            // A real model asset is cloned and its materials set up. The clone is then scanned for
            // textures.
            model = GameObject.Instantiate(AssetEditorHelper.MainAsset);
            Singleton<UploadModelManager>.Instance.InstantiateMat(model);
            model.transform.localScale = Vector3.one;
            ModelEditHelper.GetTextureByMaterial(model);
        }
        else
        {
            Singleton<UploadModelManager>.Instance.renderType = RenderType.Map;
            // Without a model, the asset is shown as a map on the GoodsFloor prefab, raised 0.2
            // units.
            model = GameObject.Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
            var material = model.GetComponent<MeshRenderer>().material;
            material.name = "New Material";
            model.transform.position = new Vector3(0, 0.2f, 0);
            model.transform.localScale = new Vector3(1, 1, 1);
            if (AssetEditorHelper.StyleConfigs.Count == 0)
            {
                // With no style configs, each texture is written to _MainTex in turn, so the last
                // one enumerated ends up shown.
                foreach (var texture in AssetEditorHelper.Textures.Values)
                {
                    material.SetTexture("_MainTex", texture);
                }
            }
        }
        foreach (var key in AssetEditorHelper.Textures.Keys)
        {
            // Textures are renamed to their dictionary keys, so they can be matched by name later.
            AssetEditorHelper.Textures[key].name = key;
        }

        //renderType==0时获取所有材质
        List<MeshRenderer> meshRenderers = new List<MeshRenderer>(model.transform.GetComponentsInChildren<MeshRenderer>());
        foreach (var meshRenderer in meshRenderers)
        {
            foreach (var sharedMaterial in meshRenderer.sharedMaterials)
            {
                if (sharedMaterial)
                {
                    // Materials are stored by name, and the first material found under a name
                    // wins, so several renderers sharing a name add one entry.
                    if (!Singleton<ModelEditModel>.Instance.materialList.ContainsKey(sharedMaterial.name))
                    {
                        Singleton<ModelEditModel>.Instance.materialList.Add(sharedMaterial.name, sharedMaterial);
                    }
                }
            }
        }
        // Skinned meshes are scanned the same way so that animated parts' materials are included.
        List<SkinnedMeshRenderer> skinnedMeshRenderers = new List<SkinnedMeshRenderer>(model.transform.GetComponentsInChildren<SkinnedMeshRenderer>());
        foreach (var meshRenderer in skinnedMeshRenderers)
        {
            foreach (var sharedMaterial in meshRenderer.sharedMaterials)
            {
                if (sharedMaterial)
                {
                    if (!Singleton<ModelEditModel>.Instance.materialList.ContainsKey(sharedMaterial.name))
                    {
                        Singleton<ModelEditModel>.Instance.materialList.Add(sharedMaterial.name, sharedMaterial);
                    }
                }
            }
        }

        // Hands the model to the editor setup, which also switches screens.
        GoToEditModelView(model);

    }

    /// <summary>
    /// 删除响应事件
    /// </summary>
    void DeleteHandler(int index)
    {
        //更新末尾商品
        int i = index;
        // Page of the deleted item. Index 30 with 24 per page is page 2.
        int page = i / pageSize + 1;
        Dictionary<int, PersonalAsset> newDict = new Dictionary<int, PersonalAsset>();
        foreach (var key in Singleton<MyGoodModel>.Instance.GoodsDetailDict)
        {
            // Keeps only keys before the deleted item's page. For page 2, keys 0 to 23 stay and
            // the rest are dropped for reloading.
            if (key.Key < (page - 1) * pageSize)
            {
                newDict.Add(key.Key, key.Value);
            }
        }
        Singleton<MyGoodModel>.Instance.GoodsDetailDict = newDict;
        // The scroll view restarts paging at that page with a count of just the kept items.
        supScrollView.CurPage = page;
        supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
        APIHelper.GetPersonalAssets(curClassify, supScrollView.CurPage, pageSize, _curKeywrod, curTag, -1, libraryTypeId, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (result.Count != 0)
                {
                    //资源总数变量
                    int count = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                    for (int j = 0; j < result.Items.Count; j++)
                    {
                        // The reloaded page is appended from the kept count. In the example, keys
                        // 24 onward are refilled from page 2.
                        Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(count + j, result.Items[j]);
                    }
                    supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                    // Advances past the reloaded page so the next BeginCHnagePage fetches the page
                    // after it.
                    supScrollView.CurPage++;
                }
                // Removes the cell even when the page came back empty, passing the new total.
                supScrollView.DelItem(i, result.Count);
            }
        });
        Debug.Log("删除的key为：" + index);
    }

    /// <summary>
    /// 监听关闭按钮(暂停下载操作)
    /// </summary>
    /// <param name="obj"></param>
    void CloseBtnClick(GameObject obj)
    {
        // Stops a coroutine started on this behaviour under that string name.
        StopCoroutine("LoadMoede");
    }

    /// <summary>
    /// 搜索框鼠标进入
    /// </summary>
    /// <param name="obj"></param>
    private void SearchInputMouseEnterHandler(GameObject obj)
    {
        searchInput.GetComponent<Image>().color = new Color(1, 1, 1);
    }

    /// <summary>
    /// 搜索框鼠标退出
    /// </summary>
    /// <param name="obj"></param>
    private void SearchInputMouseExitHandler(GameObject obj)
    {
        searchInput.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
    }

    /// <summary>
    /// 通过搜索框进行模型检索
    /// </summary>
    /// <param name="go"></param>
    private void OnSearchGoodsBtnClick(GameObject go = null)
    {
        // Skips the request when the text matches the last search. Typing a term, searching, then
        // searching again sends one request.
        if (lastSearchKeyWords == searchInput.text)
        {
            return;
        }
        // A text search clears classify and tag filters, keeps the range and restarts from the
        // grid's first load.
        curClassify = -1;
        curTag = -1;
        lastSearchKeyWords = searchInput.text;
        _curKeywrod = searchInput.text;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// 点击新增资源按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnAddGoodBtnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.UploadResourceView);
    }

    /// <summary>
    /// Toggles a dropdown. Clicking the open one closes it and restores the closed look (blue-grey
    /// text, down arrow, black frame). Clicking another closes the previous one first.
    /// </summary>
    private void SwitchOptionList(GameObject btn, GameObject dropdown)
    {
        Text btnText = btn.transform.Find("Text").GetComponent<Text>();
        if (curShowingDropdown == dropdown)
        {
            btnText.color = new Color(0.686f, 0.804f, 0.914f, 1);
            btn.transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;
            btn.GetComponent<Image>().sprite = blackImage.sprite;
            curShowingDropdown.SetActive(false);
            curShowingDropdown = null;
        }
        else
        {
            if (curShowingDropdown != null)
            {
                curShowingDropdown.SetActive(false);
                // The previous dropdown's button is found through dicDropdown, because only the
                // newly clicked button is passed in.
                dicDropdown[curShowingDropdown].transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;
                dicDropdown[curShowingDropdown].GetComponent<Image>().sprite = blackImage.sprite;
                dicDropdown[curShowingDropdown].transform.Find("Text").GetComponent<Text>().color = new Color(0.686f, 0.804f, 0.914f, 1);
            }
            curShowingDropdown = dropdown;
            curShowingDropdown.SetActive(true);
            // The open look is black text, an up arrow and a white frame.
            btnText.color = new Color(0f, 0f, 0f, 1f);
            btn.transform.Find("Image").GetComponent<Image>().sprite = upArrowImage.sprite;
            btn.GetComponent<Image>().sprite = whiteImage.sprite;
        }
    }

    //转向编辑模型界面
    void GoToEditModelView(GameObject model)
    {
        //模型替换
        Singleton<UploadModelManager>.Instance.model = model;
        // The model is centred at the origin before the mesh merge and centring steps run.
        Singleton<UploadModelManager>.Instance.model.transform.position = Vector3.zero;
        Singleton<UploadModelManager>.Instance.MergeMeshRender();
        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(model);
        Singleton<UploadModelManager>.Instance.ShowMergeMeshRenderObj(false);
        Singleton<UploadModelManager>.Instance.RegulateCenter(model);
        Singleton<UploadModelManager>.Instance.ClearChildCollider(model);
        MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
        // A directional light is added under the editor's environment object, after
        // EnterModelEditorView.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Moddle Display/Directional Light"), MaterialControl.Environment.transform);
        model.AddComponent<ModelController>();
        // 1 opens the editor in its normal mode. It is changed to 2 for the cases below.
        int editModelViewType = 1;
        Singleton<UploadModelManager>.Instance.DataConversion();
        if (Singleton<UploadModelManager>.Instance.materialDto != null)
        {
            foreach (var styleInfo in Singleton<UploadModelManager>.Instance.materialDto.Styles)
            {
                // Each style is stored as JSON under its key, the starting state used by the undo
                // helper.
                string styleInfoJson = LitJson.JsonMapper.ToJson(styleInfo.Value);
                ModelRedoHelper.styleInfoDict.Add(styleInfo.Key, styleInfoJson);
            }
        }
        Singleton<ModelEditModel>.Instance.GetSaveTextureList();
        ModelRedoHelper.SetStartConfigInfo(AssetEditorHelper.StyleConfigs);

        //处理非模型初始化，编辑界面显示与否问题
        //假如是制作好的材质球
        if (AssetEditorHelper.StyleConfigs.Count == 0)
        {
            // An asset with no style configs is treated as a finished material ball and opens in
            // mode 2.
            editModelViewType = 2;
        }
        else
        {
            // Uses the config of the detail's first style. This lookup expects Styles to have an
            // entry with a config.
            string sv = (AssetEditorHelper.StyleConfigs[Singleton<UploadModelManager>.Instance.personalAssetDetail.Styles[0].Id] as StyleConfig).Version;
            float version = HousePlanHelper.ShortVersion(sv);
            // Configs older than version 3 on a non-model (map) asset open in mode 2, the locked
            // display.
            if (version < 3 && Singleton<UploadModelManager>.Instance.renderType != RenderType.Model)
            {
                editModelViewType = 2;      //此种情况为不可编辑状态 显示带有编辑样式的编辑界面
            }
        }
        // The editor opens before this view hides itself, both through the UI manager and by
        // deactivating the object.
        Singleton<UIManager>.Instance.ShowUI(UIType.ModelEditView, null, editModelViewType);
        Singleton<UIManager>.Instance.HideUI(UIType.MyGoodView);
        gameObject.SetActive(false);
    }

}
