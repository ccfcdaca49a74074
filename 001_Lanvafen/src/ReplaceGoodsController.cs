/*
 * Shows a paged, filterable list of goods that can replace the asset whose id arrives through
 * PassValue. The goods come from the catalogue, optionally scoped to a workspace via spaceID, or
 * from the user's favourites. Filter changes from the search box, style filter box and top toggles
 * are written into shared fields, then FillScrollView or Collect loads page one and rebuilds
 * JoinGoodsModel's goodsItemDict from index 0. BeginChangePage appends later pages to that
 * dictionary using the same fields, and FillItemHandler reads it to populate scroll cells.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceGoodsController : UIController
{
    ReplaceGoodsView replaceGoodsView;

    /// <summary>
    /// Workspace scope sent to catalogue queries: empty while the public toggle is on, the user's
    /// WorkspaceId while the private toggle is on.
    /// </summary>
    private string spaceID = string.Empty;
    /// <summary>
    /// Asset id whose category drives every query and the style filter box; set only by PassValue.
    /// </summary>
    private string id;
    /// <summary>
    /// -1 means no brand; only the favourites requests send this value.
    /// </summary>
    private int brandId;
    private int brandsortid;
    private string keyword;
    private int tag;
    /// <summary>
    /// Each query receives these dictionaries joined by TransformFileter; the public and private
    /// toggles replace them with new empty dictionaries.
    /// </summary>
    public Dictionary<int, string> filterDict = new Dictionary<int, string>();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string>();

    Color normalColor = new Color(0.6f, 0.6f, 0.6f);
    Color selectColor = new Color(1f, 1f, 1f);

    public ReplaceGoodsController()
        : base(UIType.ReplaceGoodsView, UILayer.Back, UIDepth.Forward)
    {

    }


    /// <summary>
    /// Joins the values with '_' in enumeration order, then trims underscores from both ends:
    /// {1:"a",2:"b"} gives "a_b_", then "a_b". An empty dictionary gives an empty string.
    /// </summary>
    public string TransformFileter(Dictionary<int, string> fileDict)
    {
        string str = string.Empty;
        foreach (var item in fileDict.Values)
        {
            str += item + "_";
        }
        return str.Trim('_');
    }


    /// <summary>
    /// Empty args change nothing. Setting publicTg.isOn raises publicTgChanged only if the toggle
    /// was off, and that handler resets filters and loads page one before spaceID is cleared here.
    /// </summary>
    public override void PassValue(object[] args)
    {
        if (args.Length != 0)
        {
            id = args[0].ToString();
            replaceGoodsView.publicTg.isOn = true;
            spaceID = string.Empty;
        }
    }

    /// <summary>
    /// Refills the style filter box for the asset's category and releases cached textures, then
    /// requests page one (16 items) with the current keyword, filters, spaceID and tag. On a non-OK
    /// status or null list nothing changes, so the previous items stay shown. The id parameter
    /// hides the field; callers pass the field.
    /// </summary>
    private void FillScrollView(string id)
    {
        replaceGoodsView.styleFilterBox.FillItem(WebConfigHelper.GetCategory(AssetHelper.GetAssetAttribute(id).Category), replaceGoodsView.privateTg.isOn, ActionHandler);
        Singleton<JoinGoodsModel>.Instance.ReleaseTexture();
        APIHelper.GetAssetItems(AssetHelper.GetAssetAttribute(id).Category, 1, 16, keyword, TransformFileter(filterDict), TransformFileter(stylefilterDict), spaceID, tag, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), -1, -1, (list, status) =>
        {
            if (status == HTTPStatus.OK && list != null)
            {
                if (list.Count == 0)
                {
                    replaceGoodsView.noText.gameObject.SetActive(true);
                }
                else
                {
                    replaceGoodsView.noText.gameObject.SetActive(false);
                }
                replaceGoodsView.supScrollView.DestoryItem();
                // A fresh dictionary keyed 0..n-1 replaces the old one, so BeginChangePage can
                // append the next page starting at its Count.
                Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, Lanvafen.HouseBox.Models.AssetItem>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                }
                replaceGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
            }
        });
    }

    /// <summary>
    /// The cast must come first because every subscription below goes through replaceGoodsView. The
    /// scroll view calls FillItemHandler per cell and BeginChangePage when it needs another page.
    /// </summary>
    protected override void SetView()
    {
        base.SetView();
        this.replaceGoodsView = this.view as ReplaceGoodsView;
        replaceGoodsView.supScrollView.FillItem = this.FillItemHandler;
        replaceGoodsView.supScrollView.BeginChangePage = this.BeginChangePage;
        replaceGoodsView.closeBtn.onClick.AddListener(this.CloseBtnClick);
        replaceGoodsView.upPageBtn.onClick.AddListener(this.UpPageBtnClick);
        replaceGoodsView.downPageBtn.onClick.AddListener(this.DownPageBtnClick);
        UIClickListener.Get(replaceGoodsView.closeBtn.gameObject).MouseEnterHandler = this.CloseBtnMouseEnter;
        UIClickListener.Get(replaceGoodsView.closeBtn.gameObject).MouseExitHandler = this.CloseBtnMouseExit;

        replaceGoodsView.publicTg.onValueChanged.AddListener(publicTgChanged);
        replaceGoodsView.privateTg.onValueChanged.AddListener(PrivateTgChanged);
        replaceGoodsView.supplyTg.onValueChanged.AddListener(SupplyTgChanged);
        replaceGoodsView.collectionTg.onValueChanged.AddListener(CollectionTgChanged);

        replaceGoodsView.searchInfoBox.FillInfo(KeywordHandler, TypeHandler, BrandHandler, "素材");

        UITipListener.Get(replaceGoodsView.supplyTg.gameObject).SetTextInfo("升级中", 1);

    }

    /// <summary>
    /// Called by the style filter box; replaces all filter state and reloads whichever source is
    /// active: favourites or the catalogue.
    /// </summary>
    private void ActionHandler(int arg1, int arg2, int tagId, Dictionary<int, string> arg4, Dictionary<int, string> arg5)
    {
        brandId = arg1;
        brandsortid = arg2;
        tag = tagId;
        filterDict = arg4;
        stylefilterDict = arg5;
        if (!replaceGoodsView.collectionTg.isOn)
        {
            FillScrollView(id);
        }
        else
        {
            Collect();
        }
    }

    /// <summary>
    /// A new keyword clears the brand and BrandHandler clears the keyword, so each of these two
    /// handlers cancels the other's choice.
    /// </summary>
    private void KeywordHandler(string keyd)
    {
        keyword = keyd;
        brandId = -1;
        if (!replaceGoodsView.collectionTg.isOn)
        {
            FillScrollView(id);
        }
        else
        {
            Collect();
        }
    }

    /// <summary>
    /// Ignores the type id and only logs, so type choices never change a query.
    /// </summary>
    private void TypeHandler(int id)
    {
        Debug.LogError("类型默认不筛选");
    }

    private void BrandHandler(int brd)
    {
        keyword = string.Empty;
        brandId = brd;
        if (!replaceGoodsView.collectionTg.isOn)
        {
            FillScrollView(id);
        }
        else
        {
            Collect();
        }
    }

    /// <summary>
    /// Resets brand, sort, tag and keyword but keeps both filter dictionaries. Turning the toggle
    /// off only recolours its label and loads nothing by itself.
    /// </summary>
    private void CollectionTgChanged(bool arg0)
    {
        brandId = -1;
        brandsortid = -1;
        tag = -1;
        keyword = string.Empty;
        if (arg0)
        {
            Collect();
            replaceGoodsView.collectionTg.GetComponentInChildren<Text>().color = selectColor;
        }
        else
        {
            replaceGoodsView.collectionTg.GetComponentInChildren<Text>().color = normalColor;
        }
    }

    /// <summary>
    /// Favourites counterpart of FillScrollView: page one of 16 with keyword, brand and filters but
    /// no spaceID or tag, without refilling the style filter box or releasing textures.
    /// </summary>
    private void Collect()
    {
        APIHelper.GetFavoriteAssets(AssetHelper.GetAssetAttribute(id).Category, 1, 16, keyword, brandId, TransformFileter(filterDict), TransformFileter(stylefilterDict), string.Empty, 0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), (list, status) =>
        {
            if (status == HTTPStatus.OK && list != null)
            {
                if (list.Count == 0)
                {
                    replaceGoodsView.noText.gameObject.SetActive(true);
                }
                else
                {
                    replaceGoodsView.noText.gameObject.SetActive(false);
                }
                replaceGoodsView.supScrollView.DestoryItem();
                Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, Lanvafen.HouseBox.Models.AssetItem>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                }
                replaceGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
            }
        });
    }

    private void SupplyTgChanged(bool arg0)
    {
    }

    private void PrivateTgChanged(bool arg0)
    {
        if (arg0)
        {
            brandId = -1;
            brandsortid = -1;
            tag = -1;
            keyword = string.Empty;
            filterDict = new Dictionary<int, string>();
            stylefilterDict = new Dictionary<int, string>();
            spaceID = UserHelper.User.WorkspaceId;
            FillScrollView(id);
            replaceGoodsView.privateTg.GetComponentInChildren<Text>().color = selectColor;
        }
        else
        {
            replaceGoodsView.privateTg.GetComponentInChildren<Text>().color = normalColor;
        }
    }

    /// <summary>
    /// Clears every filter, including both dictionaries, and sets an empty spaceID so the catalogue
    /// query carries no workspace scope.
    /// </summary>
    private void publicTgChanged(bool arg0)
    {
        if (arg0)
        {
            brandId = -1;
            brandsortid = -1;
            tag = -1;
            keyword = string.Empty;
            filterDict = new Dictionary<int, string>();
            stylefilterDict = new Dictionary<int, string>();
            spaceID = string.Empty;
            FillScrollView(id);
            replaceGoodsView.publicTg.GetComponentInChildren<Text>().color = selectColor;
        }
        else
        {
            replaceGoodsView.publicTg.GetComponentInChildren<Text>().color = normalColor;
        }
    }

    private void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Close").GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Tints the child image named Close orange (255, 140, 20) while hovered; the exit handler
    /// restores white.
    /// </summary>
    private void CloseBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("Close").GetComponent<Image>().color = new Color(255 / 255f, 140 / 255f, 20 / 255f);
    }

    /// <summary>
    /// With 8 or fewer items it does nothing. Otherwise it tweens content up one viewport height
    /// over one second, capped at content height minus viewport height: content 1000, viewport 300,
    /// y 500 gives 800, above 700, so it stops at 700; from y 100 it goes to 400.
    /// </summary>
    private void DownPageBtnClick()
    {
        if (replaceGoodsView.supScrollView.CurCount <= 8)
        {
            return;
        }
        float height = replaceGoodsView.supScrollView.content.parent.GetComponent<RectTransform>().rect.height;
        if (replaceGoodsView.supScrollView.content.localPosition.y + height > replaceGoodsView.supScrollView.content.rect.height - height)
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.rect.height - height, 1).Play();
        }
        else
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.localPosition.y + height, 1).Play();
        }
    }

    /// <summary>
    /// Moves back one viewport height, clamped at 0: from y 200 with a 300 viewport, -100 is below
    /// 0, so it tweens to 0.
    /// </summary>
    private void UpPageBtnClick()
    {
        float height = replaceGoodsView.content.parent.GetComponent<RectTransform>().rect.height;
        if (replaceGoodsView.supScrollView.content.localPosition.y - height < 0)
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(0, 1).Play();
        }
        else
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.localPosition.y - height, 1).Play();
        }
    }

    public void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
    }

    /// <summary>
    /// Loads page CurPage from whichever source collectionTg selects, using the same filter fields
    /// as page one. Items are appended at keys from the dictionary's Count, so 16 existing items
    /// put the next page at 16..31; CurCount is then updated and AddNewInfo shows them.
    /// </summary>
    private void BeginChangePage()
    {
        if (replaceGoodsView.collectionTg.isOn)
        {
            APIHelper.GetFavoriteAssets(AssetHelper.GetAssetAttribute(id).Category, replaceGoodsView.supScrollView.CurPage, 16, keyword, brandId, TransformFileter(filterDict), TransformFileter(stylefilterDict), string.Empty, 0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), (list, status) =>
            {
                if (status == HTTPStatus.OK && list != null)
                {
                    int startIndex = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;

                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(startIndex + i, list.Items[i]);
                    }

                    replaceGoodsView.supScrollView.CurCount = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                    replaceGoodsView.supScrollView.AddNewInfo();
                }
            });
        }
        else
        {
            APIHelper.GetAssetItems(AssetHelper.GetAssetAttribute(id).Category, replaceGoodsView.supScrollView.CurPage, 16, keyword, TransformFileter(filterDict), TransformFileter(stylefilterDict), spaceID, tag, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), -1, -1, (list, status) =>
            {
                // This branch also ignores an empty result, leaving CurCount unchanged.
                if (status == HTTPStatus.OK && list != null && list.Count != 0)
                {
                    int startIndex = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;

                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(startIndex + i, list.Items[i]);
                    }

                    replaceGoodsView.supScrollView.CurCount = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                    replaceGoodsView.supScrollView.AddNewInfo();
                }
            });
        }
    }

    /// <summary>
    /// An index with no entry in goodsItemDict leaves the cell as it is.
    /// </summary>
    private void FillItemHandler(int index, Transform tra)
    {
        JoinGoodsItemView joinGoodsView = tra.GetComponent<JoinGoodsItemView>();
        if (Singleton<JoinGoodsModel>.Instance.goodsItemDict.ContainsKey(index))
        {
            joinGoodsView.FillItem(index, Singleton<JoinGoodsModel>.Instance.goodsItemDict[index], InfoTipActionHandler, ItemClickHandler);
        }
    }

    /// <summary>
    /// Fetches the full asset detail asynchronously and broadcasts it, cast to GoodsItem, as a
    /// ReplaceGoodItem event; the image argument is not used.
    /// </summary>
    private void ItemClickHandler(RawImage raw, Lanvafen.HouseBox.Models.AssetItem item)
    {
        AssetHelper.SyncAssetDetail(item, delegate (AssetDetail detail)
        {
            EventDispatcher.TriggerEvent(MyEventType.ReplaceGoodItem, (GoodsItem)detail);
        });
    }

    /// <summary>
    /// Shows and fills the info panel for this item; the view's Update can hide it again on a later
    /// mouse press.
    /// </summary>
    private void InfoTipActionHandler(GameObject obj, Lanvafen.HouseBox.Models.AssetItem goodsItem)
    {
        replaceGoodsView.infoView.gameObject.SetActive(true);
        JoinGoodsInfoView joinGoodsInfoView = replaceGoodsView.infoView.GetComponent<JoinGoodsInfoView>();
        joinGoodsInfoView.FillInfo(obj, goodsItem, InfoItemClickHandler);
    }

    private void InfoItemClickHandler(RawImage rawImage, Lanvafen.HouseBox.Models.AssetItem goodsItem)
    {
        Debug.Log("款式点击");
    }
}
