/*
 * Drives a paged goods picker for one brick category. PassValue parses a "type|brickType" argument
 * and loads page 1. Three sources feed the list: the public catalogue, the private workspace and
 * favourites. The public/private/favourites toggles, the search box and the filter box all write
 * the shared filter fields (keyword, brandId, brandsortid, tag, both filter maps, spaceID), then
 * reload from favourites or the catalogue. Every successful load rebuilds
 * Singleton<JoinGoodsModel>.Instance.goodsItemDict with keys 0..n-1, which FillItemHandler reads
 * when the scroll view draws an item. BeginChangePage appends later pages after those keys.
 * SetView must run before PassValue, since loading dereferences joinGoodsView.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using APIHelper = Lanvafen.HouseBox.APIHelper;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicking a goods item fetches its detail and raises ReplaceOneBrick with the type parsed in
/// PassValue.
/// </summary>
public class JoinGoodsController : UIController
{
    private JoinGoodsView joinGoodsView;
    private string id;
    private int type;
    /// <summary>
    /// Category alias from PassValue; every load resolves it through
    /// WebConfigHelper.GetCategoryByAlias.
    /// </summary>
    private string brickType;

    private List<Toggle> toggleList = new List<Toggle>();
    /// <summary>
    /// Label colours for category toggles: selected is opaque dark grey (80,80,90), normal is white
    /// at alpha 150/255, about 0.59.
    /// </summary>
    Color selectColor = new Color(80.0f / 255, 80.0f / 255, 90.0f / 255);
    Color normalColor = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255, 150.0f / 255);

    /// <summary>
    /// Label colours for the public, private and favourites tabs: grey 153 when off, white when on.
    /// </summary>
    Color normalColor1 = new Color(153.0f / 255, 153.0f / 255, 153.0f / 255);
    Color selectColor1 = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255);

    /// <summary>
    /// Empty on the public tab; set to the user's workspace id on the private tab and sent with
    /// every catalogue request.
    /// </summary>
    string spaceID = string.Empty;
    /// <summary>
    /// -1 is the value every reset writes to these three fields before it is sent to the API.
    /// </summary>
    int brandId = -1;
    int brandsortid = -1;
    string keyword = string.Empty;
    int tag = -1;
    /// <summary>
    /// ActionHandler replaces these maps with the filter box's dictionaries. It stores the
    /// references, so later changes the filter box makes to those dictionaries show up here.
    /// </summary>
    public Dictionary<int, string> filterDict = new Dictionary<int, string>();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string>();

    public JoinGoodsController() : base(UIType.JoinGoodsView, UILayer.Back, UIDepth.Forward)
    {

    }


    public override void PassValue(object[] args)
    {
        // With no arguments nothing is parsed and no list loads.
        if (args.Length == 0)
            return;
        // For example, "3|floor" gives arr = ["3","floor"], so type = 3 and brickType = "floor".
        // Without a '|' arr[1] throws, and a non-numeric first part makes int.Parse throw after
        // brickType is already set.
        string[] arr = args[0].ToString().Split('|');
        brickType = arr[1].ToString();
        type = int.Parse(arr[0]);

        FillScrollView();
        SetStyleScrollView(brickType);
    }

    protected override void SetView()
    {
        joinGoodsView = view as JoinGoodsView;
        joinGoodsView.supScrollView.FillItem = FillItemHandler;
        joinGoodsView.supScrollView.BeginChangePage = BeginChangePage;
        joinGoodsView.back.onClick.AddListener(CloseViewClick);
        joinGoodsView.publicTg.onValueChanged.AddListener(PublicTgChanged);
        joinGoodsView.privateTg.onValueChanged.AddListener(PrivateTgChanged);
        joinGoodsView.supplyTg.onValueChanged.AddListener(SupplyTgChanged);
        joinGoodsView.collectionTg.onValueChanged.AddListener(CollectTgChanged);
        // Attaches a fixed tooltip to the supply toggle; its change handler does nothing else.
        UITipListener.Get(joinGoodsView.supplyTg.gameObject).SetTextInfo("升级中", 1f);
        joinGoodsView.searchInfoBox.FillInfo(KeywordHandler, TypeHandler, BrandHandler, "素材");
    }

    private void BrandHandler(int brd)
    {
        // Brand search and keyword search exclude each other: this clears the keyword, and
        // KeywordHandler clears brandId. Tag and both filter maps are kept.
        keyword = string.Empty;
        brandId = brd;
        if (!joinGoodsView.collectionTg.isOn)
        {
            FillScrollView();
        }
        else
        {
            Collect();
        }
    }

    private void TypeHandler(int obj)
    {
    }

    private void KeywordHandler(string keyd)
    {
        keyword = keyd;
        brandId = -1;
        if (!joinGoodsView.collectionTg.isOn)
        {
            FillScrollView();
        }
        else
        {
            Collect();
        }
    }

    private void CollectTgChanged(bool arg0)
    {
        // Clears brand, sort, tag and keyword, but keeps the filter maps and spaceID. Turning the
        // tab off only recolours it; no reload happens here.
        brandId = -1;
        brandsortid = -1;
        tag = -1;
        keyword = string.Empty;
        if (arg0)
        {
            Collect();
            joinGoodsView.collectionTg.GetComponentInChildren<Text>().color = selectColor1;
        }
        else
        {
            joinGoodsView.collectionTg.GetComponentInChildren<Text>().color = normalColor1;
        }
    }

    private void Collect()
    {
        // Requests page 1 with 16 items per page. brandsortid, tag and spaceID are not sent to the
        // favourites query.
        APIHelper.GetFavoriteAssets(WebConfigHelper.GetCategoryByAlias(brickType).Id, 1,
        16, keyword, brandId, TransformFileter(filterDict),
        TransformFileter(stylefilterDict), string.Empty, 0, string.Empty,
        WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), (list, status) =>
        {
            // Non-OK statuses fall through, so the previous list stays on screen.
            switch (status)
            {
                case HTTPStatus.OK:
                    // list.Count drives the "no results" text and is passed to the scroll view
                    // separately from the number of items in this page.
                    if (list.Count == 0)
                    {
                        joinGoodsView.noText.gameObject.SetActive(true);
                    }
                    else
                    {
                        joinGoodsView.noText.gameObject.SetActive(false);
                    }

                    joinGoodsView.supScrollView.DestoryItem();
                    // A new dictionary is built before adding keys 0..n-1, so leftover entries
                    // from an earlier result can't collide with the Add calls.
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, AssetItem>();
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                    }
                    joinGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
                    break;
            }
        });
    }

    private void SupplyTgChanged(bool arg0)
    {
    }

    private void PrivateTgChanged(bool arg0)
    {
        // Switching to private resets all filters, including both maps, and scopes requests to the
        // user's workspace. It reloads the catalogue whatever the favourites tab shows.
        if (arg0)
        {
            brandId = -1;
            brandsortid = -1;
            tag = -1;
            keyword = string.Empty;
            filterDict = new Dictionary<int, string>();
            stylefilterDict = new Dictionary<int, string>();
            spaceID = UserHelper.User.WorkspaceId;
            FillScrollView();
            joinGoodsView.privateTg.GetComponentInChildren<Text>().color = selectColor1;
        }
        else
        {
            joinGoodsView.privateTg.GetComponentInChildren<Text>().color = normalColor1;
        }
    }

    private void PublicTgChanged(bool arg0)
    {
        if (arg0)
        {
            brandId = -1;
            brandsortid = -1;
            tag = -1;
            keyword = string.Empty;
            filterDict = new Dictionary<int, string>();
            stylefilterDict = new Dictionary<int, string>();
            // An empty spaceID selects the public catalogue; the rest matches PrivateTgChanged.
            spaceID = string.Empty;
            FillScrollView();
            joinGoodsView.publicTg.GetComponentInChildren<Text>().color = selectColor1;
        }
        else
        {
            joinGoodsView.publicTg.GetComponentInChildren<Text>().color = normalColor1;
        }
    }

    private void SetStyleScrollView(string brickType)
    {
        // Starts a fresh list for the toggles CreateToggle adds.
        toggleList = new List<Toggle>();
    }
    private void SetScrollViewPosition(int count)
    {
        RectTransform rect = joinGoodsView.supScrollView.transform as RectTransform;
        // Only the y position and height change; x is kept. For example, count = 5 fails < 4 and
        // passes < 7, giving y -768 and height 1209. A count of 7 or more gives -797 and 1142.
        if (count < 4)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -742);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 1261);
        }
        else if (count < 7)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -768);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 1209);
        }
        else
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -797);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 1142);
        }
    }

    private void CreateToggle(int firstSort, int secondSort, ThirdLevel thirdLevels, string cs)
    {
        Toggle toggle = UnityEngine.Object.Instantiate(joinGoodsView.toggle, joinGoodsView.content.transform);
        toggle.transform.Find("Label").GetComponent<Text>().text = thirdLevels.Name;
        toggle.gameObject.SetActive(true);
        // The toggle's name packs its ids, for example "1|2|35|x", and ToggleClick splits the name
        // back on '|'.
        toggle.name = firstSort + "|" + secondSort + "|" + thirdLevels.Id.ToString() + "|" + cs;
        toggle.onValueChanged.AddListener(ToggleClick);
        toggleList.Add(toggle);
    }
    /// <summary>
    /// Resets every category label to normalColor, then marks obj's label with selectColor. obj
    /// needs a child named "Label", otherwise Find returns null and the call throws.
    /// </summary>
    public void ChangeTwoTextColor(GameObject obj)
    {
        for (int i = 0; i < toggleList.Count; i++)
        {
            toggleList[i].transform.Find("Label").GetComponent<Text>().color = normalColor;
        }
        obj.transform.Find("Label").GetComponent<Text>().color = selectColor;
    }
    private void ToggleClick(bool isTrue)
    {
        // onValueChanged also fires with false when a toggle turns off; only the true call acts.
        if (isTrue)
        {
            // If no toggle in the list is on, togg stays the first toggle and no colours change.
            Toggle togg = toggleList[0];
            for (int i = 0; i < toggleList.Count; i++)
            {
                if (toggleList[i].isOn)
                {
                    togg = toggleList[i];
                    ChangeTwoTextColor(togg.gameObject);
                    break;
                }
            }
            string[] arr = togg.name.ToString().Split('|');
            // The category comes from the id field rather than brickType. Unlike FillScrollView,
            // this path doesn't update noText.
            APIHelper.GetAssetItems(AssetHelper.GetAssetAttribute(id.ToString()).Category, 1, 16, keyword, TransformFileter(filterDict), TransformFileter(stylefilterDict), spaceID, tag, string.Empty,
                WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), brandId, brandsortid, (list, status) =>
            {
                switch (status)
                {
                    case HTTPStatus.OK:
                        joinGoodsView.supScrollView.DestoryItem();
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, AssetItem>();
                        for (int i = 0; i < list.Items.Count; i++)
                        {
                            Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                        }
                        joinGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
                        break;
                }
            });
        }
    }

    private void CloseViewClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView);
    }

    private void FillItemHandler(int index, Transform tra)
    {
        JoinGoodsItemView joinGoodsItem = tra.GetComponent<JoinGoodsItemView>();
        // Indices not yet in the dictionary leave the item as it was.
        if (Singleton<JoinGoodsModel>.Instance.goodsItemDict.ContainsKey(index))
        {
            joinGoodsItem.FillItem(index, Singleton<JoinGoodsModel>.Instance.goodsItemDict[index], InfoTipActionHandler, ItemClickHandler);
        }
    }

    private void ItemClickHandler(RawImage rawImage, AssetItem item)
    {
        AssetHelper.SyncAssetDetail(item, detail =>
        {
            // The (GoodsItem) cast throws if SyncAssetDetail returns another detail type.
            EventDispatcher.TriggerEvent(MyEventType.ReplaceOneBrick, type, rawImage, (GoodsItem)detail);
        });
    }

    private void InfoTipActionHandler(GameObject obj, AssetItem goodsItem)
    {
        joinGoodsView.infoView.gameObject.SetActive(true);
        JoinGoodsInfoView joinGoodsInfo = joinGoodsView.infoView.GetComponent<JoinGoodsInfoView>();
        joinGoodsInfo.FillInfo(obj, goodsItem, InfoItemClickHandler);
    }

    private void InfoItemClickHandler(RawImage rawImage, AssetItem goodsItem)
    {
    }


    private void FillScrollView()
    {
        // Rebuilds the filter box for this category and for the private-tab state, and routes its
        // changes to ActionHandler before page 1 is requested.
        joinGoodsView.styleFilterBox.FillItem(WebConfigHelper.GetCategoryByAlias(this.brickType), joinGoodsView.privateTg.isOn, ActionHandler);
        APIHelper.GetAssetItems(WebConfigHelper.GetCategoryByAlias(this.brickType).Id, 1, 16, keyword, TransformFileter(filterDict), TransformFileter(stylefilterDict),
            spaceID, tag, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), brandId, brandsortid, (list, status) =>
            {
                switch (status)
                {
                    case HTTPStatus.OK:
                        if (list.Count == 0)
                        {
                            joinGoodsView.noText.gameObject.SetActive(true);
                        }
                        else
                        {
                            joinGoodsView.noText.gameObject.SetActive(false);
                        }
                        joinGoodsView.supScrollView.DestoryItem();
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, AssetItem>();
                        for (int i = 0; i < list.Items.Count; i++)
                        {
                            Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                        }
                        joinGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
                        break;
                }
            });
    }


    /// <summary>
    /// Filter box callback: brand, brand sort, tag and both filter maps replace the current ones,
    /// then page 1 of the active source (favourites or the catalogue) reloads.
    /// </summary>
    private void ActionHandler(int arg1, int arg2, int tagId, Dictionary<int, string> arg4, Dictionary<int, string> arg5)
    {
        brandId = arg1;
        brandsortid = arg2;
        tag = tagId;
        filterDict = arg4;
        stylefilterDict = arg5;
        if (!joinGoodsView.collectionTg.isOn)
        {
            FillScrollView();
        }
        else
        {
            Collect();
        }
    }

    private void BeginChangePage()
    {
        // The page number comes from the scroll view's CurPage. The filters are the same as
        // FillScrollView's, and the request always goes to GetAssetItems.
        APIHelper.GetAssetItems(WebConfigHelper.GetCategoryByAlias(brickType).Id, (view as JoinGoodsView).supScrollView.CurPage, 16, keyword, TransformFileter(filterDict), TransformFileter(stylefilterDict),
            spaceID, tag, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), brandId, brandsortid, (list, status) =>
            {
                switch (status)
                {
                    case HTTPStatus.OK:
                        if (list.Count != 0)
                        {
                            // Appends after the existing keys: with 16 items loaded, a 16-item
                            // page fills keys 16..31 and CurCount becomes 32. An empty page
                            // changes nothing.
                            int offset = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                            for (int i = 0; i < list.Items.Count; i++)
                            {
                                Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(offset + i, list.Items[i]);
                            }
                            joinGoodsView.supScrollView.CurCount = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                            joinGoodsView.supScrollView.AddNewInfo();
                        }
                        break;
                }
            });
    }
    /// <summary>
    /// Joins the map's values with "_" in enumeration order, then trims underscores from both ends.
    /// For example, {1:"a", 2:"b"} builds "a_b_" and returns "a_b"; an empty map returns "". The
    /// trim also strips underscores at the outer ends of the first and last values, and a null map
    /// throws.
    /// </summary>
    public string TransformFileter(Dictionary<int, string> fileDict)
    {
        string aa = string.Empty;
        foreach (string info in fileDict.Values)
        {
            aa += info + "_";
        }
        return aa.Trim('_');

    }
    public override void DestroyView(Action callback = null)
    {
        // Listeners are detached only while a view exists; base.DestroyView runs either way.
        if (view != null)
        {
            for (int i = 0; i < toggleList.Count; i++)
            {
                toggleList[i].onValueChanged.RemoveListener(ToggleClick);
            }
        }
        base.DestroyView(callback);
    }
}
