/*
 * Drives the material library browser. SetView wires the view's toggles, filter button, drop box,
 * search box and paged scroll view. InitInfo then builds the category drop box and the wrapping
 * style-tag panel and loads page 1. Every filter path (drop box, style tag, keyword, type, brand)
 * writes the query into the MaterialModuleModel singleton and reloads page 1: the scroll view is
 * cleared, old thumbnails are released, and AssetItemDict is rebuilt with keys 0..n-1. Later pages
 * reuse the query stored in the model and append to that dictionary, which FillItemHandler reads
 * by scroll index.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MaterialModuleController : UIController
{
    /// <summary>
    /// Texts of the style tags, kept so that a click can reset every tag except the chosen one to
    /// oldColor.
    /// </summary>
    private List<Text> styleTextList;
    MaterialModuleView materialModuleView;
    /// <summary>
    /// Gap in pixels between style tags, both across a row and between rows; it is also added as
    /// bottom padding of the style panel.
    /// </summary>
    float spaceing = 30f;
    public MaterialModuleController():base(UIType.MaterialModuleView, UILayer.Middle, UIDepth.Forward)
    {
    }
    public override void PassValue(object[] args)
    {
        base.PassValue(args);
    }
    protected override void SetView()
    {
        materialModuleView = view as MaterialModuleView;
        materialModuleView.publicTg.onValueChanged.AddListener(PublicTgChanged);
        materialModuleView.privateTg.onValueChanged.AddListener(PrivateTgChanged);
        materialModuleView.collectionTg.onValueChanged.AddListener(CollectTgChanged);
        materialModuleView.screenBtn.onClick.AddListener(ScreenBtnClick);
        // These scroll-view delegates are assigned before InitInfo issues the first request.
        materialModuleView.supScrollView.FillItem = FillItemHandler;
        materialModuleView.supScrollView.BeginChangePage = SupScrollBeginChangePage;
        materialModuleView.searchInfoBox.FillInfo(KeyWordHandler, TypeHandler, BrandHandler, "素材");
        InitInfo();
    }
    private void KeyWordHandler(string value)
    {
        // -1 for type and brand is the same id the drop box's 全部 entry carries, so a keyword
        // search spans all categories and brands.
        GetAssetItems(value, -1, -1);
    }
    private void TypeHandler(int value)
    {
        GetAssetItems(string.Empty, value, -1);
    }
    private void BrandHandler(int value)
    {
        GetAssetItems(string.Empty, -1, value);
    }
    private void CollectTgChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("收藏点击");
        }
    }
    private void PrivateTgChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("私有库点击");
        }
    }

    void PublicTgChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("公有库点击");
        }
    }
    void InitInfo()
    {
        // One category list feeds both the style tags and the drop box, so tag ids and drop box
        // ids match. For 3 categories the drop box gets 4 entries: 全部 with id -1 first, then each
        // category in list order.
        List<Category> cateList = WebConfigHelper.GetCategoriesByLibraryType(LibraryType.Material);
        LoadStylePanel(cateList);
        materialModuleView.dropBox.isOpenBtn = false;
         materialModuleView.dropBox.selectObjAction=SelectObjHandler;
        DropBoxItemInfo all = new DropBoxItemInfo();
        all.id = -1;
        all.name = "全部";
        List<DropBoxItemInfo> items = new List<DropBoxItemInfo>();
        items.Add(all);
        for (int i = 0; i < cateList.Count; i++)
        {
            DropBoxItemInfo cate = new DropBoxItemInfo();
            cate.id = cateList[i].Id;
            cate.name = cateList[i].Name;
            items.Add(cate);
        }
        materialModuleView.dropBox.FillItem(items);
        GetAssetItems();
    }
    void SelectObjHandler(int id,string name)
    {
        // Only the category changes here; the parameterless GetAssetItems clears keyword and brand
        // before reloading.
        Singleton<MaterialModuleModel>.Instance.id = id;
        GetAssetItems();
    }
    void ScreenBtnClick()
    {
        // Toggles the style panel: the button is blue while the panel is shown and white while it
        // is hidden. StyleItemClick also turns it white when it closes the panel.
        if (materialModuleView.stylePanel.gameObject.activeSelf)
        {
            materialModuleView.stylePanel.gameObject.SetActive(false);
            materialModuleView.screenBtn.GetComponent<Image>().color = Color.white;
        }
        else
        {
            materialModuleView.stylePanel.gameObject.SetActive(true);
            materialModuleView.screenBtn.GetComponent<Image>().color = Color.blue;
        }
    }

    /// <summary>
    /// Reloads page 1 of the model's category (id), dropping a search's keyword and brand.
    /// </summary>
    private void GetAssetItems()
    {
        Singleton<MaterialModuleModel>.Instance.keyword = string.Empty;
        Singleton<MaterialModuleModel>.Instance.brandId = -1;
        Singleton<MaterialModuleModel>.Instance.GetAssetItems(1, (assetItems) =>
        {
            // Old items are destroyed and their thumbnails released before AssetItemDict is
            // replaced, because ReleaseTexture walks the current dictionary; in the reverse order
            // the old textures would no longer be reachable through it.
            materialModuleView.supScrollView.DestoryItem();
            Singleton<MaterialModuleModel>.Instance.ReleaseTexture();
            Singleton<MaterialModuleModel>.Instance.AssetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                // Keys 0..n-1 are scroll positions, matching the index that FillItemHandler
                // receives.
                Singleton<MaterialModuleModel>.Instance.AssetItemDict.Add(i, assetItems.Items[i]);
            }
            // Passes assetItems.Count along with the number of items actually on this page.
            materialModuleView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);
        });
    }
    private void GetAssetItems(string keyword,int type,int brand)
    {
        // The search is kept in the model, so later pages (SupScrollBeginChangePage) follow it.
        Singleton<MaterialModuleModel>.Instance.id = type;
        Singleton<MaterialModuleModel>.Instance.keyword = keyword;
        Singleton<MaterialModuleModel>.Instance.brandId = brand;
        // 获取素材数据
        Singleton<MaterialModuleModel>.Instance.GetAssetItems(type, 1, 32, keyword, string.Empty,string.Empty,string.Empty,0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Material),brand,-1, (assetItems) =>
        {
            // Page 1 is requested with size 32, the same as the model's pageSize, so later pages
            // from SupScrollBeginChangePage line up with it. The handling below matches the
            // parameterless overload.
            materialModuleView.supScrollView.DestoryItem();
            Singleton<MaterialModuleModel>.Instance.ReleaseTexture();
            Singleton<MaterialModuleModel>.Instance.AssetItemDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < assetItems.Items.Count; i++)
            {
                Singleton<MaterialModuleModel>.Instance.AssetItemDict.Add(i, assetItems.Items[i]);
            }
            materialModuleView.supScrollView.FillCurScrollView(assetItems.Count, assetItems.Items.Count);
        });
    }

    /// <summary>
    /// Lays out one tag per category from left to right and wraps to a new row when a tag would
    /// pass the panel's width. Example with panel width 300, tag height 40 and widths 100, 120, 90:
    /// the first two land at x 16 and 146 on y -20. The third would need 296+90=386 &gt; 300, so it
    /// wraps to x 16, y -20-40-30=-90, and the panel height becomes 90+40+30=160.
    /// </summary>
    private void LoadStylePanel(List<Category> categoriesByLibraryType)
    {
        styleTextList = new List<Text>();
        float posX = 16;
        float posY = -20;
        // The final panel height uses the template's height, while each tag's width is set to its
        // text's preferred width.
        float heigth = materialModuleView.item.GetComponent<RectTransform>().sizeDelta.y;
        for (int i = 0; i < categoriesByLibraryType.Count; i++)
        {
            Transform item = GameObject.Instantiate(materialModuleView.item, materialModuleView.stylePanel);          
            Text styleText = item.Find("Text").GetComponent<Text>();
            styleText.text = categoriesByLibraryType[i].Name;
            // The category id is stored in the object name, and StyleItemClick parses it back with
            // int.Parse.
            item.name = categoriesByLibraryType[i].Id.ToString();
            RectTransform itemRect = item.GetComponent<RectTransform>();
            itemRect.sizeDelta = new Vector2(styleText.preferredWidth, itemRect.sizeDelta.y);
            if(posX+itemRect.sizeDelta.x > materialModuleView.stylePanel.sizeDelta.x)
            {
                posY =posY-itemRect.sizeDelta.y-spaceing;//换行;
                posX = 16;//回到起始位置
            }
            itemRect.anchoredPosition = new Vector2(posX, posY);//加上偏移量
            posX += itemRect.sizeDelta.x + spaceing;//下一个item框位置基于上一个item框位置的偏移量
             UIClickListener.Get(item.gameObject).ClickHandler=StyleItemClick;//UI事件
            styleTextList.Add(styleText);
        }
        materialModuleView.stylePanel.sizeDelta = new Vector2(materialModuleView.stylePanel.sizeDelta.x, -posY + heigth+spaceing);
    }


    private void StyleItemClick(GameObject obj)
    {
        Debug.Log("当前点击的款式:" + obj.name);
        //改变颜色
        Text curText = obj.transform.Find("Text").GetComponent<Text>();
        curText.color =materialModuleView.selectColor;
        ChangeTextColor(curText);
        //过滤条件
        Singleton<MaterialModuleModel>.Instance.id = int.Parse(obj.name);
        GetAssetItems();
        materialModuleView.stylePanel.gameObject.SetActive(false);
        materialModuleView.screenBtn.gameObject.GetComponent<Image>().color = Color.white;
    }

    private void ChangeTextColor(Text text)
    {
        for (int i = 0; i < styleTextList.Count; i++)
        {
            // The comparison is by reference, so only the clicked Text keeps selectColor.
            if (styleTextList[i]!=text)
            {
                styleTextList[i].color = materialModuleView.oldColor;
            }
        }
    }
    /// <summary>
    /// 分页加载下一个页面之前
    /// </summary>
    void SupScrollBeginChangePage()
    {
        // Uses the category, keyword and brand stored in the model, so paging follows the last
        // search or filter. A page with no items changes nothing.
        Singleton<MaterialModuleModel>.Instance.GetAssetItems(materialModuleView.supScrollView.CurPage, (list) =>
        {
            if (list.Items.Count == 0)
            {
                return;
            }
            int partCount = Singleton<MaterialModuleModel>.Instance.AssetItemDict.Count;
            for (int i = 0; i < list.Items.Count; i++)
            {
                // New keys continue after the existing ones: with 32 entries, a second page of 32
                // gets keys 32..63.
                Singleton<MaterialModuleModel>.Instance.AssetItemDict.Add(partCount + i, list.Items[i]);
            }
            materialModuleView.supScrollView.CurCount = Singleton<MaterialModuleModel>.Instance.AssetItemDict.Count;
            materialModuleView.supScrollView.AddNewInfo();
        });
    }
    void FillItemHandler(int index, Transform tra)
    {
        //拿到item
        MaterialModuleItem item = tra.GetComponent<MaterialModuleItem>();
        // An index whose page has not arrived yet leaves the item as it is.
        if (Singleton<MaterialModuleModel>.Instance.AssetItemDict.ContainsKey(index))
        {
            item.FillItem(Singleton<MaterialModuleModel>.Instance.AssetItemDict[index], index, false, false, OpenInfoViewAction);
        }
    }
}
