/*
 * Drives the material library panel, which lists hard-decoration assets, soft-decoration assets,
 * the user's favorites, or whole design plans, depending on the argument given to PassValue.
 * SetView wires every button, toggle, search box and scroll view callback. After that, the public,
 * private and favorites toggles, the left category column and its hover flyout all write filters
 * into the shared MaterialLibraryModel singleton and then call one of the reload methods. Those
 * reloads fetch page 1 and rebuild the model's index-keyed item dictionary, from which the scroll
 * views' fill callbacks draw rows. Later pages are appended at the dictionary's next index as the
 * list scrolls. The fields isCollect, isPrivate and win record the current mode and decide which
 * fetch and which scroll view each handler uses.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MaterialLibraryController : UIController
{
    /// <summary>
    /// Label colour for an unselected library toggle (public, private or favorites); selectColor is
    /// used for the selected one.
    /// </summary>
    private Color normalColor = new Color(0.6f, 0.6f, 0.6f);
    private Color selectColor = new Color(1, 1, 1);

    private bool isCollect;//是否进入收藏
    private bool isPrivate;//是否进入私有库
    /// <summary>
    /// PassValue sets this to 0 for both "hard" and "soft" and to 1 for "plan". The code here only
    /// tests whether it is 0, to pick the asset or plan scroll view for paging and the sprite rule
    /// in CreaeteOneItem.
    /// </summary>
    private int win = 0;//0是硬装 1方案窗口 2软装
    /// <summary>
    /// Assigned in SetView by casting View. Every other method dereferences it, so they all depend
    /// on SetView having run.
    /// </summary>
    private MaterialLibraryView materialLibraryView;

    /// <summary>
    /// Registers the panel type, back layer and forward depth with the UIController base.
    /// </summary>
    public MaterialLibraryController()
        : base(UIType.MaterialLibraryView, UILayer.Back, UIDepth.Forward)
    {
    }

    /// <summary>
    /// Switches the panel between its modes. Each case clears the old left column first, so entries
    /// from the previous mode do not remain. It then builds the new column and shows either the
    /// asset scroll view (with the library toggles on the top panel) or the plan scroll view. An
    /// empty argument list, or an argument other than "hard", "plan" or "soft", leaves the panel
    /// unchanged.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            switch (args[0].ToString())
            {
                case "hard"://硬装
                    win = 0;
                    ClearOneItem();
                    GetMajorCategorys(WebConfigHelper.HardCategorys);
                    materialLibraryView.supScrollView.gameObject.SetActive(true);
                    materialLibraryView.suitSupScrollView.gameObject.SetActive(false);
                    materialLibraryView.brandView.gameObject.SetActive(false);
                    materialLibraryView.topPanel.gameObject.SetActive(true);
                    materialLibraryView.searchInfoBox.searchTypeName = "素材";

                    // A Unity Toggle raises onValueChanged only when its value actually changes.
                    // If public is already on, the handler is called directly; otherwise setting
                    // isOn raises it through the listener added in SetView.
                    if (materialLibraryView.publicTg.isOn)
                    {
                        PublicTgChanged(true);
                    }
                    else
                    {
                        materialLibraryView.publicTg.isOn = true;
                    }
                    break;
                case "plan"://方案
                    win = 1;
                    isCollect = false;
                    ClearOneItem();
                    GetSuitMajorCategorys();
                    materialLibraryView.supScrollView.gameObject.SetActive(false);
                    materialLibraryView.suitSupScrollView.gameObject.SetActive(true);
                    materialLibraryView.brandView.gameObject.SetActive(false);
                    materialLibraryView.topPanel.gameObject.SetActive(false);
                    materialLibraryView.searchInfoBox.searchTypeName = "方案";
                    // By this point supScrollView is inactive and isCollect is false, so
                    // SureBtnClick takes the plan branch and loads page 1 of design works through
                    // GetSuitPlanInfo.
                    SureBtnClick();
                    break;
                case "soft"://软装
                    win = 0;
                    ClearOneItem();
                    GetMajorCategorys(WebConfigHelper.SoftCategorys);
                    materialLibraryView.supScrollView.gameObject.SetActive(true);
                    materialLibraryView.suitSupScrollView.gameObject.SetActive(false);
                    materialLibraryView.brandView.gameObject.SetActive(false);
                    materialLibraryView.topPanel.gameObject.SetActive(true);
                    materialLibraryView.searchInfoBox.searchTypeName = "素材";
                    if (materialLibraryView.publicTg.isOn)
                    {
                        PublicTgChanged(true);
                    }
                    else
                    {
                        materialLibraryView.publicTg.isOn = true;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Caches the view and registers every UI callback; PassValue and all handlers rely on it
    /// having run first.
    /// </summary>
    protected override void SetView()
    {
        materialLibraryView = View as MaterialLibraryView;
        //开关改变按钮点击
        materialLibraryView.publicTg.onValueChanged.AddListener(PublicTgChanged);
        materialLibraryView.privateTg.onValueChanged.AddListener(PrivateTgChanged);

        // The supply toggle only gets a hover tip here; no value-change handler is attached to it.
        UITipListener.Get(materialLibraryView.supplyTg.gameObject).SetTextInfo("升级中",1);

        materialLibraryView.collectionTg.onValueChanged.AddListener(CollectTgChanged);
        //清空按钮点击
        materialLibraryView.clearBtn.onClick.AddListener(ClearBtnClick);
        //确认按钮点击
        materialLibraryView.sureBtn.onClick.AddListener(CloseViewHandler);

        //下一页
        materialLibraryView.downPageBtn.onClick.AddListener(DownPageBtnClick);
        //上一页
        materialLibraryView.upPageBtn.onClick.AddListener(UpPageBtnBtnClick);

        //创建一个素材滚动视图的方法
        materialLibraryView.supScrollView.FillItem = FillItemHandler;
        // BeginChangePage is the scroll view's request for its next page. The two views get
        // separate fill and paging callbacks because they hold different item types in different
        // model dictionaries.
        materialLibraryView.supScrollView.BeginChangePage = SupScrollBeginChangePage;

        materialLibraryView.suitSupScrollView.FillItem = SuitFillItemHandler;
        materialLibraryView.suitSupScrollView.BeginChangePage = SuitSupScrollBeginChangePage;

        // The three callbacks receive, in order, a typed keyword, a chosen type id and a chosen
        // brand id.
        materialLibraryView.searchInfoBox.FillInfo(KeywordHandler, TypeHandler, BrandHandler, "素材");

        materialLibraryView.closeBtn.button.onClick.AddListener(CloseBtnClick);
        // Entering vainPanel does nothing, and leaving it closes it (see VainPanelMouseExit). The
        // panel starts hidden and is opened by the left-column hover handlers.
        UIClickListener.Get(materialLibraryView.vainPanel.gameObject).MouseEnterHandler = VainPanelMouseEnter;

        UIClickListener.Get(materialLibraryView.vainPanel.gameObject).MouseExitHandler = VainPanelMouseExit;

        materialLibraryView.vainPanel.gameObject.SetActive(false);

        materialLibraryView.ouGongGuoJiBtn.onClick.AddListener(OuGongGuoJiBtnClick);
        materialLibraryView.quanWuYouPinBtn.onClick.AddListener(QuanWuYouPinBtnClick);
        materialLibraryView.zhuangSuPeiBtn.onClick.AddListener(ZhuangSuPeiBtnClick);

    }

    /// <summary>
    /// The three brand buttons behave alike: each hides the brand view and shows the empty-result
    /// text, and none of them fetches data.
    /// </summary>
    private void OuGongGuoJiBtnClick()
    {
        materialLibraryView.brandView.SetActive(false);
        materialLibraryView.noText.gameObject.SetActive(true);
    }
    private void QuanWuYouPinBtnClick()
    {
        materialLibraryView.brandView.SetActive(false);
        materialLibraryView.noText.gameObject.SetActive(true);
    }
    private void ZhuangSuPeiBtnClick()
    {
        materialLibraryView.brandView.SetActive(false);
        materialLibraryView.noText.gameObject.SetActive(true);
    }
    private void KeywordHandler(string keyword)
    {
        // Handles a typed keyword, and a keyword search replaces the other filters. Type id and
        // brand id are set to -1 and the selected second-level item is dropped. In favorites mode
        // the same fields are set and favorites are reloaded. In plan mode (asset scroll view
        // hidden), only suitKeyword is set and plans are reloaded.
        if (!isCollect)
        {
            if (materialLibraryView.supScrollView.gameObject.activeSelf)
            {
                Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = keyword;
                Singleton<MaterialLibraryModel>.Instance.curInfo.id = -1;
                Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = -1;
                Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
                GetAssetItem();
            }
            else
            {
                Singleton<MaterialLibraryModel>.Instance.suitKeyword = keyword;
                GetSuitPlanInfo();
            }
        }
        else
        {
            Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = keyword;
            Singleton<MaterialLibraryModel>.Instance.curInfo.id = -1;
            Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = -1;
            Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
            CollectItem();
        }
    }

    private void TypeHandler(int id)
    {
        // Same routing as KeywordHandler, except that the type id is kept and the keyword is
        // cleared. In plan mode the id is not stored; plans are reloaded with the current suit
        // settings.
        if (!isCollect)
        {
            if (materialLibraryView.supScrollView.gameObject.activeSelf)
            {
                Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
                Singleton<MaterialLibraryModel>.Instance.curInfo.id = id;
                Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = -1;
                Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
                GetAssetItem();
            }
            else
            {
                GetSuitPlanInfo();
            }
        }
        else
        {
            Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
            Singleton<MaterialLibraryModel>.Instance.curInfo.id = id;
            Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = -1;
            Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
            CollectItem();
        }
    }

    private void BrandHandler(int id)
    {
        // Same routing again, keeping only the brand id. In plan mode the brand id is not stored.
        if (!isCollect)
        {
            if (materialLibraryView.supScrollView.gameObject.activeSelf)
            {
                Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
                Singleton<MaterialLibraryModel>.Instance.curInfo.id = -1;
                Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = id;
                Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
                GetAssetItem();
            }
            else
            {
                GetSuitPlanInfo();
            }
        }
        else
        {
            Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
            Singleton<MaterialLibraryModel>.Instance.curInfo.id = -1;
            Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = id;
            Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem = null;
            CollectItem();
        }
    }

    /// <summary>
    /// 下一页
    /// </summary>
    public void DownPageBtnClick()
    {
        // Tweens the list down by one viewport height over one second, clamped at content height
        // minus viewport height. Example: with viewport 400, content 1000 and y 300, the sum
        // 300+400 = 700 exceeds 1000-400 = 600, so it moves to 600. From y 100 it moves to 500.
        // Lists of at most 6 assets or 3 plans are not moved at all.
        Debug.Log("下一页按钮点击");
        if (win == 0)
        {
            if (materialLibraryView.supScrollView.CurCount <= 6)
            {
                return;
            }
            // The viewport is taken to be the content's parent RectTransform, and its height is
            // one page step.
            var moveDown =materialLibraryView.supScrollView.content.parent.
                GetComponent<RectTransform>().rect.height;
            if (materialLibraryView.supScrollView.content.localPosition.y+moveDown>
          materialLibraryView.supScrollView.content.rect.height- moveDown)
            {
                       materialLibraryView.supScrollView.content.DOLocalMoveY(materialLibraryView.supScrollView.content.rect.height - moveDown ,1).Play(); 
            }
            else
            {
                        materialLibraryView.supScrollView.content.DOLocalMoveY(materialLibraryView.supScrollView.content.localPosition.y+moveDown ,1).Play(); 
            }
        }
        else
        {
            if (materialLibraryView.suitSupScrollView.CurCount <= 3)
            {
                return;
            }
            var moveDown =materialLibraryView.suitSupScrollView.content.parent.
                GetComponent<RectTransform>().rect.height;
            if (materialLibraryView.suitSupScrollView.content.localPosition.y+moveDown>
                materialLibraryView.suitSupScrollView.content.rect.height- moveDown)
            {
                materialLibraryView.suitSupScrollView.content.DOLocalMoveY(
                materialLibraryView.suitSupScrollView.content.rect.height - moveDown, 1).Play();
            }
            else
            {
                materialLibraryView.suitSupScrollView.content.DOLocalMoveY(materialLibraryView.suitSupScrollView.content.
                                                                                 localPosition.y + moveDown, 1).Play();
            }
        }
    }

    /// <summary>
    /// 上一页
    /// </summary>
    public void UpPageBtnBtnClick()
    {
        // Tweens the list back up by one viewport height over one second, clamped at 0. Example:
        // with viewport 400 and y 300, the value 300-400 is below 0, so it moves to 0; from y 900
        // it moves to 500. Unlike the down button, this has no item-count check.
        Debug.Log("上一页按钮点击");
        if (win == 0)
        {
            var moveDown = materialLibraryView.supScrollView.content.parent.
                GetComponent<RectTransform>().rect.height;
            if (materialLibraryView.supScrollView.content.localPosition.y-moveDown <0)
            {
                 materialLibraryView.supScrollView.content.DOLocalMoveY(0 ,1).Play();
            }
            else
            {
                materialLibraryView.supScrollView.content.DOLocalMoveY(materialLibraryView.supScrollView.content.localPosition.y- moveDown,1).Play();
            }
        }
        else
        {
            var moveDown =materialLibraryView.suitSupScrollView.content.parent.
                GetComponent<RectTransform>().rect.height;
            if (materialLibraryView.suitSupScrollView.content.localPosition.y-moveDown <0)
            {
                materialLibraryView.suitSupScrollView.content.DOLocalMoveY(0 ,1).Play();
            }
            else
            {
                materialLibraryView.suitSupScrollView.content.DOLocalMoveY(
                    materialLibraryView.suitSupScrollView.content.localPosition.y - moveDown, 1).Play();
            }
        }
    }


    /// <summary>
    /// 关闭当前界面按钮点击
    /// </summary>
    public void CloseBtnClick()
    {
        // When this panel is loaded, the decorate controller is told GetClick(false) before the
        // panel hides. The cast expects the DecorateView controller to be a DecorateController.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MaterialLibraryView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).GetClick(false);
        }
        HideView();
        Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        // In VR view the decorate panel is hidden along with this one.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
        }
    }

    /// <summary>
    /// 收藏Toggle的选中状态发生改变时
    /// </summary>
    /// <param name="isTrue"></param>
    private void CollectTgChanged(bool isTrue)
    {
        // Favorites mode shows the asset scroll view, sets isCollect and clears isPrivate. It
        // gives the model a fresh collectInfo and passes 3 to SelectPubOrPri (public passes 0 and
        // private 1). It then loads the first favorites page.
        if (isTrue)
        {
            materialLibraryView.brandView.gameObject.SetActive(false);
            materialLibraryView.supScrollView.gameObject.SetActive(true);
            isCollect = true;
            isPrivate = false;
            Debug.Log("收藏");
            Singleton<MaterialLibraryModel>.Instance.collectInfo = new AssetInfo();
            Singleton<MaterialLibraryModel>.Instance.SelectPubOrPri(3);
            CollectItem();
            materialLibraryView.collectionTg.GetComponentInChildren<Text>().color = selectColor;
        }
        else
        {
            materialLibraryView.collectionTg.GetComponentInChildren<Text>().color = normalColor;
        }
    }
    /// <summary>
    /// 收藏UI中的ITEM
    /// </summary>
    private void CollectItem()
    {
        // Loads page 1 of favorites. The callback releases textures held for the previous rows,
        // then replaces AssetItemDict with keys 0 to n-1 in response order; those keys are the row
        // indices used by FillItemHandler and DeleteHandler. The scroll view gets the total count
        // and the number of rows loaded so far. The empty text shows only when the total is 0.
        Singleton<MaterialLibraryModel>.Instance.GetFavoriteAssets(1, (assetItems) =>
        {
            Singleton<MaterialLibraryModel>.Instance.ReleaseTexture();
            Singleton<MaterialLibraryModel>.Instance.AssetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Add(i, assetItems.Items[i]);
            }
            materialLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);
            if (assetItems.Count == 0)
            {
                materialLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                materialLibraryView.noText.gameObject.SetActive(false);
            }
        });
        // Runs after the request is issued, outside the callback, so it reads the model state as
        // it stands when the request is made.
        IsShowTag();
    }

    /// <summary>
    /// 供应商Toggle的选中状态发生改变时
    /// </summary>
    /// <param name="isTrue"></param>
    private void SupplyTgChanged(bool isTrue)
    {
    }

    /// <summary>
    /// 私有库的开关状态改变时
    /// </summary>
    /// <param name="isTrue"></param>
    private void PrivateTgChanged(bool isTrue)
    {
        // Private mode works like PublicTgChanged, with three differences: the model gets a fresh
        // privateInfo, SelectPubOrPri receives 1, and spaceID is set to the user's workspace id.
        // It also loads the asset list directly rather than through the left column.
        if (isTrue)
        {
            materialLibraryView.brandView.gameObject.SetActive(false);
            materialLibraryView.supScrollView.gameObject.SetActive(true);
            isPrivate = true;
            isCollect = false;
            Debug.Log("私有库");
            Singleton<MaterialLibraryModel>.Instance.privateInfo = new AssetInfo();
            Singleton<MaterialLibraryModel>.Instance.SelectPubOrPri(1);
            Singleton<MaterialLibraryModel>.Instance.curInfo.spaceID = UserHelper.User.WorkspaceId;
            GetAssetItem();
            materialLibraryView.privateTg.GetComponentInChildren<Text>().color = selectColor;
        }
        else
        {
            materialLibraryView.privateTg.GetComponentInChildren<Text>().color = normalColor;
        }
        // Runs whether the toggle turned on or off.
        IsShowTag();
    }

    private void IsShowTag()
    {
        // Shows the tag entry in the left column only while the model's curInfo equals privateInfo
        // under ==; otherwise the entry is hidden.
        if (Singleton<MaterialLibraryModel>.Instance.curInfo == Singleton<MaterialLibraryModel>.Instance.privateInfo)
        {
            Singleton<MaterialLibraryModel>.Instance.tagItem.gameObject.SetActive(true);
        }
        else
        {
            Singleton<MaterialLibraryModel>.Instance.tagItem.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 公共库开关状态改变时
    /// </summary>
    /// <param name="isTrue"></param>
    private void PublicTgChanged(bool isTrue)
    {
        // Public mode resets the mode flags, gives the model a fresh publicInfo, passes 0 to
        // SelectPubOrPri, and clears spaceID and keyword. No fetch is made here directly. Instead,
        // the first left-column entry's click listener is fired; for entries built by
        // GetMajorCategorys that listener is OneItemClick, which selects that major's first
        // category and loads assets.
        if (isTrue)
        {
            materialLibraryView.brandView.gameObject.SetActive(false);
            materialLibraryView.supScrollView.gameObject.SetActive(true);
            isPrivate = false;
            isCollect = false;
            Singleton<MaterialLibraryModel>.Instance.publicInfo = new AssetInfo();
            Singleton<MaterialLibraryModel>.Instance.SelectPubOrPri(0);
            Singleton<MaterialLibraryModel>.Instance.curInfo.spaceID = string.Empty;
            Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
            UIClickListener.Get(materialLibraryView.leftPanel.GetChild(0).gameObject).OnClick();
            // GetComponentInChildren(true) also finds the label on an inactive child, unlike the
            // calls in the other toggle handlers.
            materialLibraryView.publicTg.GetComponentInChildren<Text>(true).color = selectColor;
        }
        else
        {
            materialLibraryView.publicTg.GetComponentInChildren<Text>(true).color = normalColor;
        }
        IsShowTag();
    }

    /// <summary>
    /// 生成大类列表
    /// </summary>
    /// <param name="list"></param>
    private void GetMajorCategorys(List<AttributeOption> list)
    {
        // Builds one left-column entry per major category. Hovering an entry opens its
        // second-level flyout, and clicking it loads its first category.
        List<AttributeOption> mcList = list;
        foreach (var item in mcList)
        {
            var tempObj = CreaeteOneItem(item);
            UIClickListener.Get(tempObj).MouseEnterHandler = OneItemMouseEnter;
            UIClickListener.Get(tempObj).ClickHandler = OneItemClick;
        }

        // The extra tag entry exists only in asset mode (win 0). It is stored in the model as
        // tagItem so that ClearOneItem and IsShowTag can reach it. It ends hidden here, and
        // IsShowTag sets its visibility later.
        if (win == 0)
        {
            //标签
            var item = materialLibraryView.oneItem;
            var tempOne = Object.Instantiate(item, materialLibraryView.leftPanel);
            Singleton<MaterialLibraryModel>.Instance.tagItem = tempOne.gameObject;
            tempOne.transform.Find("Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("Textures/NewDecorateSort/BQ");
            tempOne.transform.Find("Text").GetComponent<Text>().text = "标签";
            // Hovering the tag entry opens the flyout the same way a category entry does, but
            // fills it with tags instead of subcategories.
            UIClickListener.Get(tempOne.gameObject).MouseEnterHandler = ((GameObject ob)=> {
                materialLibraryView.SetOneItemClose();
                ClearTwoItem();
                materialLibraryView.screenPanel.gameObject.SetActive(false);
                materialLibraryView.vainPanel.gameObject.SetActive(true);
                ob.GetComponent<Image>().enabled = true;
                GetTwoTagItem();
            });
            UIClickListener.Get(item.gameObject).ClickHandler = OneItemClick;
            if (Singleton<MaterialLibraryModel>.Instance.curInfo == Singleton<MaterialLibraryModel>.Instance.privateInfo)
            {
                Singleton<MaterialLibraryModel>.Instance.tagItem.gameObject.SetActive(true);
            }

            Singleton<MaterialLibraryModel>.Instance.tagItem.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 二级标签列表
    /// </summary>
    private void GetTwoTagItem()
    {
        // Fetches tags through TagManager with argument 0 and, in the callback, stacks one
        // suitItem clone per tag in the flyout. Each clone is named with its tag id so
        // TagTwoItemClick can parse it back. Layout starts at y -100 and moves down by each item's
        // height, and the content is then sized to the used height. Example: three 50-high tags
        // sit at -100, -150 and -200, and the content height becomes 250.
        Singleton<TagManager>.Instance.GetTags(0, (taglist) =>
        {
            var item = materialLibraryView.suitItem;
            float curTwoItemPos_y = -100f;
            foreach (var tag in taglist)
            {
                var tempObj = GameObject.Instantiate(item.gameObject, materialLibraryView.content);
                tempObj.name = tag.Id.ToString();
                tempObj.transform.Find("Text").GetComponent<Text>().text = tag.Name;
                tempObj.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
                UIClickListener.Get(tempObj).ClickHandler = TagTwoItemClick;
                RectTransform rect = tempObj.transform as RectTransform;
                rect.anchoredPosition = new Vector2(0, curTwoItemPos_y);
                curTwoItemPos_y -= rect.sizeDelta.y;
            }
            materialLibraryView.content.sizeDelta = new Vector2(materialLibraryView.content.sizeDelta.x, -curTwoItemPos_y);
        });
    }
    private void TagTwoItemClick(GameObject obj)
    {
        // Selecting a tag filters by tag alone. Category id, keyword and brand are cleared and the
        // search box is emptied before the flyout closes and assets reload.
        Singleton<MaterialLibraryModel>.Instance.curTwoItem = null;
        Singleton<MaterialLibraryModel>.Instance.curInfo.id = -1;
        Singleton<MaterialLibraryModel>.Instance.curInfo.tag = int.Parse(obj.name);
        Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
        Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = -1;
        materialLibraryView.searchInfoBox.searchInput.text = string.Empty;
        materialLibraryView.SetOneItemClose();
        materialLibraryView.vainPanel.gameObject.SetActive(false);
        materialLibraryView.screenPanel.gameObject.SetActive(false);
        GetAssetItem();
    }

    private void OneItemClick(GameObject obj)
    {
        // The entry's name holds the major category id set in CreaeteOneItem. The first
        // subcategory becomes both the query id and the model's category. An empty subcategory
        // list makes the [0] index throw.
        int id = int.Parse(obj.name);
        var categorys = WebConfigHelper.GetCategorysByMajorId(id);
        Singleton<MaterialLibraryModel>.Instance.curInfo.id = categorys[0].Id;
        Singleton<MaterialLibraryModel>.Instance.category = categorys[0];
        GetAssetItem();
    }

    private void SureClickHandler(int brandId, int brandsortid, int tagId, Dictionary<int, string> dict, Dictionary<int, string> styleDict)
    {
        // Receives the filter panel's choices (brand, brand sort, tag and two attribute
        // dictionaries), stores them all on curInfo and reloads assets. GetAssetItem hands this
        // method to styleFilterBox as its confirm callback.
        Singleton<MaterialLibraryModel>.Instance.curInfo.brandId = brandId;
        Singleton<MaterialLibraryModel>.Instance.curInfo.brandsortid = brandsortid;
        Singleton<MaterialLibraryModel>.Instance.curInfo.tag = tagId;
        Singleton<MaterialLibraryModel>.Instance.curInfo.filterDict = dict;
        Singleton<MaterialLibraryModel>.Instance.curInfo.stylefilterDict = styleDict;
        GetAssetItem();
    }

    private GameObject CreaeteOneItem(AttributeOption attriButeItem)
    {
        // Clones the left-column template under leftPanel and names the clone with the option id,
        // which the click and hover handlers parse back with int.Parse.
        var item = materialLibraryView.oneItem;
        var temp = Object.Instantiate(item, materialLibraryView.leftPanel);
        temp.name = attriButeItem.Id.ToString();

        Sprite sprite;

        if (win==0)
        {
            // The sprite name is the part of Alias after its first underscore: "A_B" loads "B".
            // With no underscore, IndexOf returns -1 and the whole alias is used. A missing sprite
            // falls back to "Other".
            sprite = Resources.Load<Sprite>("Textures/NewDecorateSort/" + attriButeItem.Alias.Substring(attriButeItem.Alias.IndexOf('_')+1));
        
            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>("Textures/NewDecorateSort/Other");
            }
        }
        else
        {
             // Outside asset mode every entry uses the same sprite, and Alias is not read.
             sprite = Resources.Load<Sprite>("Textures/NewDecorateSort/QW");
            
        }

        temp.transform.Find("Image").GetComponent<Image>().sprite = sprite;
        temp.transform.Find("Text").GetComponent<Text>().text = attriButeItem.Name;
        temp.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
        return temp.gameObject;
    }

    private void OneItemMouseEnter(GameObject obj)
    {
        // On hover over a category entry, this closes the other entries, destroys the previous
        // flyout rows and hides the filter panel. It then opens the flyout, highlights this
        // entry's Image and builds the entry's subcategory rows.
        materialLibraryView.SetOneItemClose();
        ClearTwoItem();
        materialLibraryView.screenPanel.gameObject.SetActive(false);
        materialLibraryView.vainPanel.gameObject.SetActive(true);
        obj.GetComponent<Image>().enabled = true;

        GetTwoItemInfo(int.Parse(obj.name));
    }
    /// <summary>
    /// 获取二级分类列表信息
    /// </summary>
    private void GetTwoItemInfo(int id)
    {
        // Stacks one TwoItem per subcategory of the given major, starting at y -100 and moving
        // down by each row's height, then sizes the content to fit, as GetTwoTagItem does. Unlike
        // the tag and plan rows, each row keeps its template x position.
        var categorys = WebConfigHelper.GetCategorysByMajorId(id);
        var item = materialLibraryView.twoItem;
        float curTwoItemPos_y = -100f;
        foreach (var category in categorys)
        {
            var tempObj = Object.Instantiate(item.gameObject, materialLibraryView.content);

            TwoItem twoItem = tempObj.GetComponent<TwoItem>();
            // Each row reports a filter request to ScreenHandler and a plain selection to
            // CloseViewHandler.
            twoItem.FillInfo(category, ScreenHandler, CloseViewHandler);
            RectTransform rect = twoItem.transform as RectTransform;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, curTwoItemPos_y);
            curTwoItemPos_y -= rect.sizeDelta.y;
        }
        materialLibraryView.content.sizeDelta = new Vector2(materialLibraryView.content.sizeDelta.x, -curTwoItemPos_y);
    }

    /// <summary>
    /// 二级列表的每个项点击事件的处理
    /// </summary>
    /// <param name="category">被点击的大类信息</param>
    /// <param name="twoItem">被点击的脚本</param>
    private void ScreenHandler(Category category, TwoItem twoItem)
    {
        // The chosen category is stored before CloseViewHandler reloads, so GetAssetItem fills the
        // filter box for it. The style filter toggle is turned on afterwards.
        Singleton<MaterialLibraryModel>.Instance.category = category;

        CloseViewHandler();

        materialLibraryView.styleFilterBox.styleFilterTg.isOn = true;
    }

    private void CloseViewHandler()
    {
        // The shared close-and-reload step. It clears the keyword and search text and closes the
        // column entries, the flyout and the filter panel. It then reloads favorites in favorites
        // mode, or the current asset or plan list otherwise.
        Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
        materialLibraryView.searchInfoBox.searchInput.text = string.Empty;
        materialLibraryView.SetOneItemClose();
        materialLibraryView.vainPanel.gameObject.SetActive(false);
        materialLibraryView.screenPanel.gameObject.SetActive(false);

        if (!isCollect)
        {
            SureBtnClick();
        }
        else
        {
            CollectItem();
        }
    }

    /// <summary>
    /// 设置筛选界面的生成
    /// </summary>
    /// <param name="tra"></param>
    private void SetScreenItem(Transform tra, List<CategoryAttribute> styleCategoryList, int type, ref float curTwoItemPos_y)
    {
        // Places one clone of tra per attribute in screenContent, stacking the clones downward.
        // curTwoItemPos_y is passed by ref, so the caller's running position continues below the
        // last clone.
        foreach (var styleCategory in styleCategoryList)
        {
            var tempTwoObj = Object.Instantiate(tra.gameObject, materialLibraryView.screenContent);
            ScreenItem twoItem = tempTwoObj.GetComponent<ScreenItem>();
            RectTransform rect = tempTwoObj.transform as RectTransform;
            rect.anchoredPosition = new Vector2(0, curTwoItemPos_y);
            curTwoItemPos_y -= rect.sizeDelta.y;
        }
    }
    /// <summary>
    /// 清空筛选
    /// </summary>
    private void ClearScreenItem()
    {
        // Clears the model's filter dictionary and destroys every ScreenItem in the filter panel.
        Singleton<MaterialLibraryModel>.Instance.ClearFileterDict();
        var items = materialLibraryView.screenContent.GetComponentsInChildren<ScreenItem>();
        for (int i = items.Length - 1; i > -1; i--)
        {
            Object.Destroy(items[i].gameObject);
        }
    }

    private void ClearOneItem()
    {
        // Removes every left-column entry (each child carrying a UIClickListener) and the stored
        // tag entry. DestroyImmediate takes them out of the hierarchy at once. As a result, when
        // PassValue builds new entries right after and PublicTgChanged reads
        // leftPanel.GetChild(0), no old entry still awaiting end-of-frame destruction is mixed in.
        var items = materialLibraryView.leftPanel.GetComponentsInChildren<UIClickListener>();
        for (int i = items.Length - 1; i > -1; i--)
        {
            Object.DestroyImmediate(items[i].gameObject);
        }
        if (Singleton<MaterialLibraryModel>.Instance.tagItem)
        {
            Object.DestroyImmediate(Singleton<MaterialLibraryModel>.Instance.tagItem);
        }
    }
    /// <summary>
    /// 清空二级列表
    /// </summary>
    private void ClearTwoItem()
    {
        // Destroys every flyout row (children of content with a UIClickListener) and clears the
        // model's filter dictionary. Destroy is deferred to the end of the frame, and the new rows
        // are positioned without reference to the old ones.
        var items = materialLibraryView.content.GetComponentsInChildren<UIClickListener>();
        for (int i = items.Length - 1; i > -1; i--)
        {
            Object.Destroy(items[i].gameObject);
        }
        Singleton<MaterialLibraryModel>.Instance.ClearFileterDict();
    }

    /// <summary>
    /// 清除二级列表中除了参数之外的其他对象的颜色
    /// </summary>
    /// <param name="twoItem"></param>
    private void ClearTwoItemColor(TwoItem twoItem)
    {
        // Resets the background colour of every TwoItem in the flyout, except the given one, to
        // the model's noSelectColor.
        var items = materialLibraryView.content.GetComponentsInChildren<TwoItem>();
        for (int i = items.Length - 1; i > -1; i--)
        {
            if (items[i] != twoItem)
            {
                items[i].GetComponent<Image>().color = Singleton<MaterialLibraryModel>.Instance.noSelectColor;
            }
        }
    }
    private void VainPanelMouseEnter(GameObject obj)
    {
    }
    private void VainPanelMouseExit(GameObject obj)
    {
        // Leaving the flyout closes it unless the filter panel is showing, in which case the
        // flyout stays open.
        if (!materialLibraryView.screenPanel.gameObject.activeSelf)
        {
            materialLibraryView.SetOneItemClose();
            materialLibraryView.vainPanel.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 确认按钮点击
    /// </summary>
    private void SureBtnClick()
    {
        // Reloads page 1 for the current mode: favorites, assets when the asset scroll view is
        // active, or plans otherwise. For assets and plans, the matching keyword is cleared first.
        if (!isCollect)
        {
            if (materialLibraryView.supScrollView.gameObject.activeSelf)
            {
                Singleton<MaterialLibraryModel>.Instance.curInfo.keyword = string.Empty;
                GetAssetItem();
            }
            else
            {
                Singleton<MaterialLibraryModel>.Instance.suitKeyword = string.Empty;
                GetSuitPlanInfo();
            }
        }
        else
        {
            CollectItem();
        }
    }


    private void GetAssetItem()
    {
        // The filter box is refilled before page 1 is requested. It gets the model's current
        // category, whether the private toggle is on, and SureClickHandler as its confirm
        // callback.
        materialLibraryView.styleFilterBox.FillItem(Singleton<MaterialLibraryModel>.Instance.category, materialLibraryView.privateTg.isOn, SureClickHandler);
        Singleton<MaterialLibraryModel>.Instance.GetAssetItems(1, (assetItems) =>
        {
            // Textures of the previous rows are released before the dictionary is replaced with
            // keys 0 to n-1; the rest matches CollectItem.
            Singleton<MaterialLibraryModel>.Instance.ReleaseTexture();
            Singleton<MaterialLibraryModel>.Instance.AssetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Add(i, assetItems.Items[i]);
            }
            materialLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);
            if (assetItems.Count == 0)
            {
                materialLibraryView.noText.gameObject.SetActive(true);
            }
            else {
                materialLibraryView.noText.gameObject.SetActive(false);
            }
        });
    }
    /// <summary>
    /// 清空已选择
    /// </summary>
    private void ClearBtnClick()
    {
        // Clears the filter dictionary and untoggles every filter option, including those of the
        // current second-level item. No reload follows, so the list keeps its old results until
        // the next load.
        Debug.Log("清空筛选");
        Singleton<MaterialLibraryModel>.Instance.ClearFileterDict();
        var items = materialLibraryView.screenContent.GetComponentsInChildren<ScreenItem>();
        foreach (var item in items)
        {
            item.ClearTgSelected();
        }
        if (Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem != null)
        {
            Singleton<MaterialLibraryModel>.Instance.curInfo.curTwoItem.ClearTgSelected();
        }
    }
    private void FillItemHandler(int index, Transform tra)
    {
        // Fill callback for an asset row. It fills the row only if that row index has been loaded
        // into AssetItemDict, passing the current private and favorites flags along with the info
        // and delete callbacks. Rows not yet loaded are left as they are.
        MatItem item = tra.GetComponent<MatItem>();
        if (Singleton<MaterialLibraryModel>.Instance.AssetItemDict.ContainsKey(index))
        {
            item.FillItem(Singleton<MaterialLibraryModel>.Instance.AssetItemDict[index], index, isPrivate, isCollect, OpenInfoViewAction, DeleteHandler);
        }

    }

    private void DeleteHandler(int index)
    {
        // Example: deleting row 37 gives page 37 / 16 + 1 = 3, so page 3 is fetched. A page size
        // of 16 is assumed both here and in the callback.
        int tempIndex = index;
        int currentPage = tempIndex / 16 + 1;
        materialLibraryView.supScrollView.CurPage = currentPage;

        // Only the page that held the deleted row is fetched again. Rows from earlier pages are
        // kept, and that page's rows are stored from the page's first absolute index.
        Singleton<MaterialLibraryModel>.Instance.GetFavoriteAssets(currentPage, (assetItems) =>
        {
            // For page 3, pageStart is 32. Keys 0 to 31 are kept, every key from 32 on is dropped,
            // and the fetched rows are stored at 32, 33 and so on.
            int pageStart = (currentPage - 1) * 16;
            var keptDict = new Dictionary<int, AssetItem>();
            foreach (var pair in Singleton<MaterialLibraryModel>.Instance.AssetItemDict)
            {
                if (pair.Key < pageStart)
                {
                    keptDict.Add(pair.Key, pair.Value);
                }
            }
            Singleton<MaterialLibraryModel>.Instance.AssetItemDict = keptDict;
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Add(pageStart + i, assetItems.Items[i]);
            }
            // CurCount becomes the number of rows now held, and CurPage is advanced one past the
            // page just fetched.
            materialLibraryView.supScrollView.CurCount = Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Count;
            materialLibraryView.supScrollView.CurPage++;
            // The scroll view removes the deleted row, given the new total count.
            materialLibraryView.supScrollView.DelItem(tempIndex, assetItems.Count);
            if (assetItems.Count == 0)
            {
                materialLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                materialLibraryView.noText.gameObject.SetActive(false);
            }
        });
        IsShowTag();
    }

    /// <summary>
    /// Forwards a row's detail request to the view's Info panel.
    /// </summary>
    private void OpenInfoViewAction(GameObject obj, AssetItem item, bool isDown)
    {
        materialLibraryView.Info.FillInfo(obj, item, isDown);
    }

    private void SupScrollBeginChangePage()
    {
        // Appends the next page in the current mode. An empty page is ignored; otherwise rows are
        // added at the next free index, Count, which keeps the keys contiguous as long as they
        // already run from 0 to Count-1. Example: with 16 rows held, a page of 16 is stored at 16
        // to 31 and CurCount becomes 32.
        if (!isCollect)
        {
            Singleton<MaterialLibraryModel>.Instance.GetAssetItems(materialLibraryView.supScrollView.CurPage, (list) =>
           {
               if (list.Items.Count == 0)
               {
                   return;
               }
               int index = Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Count;
               for (int i = 0; i < list.Items.Count; i++)
               {
                   Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Add(index + i, list.Items[i]);
               }
               materialLibraryView.supScrollView.CurCount = Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Count;
               materialLibraryView.supScrollView.AddNewInfo();
           });
        }
        else
        {
            Singleton<MaterialLibraryModel>.Instance.GetFavoriteAssets(materialLibraryView.supScrollView.CurPage, (list) =>
           {
               if (list.Items.Count == 0)
               {
                   return;
               }
               int index = Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Count;
               for (int i = 0; i < list.Items.Count; i++)
               {
                   Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Add(index + i, list.Items[i]);
               }
               materialLibraryView.supScrollView.CurCount = Singleton<MaterialLibraryModel>.Instance.AssetItemDict.Count;
               materialLibraryView.supScrollView.AddNewInfo();
           });

        }
    }

    #region 成套方案
    private void GetSuitMajorCategorys()
    {
        //全屋
        AttributeOption attriButeItem = new AttributeOption();
        // Plan mode has a single left-column entry with id 0. Its Alias is not set; CreaeteOneItem
        // allows this because PassValue sets win to 1 before this call and the non-zero branch
        // never reads Alias. The entry gets a hover handler but no click handler.
        attriButeItem.Id = 0;
        attriButeItem.Name = "全屋";
        var tempObj = CreaeteOneItem(attriButeItem);
        UIClickListener.Get(tempObj).MouseEnterHandler = SuitOneItemMouseEnter;
    }

    private void SuitOneItemMouseEnter(GameObject obj)
    {
        // Opens the flyout the same way OneItemMouseEnter does, but the rows are decoration
        // styles.
        materialLibraryView.SetOneItemClose();
        ClearTwoItem();
        materialLibraryView.screenPanel.gameObject.SetActive(false);
        materialLibraryView.vainPanel.gameObject.SetActive(true);
        obj.GetComponent<Image>().enabled = true;

        GetSutiTwoItemInfo();
    }

    private void GetSutiTwoItemInfo()
    {
        // Stacks one suitItem per decoration style from WebConfigHelper, named with the style id,
        // at x 0 from y -100 downward, then sizes the content to fit.
        var item = materialLibraryView.suitItem;
        float curTwoItemPos_y = -100f;

        var styles = WebConfigHelper.DecorStyles;

        foreach (var style in styles)
        {
            var tempObj = Object.Instantiate(item.gameObject, materialLibraryView.content);
            tempObj.name = style.Id.ToString();
            tempObj.transform.Find("Text").GetComponent<Text>().text = style.Name;
            tempObj.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
            UIClickListener.Get(tempObj).ClickHandler = SuitTwoItemClick;
            RectTransform rect = tempObj.transform as RectTransform;
            rect.anchoredPosition = new Vector2(0, curTwoItemPos_y);
            curTwoItemPos_y -= rect.sizeDelta.y;
        }
        materialLibraryView.content.sizeDelta = new Vector2(materialLibraryView.content.sizeDelta.x, -curTwoItemPos_y);
    }
    private void SuitTwoItemClick(GameObject obj)
    {
        // Picking a style clears the plan keyword, closes the flyout, stores the style id parsed
        // from the row name and reloads plans.
        Singleton<MaterialLibraryModel>.Instance.suitKeyword = string.Empty;
        materialLibraryView.vainPanel.gameObject.SetActive(false);
        Debug.Log("2级按钮点击");
        Singleton<MaterialLibraryModel>.Instance.styleId = int.Parse(obj.name);
        GetSuitPlanInfo();
    }

    private void GetSuitPlanInfo()
    {

        // Loads page 1 of design works. Plan textures are released, DesignWorkDict is rebuilt with
        // keys 0 to n-1, and the scroll view gets the total and loaded counts. The empty text
        // shows when the total is 0.
        Singleton<MaterialLibraryModel>.Instance.GetGetDesignWorks(1, (list) =>
        {
            Singleton<MaterialLibraryModel>.Instance.SuitReleaseTexture();
            Singleton<MaterialLibraryModel>.Instance.DesignWorkDict = new Dictionary<int, DesignWork>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                Singleton<MaterialLibraryModel>.Instance.DesignWorkDict.Add(i, list.Items[i]);
            }
            materialLibraryView.suitSupScrollView.FillCurScrollView(list.Count, list.Items.Count);
            if (list.Count == 0)
            {
                materialLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                materialLibraryView.noText.gameObject.SetActive(false);
            }
        });
    }
    private void SuitFillItemHandler(int index, Transform tra)
    {
        PlaneItemView item = tra.GetComponent<PlaneItemView>();
        // Reads DesignWorkDict without a key check, so the index must already be loaded; a missing
        // index throws KeyNotFoundException.
        item.FillItem(Singleton<MaterialLibraryModel>.Instance.DesignWorkDict[index]);
    }

    private void SuitSupScrollBeginChangePage()
    {
        Debug.Log("huadong............................");
        // Appends the next page of plans at the next free index. Unlike the asset version, this
        // has no empty-page check, so CurCount is updated and AddNewInfo is called even when the
        // page returns no items.
        Singleton<MaterialLibraryModel>.Instance.GetGetDesignWorks(materialLibraryView.suitSupScrollView.CurPage, (list) =>
        {
            int index = Singleton<MaterialLibraryModel>.Instance.DesignWorkDict.Count;
            for (int i = 0; i < list.Items.Count; i++)
            {
                Singleton<MaterialLibraryModel>.Instance.DesignWorkDict.Add(index + i, list.Items[i]);
            }
            materialLibraryView.suitSupScrollView.CurCount = Singleton<MaterialLibraryModel>.Instance.DesignWorkDict.Count;
            materialLibraryView.suitSupScrollView.AddNewInfo();
        });
    }
    #endregion
}
