/*
 * Drives a paged library panel for hydropower assets. It builds one toggle per category from
 * WebConfigHelper. A category, keyword or brand choice requests page 1 of 24 items through
 * UpdateScrollView, rebuilds assetItemDict from index 0 and resets the scroll view. When the
 * scroll view asks for another page, SupScrollBeginChangePage repeats the last query from curId,
 * curKeyword and curBrandId and appends the results after the existing keys. FillItemHandler reads
 * items by row index, so assetItemDict and the scroll view's counts must stay in step.
 */
using DG.Tweening;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaterElectricityLibraryController : UIController
{
    /// <summary>
    /// Category of the current listing. SupScrollBeginChangePage reads it together with
    /// curKeyword and curBrandId, so later pages follow the current query.
    /// </summary>
    private int curId;
    private string curKeyword = string.Empty;
    /// <summary>
    /// -1 means no brand filter. Any other value makes paging query by this brand with category -1.
    /// </summary>
    private int curBrandId = -1;
    /// <summary>
    /// Records whether the panel is slid in. CloseBtnClickHandler flips it after starting each
    /// tween.
    /// </summary>
    private bool isShow = false;
    private WaterElectricityLibraryView waterElectricityLibraryView;
    /// <summary>
    /// Maps a scroll row index to a loaded item. Keys run from 0 without gaps, because the reset
    /// callbacks and the paging append both number items consecutively.
    /// </summary>
    private Dictionary<int, AssetItem> assetItemDict = new Dictionary<int, AssetItem>();
    public WaterElectricityLibraryController() : base(UIType.WaterElectricityLibraryView, UILayer.Back, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            isShow = true;
            waterElectricityLibraryView = View as WaterElectricityLibraryView;
            waterElectricityLibraryView.searchInfoBox.FillInfo(KeywordHandler, TypeHandler, BrandHandler, "素材");
            waterElectricityLibraryView.closeBtn.onClick.AddListener(CloseBtnClickHandler);
            waterElectricityLibraryView.supScrollView.FillItem = FillItemHandler;
            waterElectricityLibraryView.supScrollView.BeginChangePage = SupScrollBeginChangePage;
            // This guard also ensures that index 0 exists for the curId assignment and the first
            // load below.
            if (WebConfigHelper.HydropowerCategorys != null && WebConfigHelper.HydropowerCategorys.Count > 0)
            {
                foreach (Category category in WebConfigHelper.HydropowerCategorys)
                {
                    CreaeteOneItem(category);
                }
                if (waterElectricityLibraryView.leftPanel.childCount > 0)
                {
                    // Only the first toggle is switched on. curId and the first request are set
                    // directly below from the same first category.
                    waterElectricityLibraryView.leftPanel.GetChild(0).GetComponent<Toggle>().isOn = true;
                }
                    
                curId = WebConfigHelper.HydropowerCategorys[0].Id;
                RefreshScrollView(WebConfigHelper.HydropowerCategorys[0].Id);
            }
        }
    }

    private void KeywordHandler(string keyword)
    {
        // An empty keyword is ignored, so clearing the search box leaves the listing and the
        // stored query unchanged.
        if (string.IsNullOrEmpty(keyword))
        {
            return;
        }
        else
        {
              curKeyword = keyword;
              // curId is kept so the keyword search stays inside the selected category, while any
              // brand filter is dropped.
              curBrandId = -1;
              UpdateScrollView(curId, 1, 24, keyword, -1, (AssetItems assetItems) =>
              {
              assetItemDict = new Dictionary<int, AssetItem>();
              for (int i = 0; i < assetItems.Items.Count; i++)
              {
                  assetItemDict.Add(i, assetItems.Items[i]);
              }

              // The first argument is the server's total Count and the second is the number of
              // items on this page, for example 60 and 24.
              waterElectricityLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);

              // The empty notice depends on the total Count, not on the items returned for this
              // page.
              if (assetItems.Count == 0)
              {
                  waterElectricityLibraryView.noText.gameObject.SetActive(true);
              }
              else
              {
                  waterElectricityLibraryView.noText.gameObject.SetActive(false);
              }
              });
        }
    }

    private void TypeHandler(int id)
    {
        curId = id;
        curKeyword = string.Empty;
        curBrandId = -1;
        UpdateScrollView(id, 1, 24, string.Empty, -1, (AssetItems assetItems) =>
        {
            assetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                assetItemDict.Add(i, assetItems.Items[i]);
            }

            waterElectricityLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);

            if (assetItems.Count == 0)
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(false);
            }
        });
    }

    private void BrandHandler(int id)
    {
        curKeyword = string.Empty;
        curBrandId = id;
        // Category -1 lifts the category limit for the brand search. curId stays stored, and
        // paging also sends -1 while curBrandId is set.
        UpdateScrollView(-1, 1, 24, string.Empty, id, (AssetItems assetItems) =>
        {
            assetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                assetItemDict.Add(i, assetItems.Items[i]);
            }

            waterElectricityLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);

            if (assetItems.Count == 0)
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(false);
            }
        });
    }

    private void CloseBtnClickHandler()
    {
        RectTransform rect = waterElectricityLibraryView.GetComponent<RectTransform>();
        if (isShow)
        {
            // Slides the panel left by its own width over 0.5 seconds. The next click tweens the
            // anchor back to x = 0.
            rect.DOAnchorPosX(-rect.sizeDelta.x, 0.5f).Play();
        }
        else
        {
            rect.DOAnchorPosX(0, 0.5f).Play();
        }
        isShow = !isShow;
    }

    private GameObject CreaeteOneItem(Category category)
    {
        Transform temp = waterElectricityLibraryView.oneItem;
        Transform itemTransform = GameObject.Instantiate(temp, waterElectricityLibraryView.leftPanel);
        // The name carries the category id for LeftPanelItemClick to parse back. For example, Id 7
        // becomes "7" and then 7 again.
        itemTransform.name = category.Id.ToString();
        UIClickListener.Get(itemTransform.gameObject).ClickHandler = LeftPanelItemClick;
        itemTransform.transform.Find("Label").GetComponent<Text>().text = category.Name;
        itemTransform.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
        return itemTransform.gameObject;
    }

    private void LeftPanelItemClick(GameObject obj)
    {
        // A click that leaves the toggle off sends no request.
        if (obj.GetComponent<Toggle>().isOn)
        {
            curId = int.Parse(obj.name);
            RefreshScrollView(int.Parse(obj.name));
        }
    }

    private void RefreshScrollView(int id)
    {
        curKeyword = string.Empty;
        curBrandId = -1;
        UpdateScrollView(id, 1, 24, string.Empty, -1, (AssetItems assetItems) =>
        {
            assetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                assetItemDict.Add(i, assetItems.Items[i]);
            }

            waterElectricityLibraryView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);

            if (assetItems.Count == 0)
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(true);
            }
            else
            {
                waterElectricityLibraryView.noText.gameObject.SetActive(false);
            }
        });
    }

    private void UpdateScrollView(int id, int page, int pagesize, string keyword, int brandId, System.Action<AssetItems> AssetItemCallBack)
    {
        // All other filter arguments are fixed to empty or -1. On any status other than OK the
        // callback is skipped, so the list, dictionary and noText keep their previous state.
        APIHelper.GetAssetItems(id, page, pagesize, keyword, string.Empty, string.Empty, string.Empty, -1, string.Empty, -1, brandId, -1, (AssetItems assetItems, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                AssetItemCallBack(assetItems);
            }
        });
    }

    private void FillItemHandler(int index, Transform tra)
    {
        WaterElectricityItem waterElectricityItem = tra.GetComponent<WaterElectricityItem>();
        // Rows whose index has not been loaded yet are left as they are.
        if (assetItemDict.ContainsKey(index))
        {
            waterElectricityItem.FillItem(assetItemDict[index], index, OpenInfoViewAction);
        }
    }

    private void SupScrollBeginChangePage()
    {
        // Repeats the stored query for the scroll view's current page, using category -1 whenever
        // a brand filter is active, as BrandHandler does.
        UpdateScrollView(curBrandId == -1 ? curId : -1, waterElectricityLibraryView.supScrollView.CurPage, 24, curKeyword, curBrandId, assetItems =>
        {
            // An empty page returns without touching CurCount, so the scroll view keeps its last
            // count.
            if (assetItems.Items.Count == 0)
            {
                return;
            }

            // New keys continue after the existing ones. With 24 loaded and 24 returned, keys 24
            // to 47 are added and CurCount becomes 48.
            int count = assetItemDict.Count;
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                assetItemDict.Add(count + i, assetItems.Items[i]);
            }

            waterElectricityLibraryView.supScrollView.CurCount = assetItemDict.Count;
            waterElectricityLibraryView.supScrollView.AddNewInfo();
        });
    }

    private void OpenInfoViewAction(GameObject obj, AssetItem item, bool isDown)
    {
        waterElectricityLibraryView.Info.FillInfo(obj, item, isDown);
    }
}
