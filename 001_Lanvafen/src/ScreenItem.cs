/*
 * Builds one filter group of a style filter panel: a heading over a wrapping grid of toggles made
 * from a category attribute's options, from brands or from tags, and writes each choice into the
 * shared StyleFilterBox. Awake must run first to find the template toggles and the row height.
 * FillInfo then places toggles with a shared cursor that wraps to a new row when the content width
 * would be exceeded, and sizes the item. Turning a brand on fills the nested BrandContent with
 * that brand's sorts and pushes later rows down, and ClearData moves them back. Selection handlers
 * recolour labels and update the box's dictionaries or ids.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class ScreenItem : MonoBehaviour
{
    public Text text;
    public RectTransform content;
    public RectTransform brandContent;
    public Toggle toggle;
    public Toggle toggle2;
    /// <summary>
    /// Row height read from the plain template toggle in Awake; used for every toggle, colour
    /// toggles included, and in each content height.
    /// </summary>
    private float tgHight;
    /// <summary>
    /// Gap, in sizeDelta units, between toggles in a row and between rows.
    /// </summary>
    private float spacing = 30;
    /// <summary>
    /// Layout cursor for the next toggle in content. On each new row x returns to 38 and y falls by
    /// one row height plus spacing. Nothing here resets it, so later calls append after earlier
    /// toggles.
    /// </summary>
    private float curTgPosition_x = 38;
    private float curTgPosition_y = 0;
    /// <summary>
    /// Height above content, added to the item's own height in SetContentSize and ClearData.
    /// </summary>
    private float topHight = 52;
    public CategoryAttribute categoryAttribute;
    public List<Brand> brandList;
    /// <summary>
    /// 0 means the group lists brands; 1 writes choices to filterDict and 2 to stylefilterDict,
    /// keyed by the attribute Id.
    /// </summary>
    public int type;
    /// <summary>
    /// Snapshot of the toggles under content, refreshed by FillInfo and GetTagchildItem. The
    /// handlers scan it because onValueChanged passes only the new state, not the toggle that
    /// changed.
    /// </summary>
    public Toggle[] toggleList;
    /// <summary>
    /// Toggles for the sorts of the brand now shown, rebuilt by SetBrandContent.
    /// </summary>
    public Toggle[] brandToggleList;
    public Toggle[] tagTgList;
    /// <summary>
    /// Brands by Id, so the id parsed from a clicked toggle's name can find the brand whose sorts
    /// are shown.
    /// </summary>
    public Dictionary<int, Brand> brandDict;
    public StyleFilterBox styleFilterBox;
    /// <summary>
    /// Separate cursor for sort toggles inside brandContent, reset to (38, -20) by ClearData.
    /// </summary>
    private float curBrandTgPosition_x = 38;
    private float curBrandTgPosition_y = -20;
    /// <summary>
    /// Toggles moved down to make room for brandContent, kept so ClearData can lift them back by
    /// the same height.
    /// </summary>
    private List<GameObject> oldObj = new List<GameObject>();
    public void Awake()
    {
        // Children are found by path; Find returns null for a missing path, so the GetComponent
        // call after it throws. The layout methods depend on these fields.
        text = transform.Find("Text").GetComponent<Text>();
        content = transform.Find("Content") as RectTransform;
        brandContent = content.Find("BrandContent") as RectTransform;
        toggle = transform.Find("Template/Toggle").GetComponent<Toggle>();
        toggle2 = transform.Find("Template2/Toggle").GetComponent<Toggle>();
        tgHight = (toggle.transform as RectTransform).sizeDelta.y;
    }

    /// <summary>
    /// 输入筛选分类的数据
    /// </summary>
    /// <param name="categoryAttribute">分类</param>
    /// <param name="type">类型 大家与小家</param>
    /// <param name="styleFilterBox">盒子本身</param>
    /// <param name="brandList">品牌的数组</param>
    public void FillInfo(CategoryAttribute categoryAttribute,List<Brand> brandList, int type, StyleFilterBox styleFilterBox)
    {
        // Stored before building because the toggle handlers read styleFilterBox, type and
        // categoryAttribute later.
        this.styleFilterBox = styleFilterBox;
        this.brandList = brandList;
        this.type = type;
        this.categoryAttribute = categoryAttribute;
        // Type 0 builds brand toggles under a fixed heading; any other type builds the attribute's
        // options under the attribute's name.
        if (type != 0)
        {
            text.text = categoryAttribute.Name;
            GetScreenChildItem();
        }
        else
        {
            text.text = "品牌";
            brandDict = new Dictionary<int, Brand>();
            GetBrandScreenChildItem();
        }
       
        text.gameObject.AddComponent<LanguageItem>();
        // Collected after the toggles exist so the selection handlers can scan them.
        toggleList = content.GetComponentsInChildren<Toggle>();
        SetContentSize();
    }

    public void FillStyleFileterBox(StyleFilterBox styleFilterBox)
    {
        this.styleFilterBox = styleFilterBox;
    }

    /// <summary>
    /// Assigning isOn false fires onValueChanged for toggles that were on, so the same handlers as
    /// a user click also clear their filter entries.
    /// </summary>
    public void ClearTgSelected()
    {
        foreach (var item in toggleList)
        {
            item.isOn = false;
            item.transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.noThridSelectColor;
        }
    }

    private void GetScreenChildItem()
    {
        // Options of the attribute whose Alias is "ColorsSeries" use the second template, which
        // carries a colour swatch.
        if (categoryAttribute.Alias == "ColorsSeries")
        {
            foreach (var item in categoryAttribute.Options)
            {
                ChangeItemRect2(item);
            }
        }
        else
        {
            foreach (var item in categoryAttribute.Options)
            {
                ChangeItemRect(item.Id.ToString(), item.Name);
            }
        }
    }

    private void GetBrandScreenChildItem()
    {
        foreach (var item in brandList)
        {
            // Dictionary.Add throws if two brands share an Id.
            brandDict.Add(item.Id, item);
            ChangeItemRect(item.Id.ToString(), item.Name);
        }
    }

    public void GetTagchildItem(Action action)
    {
        // The tags arrive in a callback and are placed with the same cursor, so they follow any
        // existing toggles. The action runs only after layout and sizing are done.
        Singleton<TagManager>.Instance.GetTags(0, (taglist) =>
                {
                    foreach (var item in taglist)
                    {
                        Toggle tg = UnityEngine.Object.Instantiate(toggle, content);
                        tg.name = item.Id.ToString();
                        Text tgLb = tg.transform.Find("Label").GetComponent<Text>();
                        tgLb.text = item.Name;
                        tgLb.gameObject.AddComponent<LanguageItem>();
                        (tg.transform as RectTransform).sizeDelta = new Vector2(tgLb.preferredWidth, tgHight);
                        RectTransform rect = tg.transform as RectTransform;
                        rect.sizeDelta = new Vector2(tgLb.preferredWidth,rect.sizeDelta.y);
                        if (this.curTgPosition_x + rect.sizeDelta.x + spacing > content.sizeDelta.x)
                        {
                            this.curTgPosition_x = 38;
                            this.curTgPosition_y -= rect.sizeDelta.y + spacing;
                        }
                        rect.anchoredPosition = new Vector2(curTgPosition_x, curTgPosition_y);
                        this.curTgPosition_x = rect.anchoredPosition.x + rect.sizeDelta.x + spacing;
                        tg.onValueChanged.AddListener(TagTgChanged);
                        UIClickListener.Get(tg.gameObject).MouseEnterHandler = ScreenMouseEnter;
                        UIClickListener.Get(tg.gameObject).MouseExitHandler = ScreenMouseExit;
                    }
                    // Re-read so TagTgChanged and ClearTgSelected see the new tag toggles.
                    toggleList = content.GetComponentsInChildren<Toggle>();
                    SetContentSize();
                    action();
                });
    }

    /// <summary>
    /// On turn-on, every toggle is recoloured and tagID gets the id parsed from the name of the
    /// last toggle found on; null entries are skipped. Turning a toggle off sets tagID to -1.
    /// </summary>
    private void TagTgChanged(bool isTrue)
    {
        if (isTrue)
        {
            for (int i = 0; i < toggleList.Length; i++)
            {
                if (toggleList[i] == null)
                {
                    continue;
                }
                if (toggleList[i].isOn)
                {
                    toggleList[i].transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.thridSelectColor;
                    styleFilterBox.tagID = int.Parse(toggleList[i].name);
                }
                else
                {
                    toggleList[i].transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.noThridSelectColor;
                }
            }

        }
        else
        {
            styleFilterBox.tagID = -1;
        }
    }



    private void ChangeItemRect2(AttributeOption item)
    {
        Toggle tg = UnityEngine.Object.Instantiate(toggle2, content);
        tg.name = item.Id.ToString();
        Text tgLb = tg.transform.Find("Label").GetComponent<Text>();
        tgLb.text = item.Name;
        Color c;
        // The option's Alias holds an HTML colour string, parsed for the swatch image.
        ColorUtility.TryParseHtmlString(item.Alias,out c);
        tg.transform.Find("ColorImg").GetComponent<Image>().color = c;
        tgLb.gameObject.AddComponent<LanguageItem>();
        (tg.transform as RectTransform).sizeDelta = new Vector2(tgLb.preferredWidth + 32, tgHight);
        RectTransform rect = tg.transform as RectTransform;
        rect.sizeDelta = new Vector2(tgLb.preferredWidth + 32, rect.sizeDelta.y);
        if (this.curTgPosition_x + rect.sizeDelta.x + spacing > content.sizeDelta.x)
        {
            this.curTgPosition_x = 38;
            this.curTgPosition_y -= rect.sizeDelta.y + spacing;
        }
        rect.anchoredPosition = new Vector2(curTgPosition_x, curTgPosition_y);
        this.curTgPosition_x = rect.anchoredPosition.x + rect.sizeDelta.x + spacing;
        tg.onValueChanged.AddListener(TgValueChanged);
        UIClickListener.Get(tg.gameObject).MouseEnterHandler = ScreenMouseEnter;
        UIClickListener.Get(tg.gameObject).MouseExitHandler = ScreenMouseExit;
    }
    /// <summary>
    /// Instantiates a plain toggle named by id, so the handlers can parse the id back from the
    /// name, then sizes it to its label and places it at the cursor.
    /// </summary>
    private void ChangeItemRect(string id,string name)
    {
        Toggle tg = UnityEngine.Object.Instantiate(toggle, content);
        tg.name = id;
        Text tgLb = tg.transform.Find("Label").GetComponent<Text>();
        tgLb.text = name;
        tgLb.gameObject.AddComponent<LanguageItem>();
        (tg.transform as RectTransform).sizeDelta = new Vector2(tgLb.preferredWidth, tgHight);
        RectTransform rect = tg.transform as RectTransform;
        rect.sizeDelta = new Vector2(tgLb.preferredWidth, rect.sizeDelta.y);
        // Example with spacing 30 and content width 400. At cursor x 38, width 100 gives 168, so
        // it is placed at 38 and x becomes 168. Width 200 then gives 398, placed at 168, and x
        // becomes 398. Width 50 gives 478 > 400, so x resets to 38 and y drops by tgHight + 30
        // before placing.
        if (this.curTgPosition_x + rect.sizeDelta.x + spacing > content.sizeDelta.x)
        {
            
            this.curTgPosition_x = 38;
            this.curTgPosition_y -= rect.sizeDelta.y + spacing;
        }
        rect.anchoredPosition = new Vector2(curTgPosition_x, curTgPosition_y);
        this.curTgPosition_x = rect.anchoredPosition.x + rect.sizeDelta.x + spacing;
        tg.onValueChanged.AddListener(TgValueChanged);
        UIClickListener.Get(tg.gameObject).MouseEnterHandler = ScreenMouseEnter;
        UIClickListener.Get(tg.gameObject).MouseExitHandler = ScreenMouseExit;
    }

    /// <summary>
    /// Same layout as ChangeItemRect but inside brandContent, with its own cursor and width. The
    /// toggle joins the block's ToggleGroup, hovers blue and reports to BrandItemChanged.
    /// </summary>
    private void ChangeBrandItemRect(string id, string name)
    {
        Toggle tg = UnityEngine.Object.Instantiate(toggle, brandContent);
        tg.name = id;
        tg.group = brandContent.GetComponent<ToggleGroup>();
        Text tgLb = tg.transform.Find("Label").GetComponent<Text>();
        tgLb.text = name;
        tgLb.gameObject.AddComponent<LanguageItem>();
        (tg.transform as RectTransform).sizeDelta = new Vector2(tgLb.preferredWidth, tgHight);
        RectTransform rect = tg.transform as RectTransform;
        rect.sizeDelta = new Vector2(tgLb.preferredWidth, rect.sizeDelta.y);
        if (this.curBrandTgPosition_x + rect.sizeDelta.x + spacing > brandContent.sizeDelta.x)
        {

            this.curBrandTgPosition_x = 38;
            this.curBrandTgPosition_y -= rect.sizeDelta.y + spacing;
        }
        rect.anchoredPosition = new Vector2(curBrandTgPosition_x, curBrandTgPosition_y);
        this.curBrandTgPosition_x = rect.anchoredPosition.x + rect.sizeDelta.x + spacing;
        tg.onValueChanged.AddListener(BrandItemChanged);
        UIClickListener.Get(tg.gameObject).MouseEnterHandler = (obj) => { obj.gameObject.transform.Find("Label").GetComponent<Text>().color = new Color(80 / 255f, 155 / 255f, 1f); };
        UIClickListener.Get(tg.gameObject).MouseExitHandler = ScreenMouseExit;
    }

    /// <summary>
    /// Turning a sort on colours the toggles that are on in blue and the rest plain, and stores the
    /// parsed sort id in brandsortID. Turning one off sets brandsortID to -1.
    /// </summary>
    private void BrandItemChanged(bool isTrue)
    {
        if (isTrue)
        {
            for (int i = 0; i < brandToggleList.Length; i++)
            {
                if (brandToggleList[i] == null)
                {
                    continue;
                }
                if (brandToggleList[i].isOn)
                {
                    brandToggleList[i].transform.Find("Label").GetComponent<Text>().color = new Color(80 / 255f, 155 / 255f, 1f);
                    styleFilterBox.brandsortID = int.Parse(brandToggleList[i].name);
                }
                else
                {
                    brandToggleList[i].transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.noThridSelectColor;
                }
            }

        }
        else
        {
            styleFilterBox.brandsortID = -1;
        }
    }

    /// <summary>
    /// Restores the plain colour when the pointer leaves, unless the toggle is on, so a selected
    /// label keeps its highlight.
    /// </summary>
    private void ScreenMouseExit(GameObject obj)
    {
        if (!obj.GetComponent<Toggle>().isOn)
        {
            obj.transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.noThridSelectColor;
        }
    }

    private void ScreenMouseEnter(GameObject obj)
    {
        obj.transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.thridSelectColor;
    }
    /// <summary>
    /// Scans toggleList for toggles that are on, since the event carries only the new state.
    /// </summary>
    private void TgValueChanged(bool isTrue)
    {
        if (isTrue)
        {
            
            for (int i = 0; i < toggleList.Length; i++)
            {
                if (toggleList[i].isOn)
                {
                    toggleList[i].transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.thridSelectColor;

                    if (type != 0)
                    {
                        switch (type)
                        {
                            case 1:
                                // An existing key is overwritten and the method returns at once; a
                                // missing key is added and the loop goes on.
                                if (styleFilterBox.filterDict.ContainsKey(categoryAttribute.Id))
                                {
                                    styleFilterBox.filterDict[categoryAttribute.Id] = toggleList[i].name;
                                    return;
                                }
                                styleFilterBox.filterDict.Add(categoryAttribute.Id, toggleList[i].name);
                                break;
                            case 2:
                                if (styleFilterBox.stylefilterDict.ContainsKey(categoryAttribute.Id))
                                {
                                    styleFilterBox.stylefilterDict[categoryAttribute.Id] = toggleList[i].name;
                                    return;
                                }
                                styleFilterBox.stylefilterDict.Add(categoryAttribute.Id, toggleList[i].name);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        //点击的是品牌
                        styleFilterBox.brandsortID = -1;
                        // The brand id is parsed from the toggle name, then the sort block is
                        // shown and filled below the clicked toggle at index i.
                        styleFilterBox.brandID = int.Parse(toggleList[i].name);
                        brandContent.gameObject.SetActive(true);
                        SetBrandContent(i, toggleList[i].gameObject, brandDict[styleFilterBox.brandID]);
                    }
                }
                else
                {
                    toggleList[i].transform.Find("Label").GetComponent<Text>().color = Singleton<MaterialLibraryModel>.Instance.noThridSelectColor;
                }
            }

        }
        else
        {
            // Turning off removes this attribute's entry. For brands it sets the id to 0 and the
            // sort to -1, removes the sort block and asks the box to refresh.
            if (type != 0)
            {
                switch (type)
                {
                    case 1:
                        if (styleFilterBox.filterDict.ContainsKey(categoryAttribute.Id))
                        {
                            styleFilterBox.filterDict.Remove(categoryAttribute.Id);
                        }
                        break;
                    case 2:
                        if (styleFilterBox.stylefilterDict.ContainsKey(categoryAttribute.Id))
                        {
                            styleFilterBox.stylefilterDict.Remove(categoryAttribute.Id);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                    styleFilterBox.brandID = 0;
                    styleFilterBox.brandsortID = -1;
                    ClearData();
                    brandContent.gameObject.SetActive(false);
                    styleFilterBox.UpdateStyleFilterBoxContent();
            }
            //取消品牌选择 应该把二级选项变为隐藏
        }
    }

    /// <summary>
    /// 设置品牌二级选项
    /// </summary>
    /// <param name="brand"></param>
    private void SetBrandContent(int index, GameObject obj, Brand brand)
    {
        // ClearData first undoes the previous brand's block: shifted rows move back, the brand
        // cursor resets and old sort toggles are destroyed.
        ClearData();
        // With no sorts, the block stays at height 0 from ClearData and only a refresh is
        // requested.
        if (brand.Sorts.Count == 0)
        {
            styleFilterBox.UpdateStyleFilterBoxContent();
            return;
        }
        foreach (var item in brand.Sorts)
        {
           
            ChangeBrandItemRect(item.Id.ToString(), item.Name);
        }

        brandToggleList = brandContent.GetComponentsInChildren<Toggle>();

        // Example with tgHight 30: one row of sorts leaves the cursor y at -20, so the block
        // height is 20 + 30 + 30 = 80. It sits 10 below the bottom of the clicked toggle.
        brandContent.sizeDelta = new Vector2(brandContent.sizeDelta.x, -curBrandTgPosition_y + tgHight + spacing);
        brandContent.anchoredPosition = new Vector2(brandContent.anchoredPosition.x, (obj.transform as RectTransform).anchoredPosition.y - tgHight - 10);

        Vector2 maxPos = (obj.transform as RectTransform).anchoredPosition;
        // Going from the clicked toggle's place in toggleList onward, toggles on a different y
        // than it are moved down by the block height and recorded in oldObj. Toggles on the
        // clicked toggle's row stay put.
        for (int i = index; i < toggleList.Length; i++)
        {
            RectTransform rect = toggleList[i].transform as RectTransform;
            Vector2 position = rect.anchoredPosition;
            if (maxPos.y != position.y)
            {
                oldObj.Add(toggleList[i].gameObject);
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - brandContent.sizeDelta.y);
            }
        }

        // The content height now includes the block's height.
        SetContentSize();
        styleFilterBox.UpdateStyleFilterBoxContent();

    }

    /// <summary>
    /// Example: cursor y -60 with tgHight 30 and an empty block gives a content height of 60 + 30 +
    /// 30 = 120, and the item is 52 taller for the heading.
    /// </summary>
    private void SetContentSize()
    {
       
        content.sizeDelta = new Vector2(content.sizeDelta.x, -curTgPosition_y + tgHight + spacing + brandContent.sizeDelta.y);
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, content.sizeDelta.y + topHight);
    }

    /// <summary>
    /// 删除
    /// </summary>
    private void ClearBrandItem()
    {
        // Destroys every object under brandContent that carries a UIClickListener, then zeroes the
        // block height. Destroy takes effect at the end of the frame.
        UIClickListener[] items = brandContent.GetComponentsInChildren<UIClickListener>();
        for (int i = items.Length - 1; i > -1; i--)
        {
            UnityEngine.Object.Destroy(items[i].gameObject);
        }
        brandContent.sizeDelta = new Vector2(brandContent.sizeDelta.x, 0);
    }
    /// <summary>
    /// Undoes a brand block using its current height, which is why ClearBrandItem, which zeroes
    /// that height, is called last.
    /// </summary>
    private void ClearData()
    {
        curBrandTgPosition_y = -20;
        curBrandTgPosition_x = 38;
        if (oldObj.Count != 0)
        {
            foreach (var item in oldObj)
            {
                RectTransform rect = (RectTransform)item.transform;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + brandContent.sizeDelta.y);
            }
            oldObj = new List<GameObject>();
        }

        // Subtracts the block height that SetContentSize added, then resizes the item to match.
        content.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y - brandContent.sizeDelta.y);
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, content.sizeDelta.y + topHight);
        ClearBrandItem();
    }
}
