/*
 * Provides a drop-down filter panel opened by a toggle. FillItem and SetPrivate only record the
 * category, callback and private mode and set isClear. The rows are rebuilt the next time the
 * toggle turns on: old ScreenItem rows are destroyed, and the template is cloned for the brand
 * row, the filter rows, the style-filter rows and, in private mode, a tag row. These are stacked
 * downward with the bottom panel last. The confirm button passes the public IDs and dictionaries
 * to the stored action and closes the panel, the clear button resets them, and a mouse press
 * outside unchecks the toggle.
 */
using System;
using System.Collections.Generic;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class StyleFilterBox : MonoBehaviour
{
    public Toggle styleFilterTg;
    private RectTransform content;

    private RectTransform bottomPanel;
    private Button clearBtn;
    private Button sureBtn;

    private ScreenItem screenItem;

    public Action<int, int, int, Dictionary<int, string>, Dictionary<int, string>> action;

    /// <summary>
    /// Set to -1 by the clear button.
    /// </summary>
    public int brandID;
    public int brandsortID;
    public int tagID;
    public Dictionary<int, string> filterDict = new Dictionary<int, string>();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string>();

    private Category category;

    public bool isPrivate;


    /// <summary>
    /// Set when the rows are out of date; StyleFilterTgChanged rebuilds the rows and clears the
    /// flag when the box opens.
    /// </summary>
    public bool isClear;

    private Transform scrollView;

    public Toggle tg;
    // Use this for initialization
    void Awake()
    {
         // Every path below must exist, or setup throws.
         styleFilterTg = transform.Find("StyleFilterTg").GetComponent<Toggle>();
        content = transform.Find("ScrollView/Viewport/Content").transform as RectTransform;
        bottomPanel = content.Find("BottomPanel").transform as RectTransform;
        clearBtn = bottomPanel.Find("ClearBtn").GetComponent<Button>();
        sureBtn = bottomPanel.Find("SureBtn").GetComponent<Button>();
        screenItem = transform.Find("Template/ScreenItem").GetComponent<ScreenItem>();
        scrollView = transform.Find("ScrollView").transform;

        styleFilterTg.onValueChanged.AddListener(StyleFilterTgChanged);
        clearBtn.onClick.AddListener(ClearBtnClick);
        sureBtn.onClick.AddListener(SureBtnClick);

    }

    // Update is called once per frame
	void Update () {
	    // A press outside this transform unchecks the toggle, which hides the scroll view through
	    // StyleFilterTgChanged.
	    if (Input.GetMouseButtonDown(0))
	    {
            UIUtility.IsHitUI(transform,null,() => { styleFilterTg.isOn = false; });	        
	    }
	}

    private void StyleFilterTgChanged(bool arg0)
    {
        if (arg0)
        {
            // Opening shows the list and applies the highlight color to the label, image and
            // background.
            scrollView.gameObject.SetActive(true);
            //高亮显示
            styleFilterTg.transform.Find("Label").GetComponent<Text>().color = new Color(252 / 255f, 162 / 255f, 0 / 255f);
            styleFilterTg.transform.Find("Image").GetComponent<Image>().color = new Color(252 / 255f, 162 / 255f, 0 / 255f);
            styleFilterTg.transform.Find("Background").GetComponent<Image>().color = new Color(252 / 255f, 162 / 255f, 0 / 255f);
            // Rows are rebuilt only here, when the box opens with a pending change; Destroy
            // removes the old rows only at frame end.
            if (isClear)
            {
                isClear = false;
                ClearItem();
                ScreenHandler(category);
            }

        }
        else
        {
            // Closing restores the grey tint and hides the list.
            styleFilterTg.transform.Find("Label").GetComponent<Text>().color = new Color(153/255f,153/255f, 153 / 255f);
            styleFilterTg.transform.Find("Image").GetComponent<Image>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
            styleFilterTg.transform.Find("Background").GetComponent<Image>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);

            scrollView.gameObject.SetActive(false);
        }
    }

    private void SureBtnClick()
    {//确定

        // Requires FillItem to have stored an action. Unchecking the toggle afterwards also runs
        // StyleFilterTgChanged(false).
        action(brandID, brandsortID, tagID,filterDict,stylefilterDict);

        scrollView.gameObject.SetActive(false);
        styleFilterTg.isOn = false;
        Debug.Log("确定按钮点击");

    }
    /// <summary>
    /// 清空筛选项
    /// </summary>
    private void ClearBtnClick()
    {
        Debug.Log("清空筛选项按钮");

        // Every selection, including the tag, is reset.
        brandID = -1;
        tagID = -1;
        brandsortID = -1;
        // New dictionaries are assigned rather than cleared, so dictionaries already handed to
        // action keep their contents.
        filterDict = new Dictionary<int, string>();
        stylefilterDict = new Dictionary<int, string>();

        var screenItems = content.GetComponentsInChildren<ScreenItem>();

        for (int i = 0; i < screenItems.Length; i++)
        {
            // Existing rows stay in place and only drop their selection; nothing is rebuilt.
            screenItems[i].ClearTgSelected();
        }
    }

    public void FillItem(Category category,bool isPrivate,Action<int, int, int, Dictionary<int, string>, Dictionary<int, string>> action)
    {
        // A null stored category always forces a rebuild, even when the same null is passed again;
        // a rebuild still pending (the box not opened since) is kept.
        if (this.category != category || this.isPrivate != isPrivate || this.category == null)
        {
            isClear = true;
        }


        // The new state is stored either way; only the flag decides whether opening rebuilds.
        this.category = category;
        this.action = action;
        this.isPrivate = isPrivate;
    }

    public void SetPrivate(bool isPrivate)
    {
        // Unlike FillItem, an unchanged value resets isClear, so a rebuild flagged earlier is
        // dropped.
        if (this.isPrivate != isPrivate)
        {
            isClear = true;
        }
        else
        {
            isClear = false;
        }

        this.isPrivate = isPrivate;
    }

    private void ClearItem()
    {
        var screenItems = content.GetComponentsInChildren<ScreenItem>();

        // Unity destroys these at the end of the frame, so the new rows are added while the old
        // ones still exist.
        for (int i = screenItems.Length-1; i >-1; i--)
        {
            Destroy(screenItems[i].gameObject);
        }
    }

    /// <summary>
    /// 满足条件的下拉选项
    /// </summary>
    /// <param name="category"></param>
    private void ScreenHandler(Category category)
    {
        Transform scrItem = screenItem.transform;

        // Rows stack downward from 20 units below the top, each row's height moving the next one
        // down. For example, a 100-high brand row and two 50-high filter rows sit at -20, -120 and
        // -170, leaving -220 for the bottom panel and a content height of 220 plus the panel's
        // height.
        var oneItemPos_y = -20f;
        if (category != null)
        {
            // The brand row is added only when the category has brands, and type 0 marks it.
            var brands = WebConfigHelper.GetBrandsByCategorys(category);
            if (brands.Count != 0)
            {
                var obj = Instantiate(scrItem.gameObject,content.transform);
                var menuIte = obj.GetComponent<ScreenItem>();
                menuIte.FillInfo(null,brands,0,this);
                var rect = obj.transform as RectTransform;
                rect.anchoredPosition = new Vector2(0, oneItemPos_y);
                oneItemPos_y -= rect.sizeDelta.y;
            }
            var filter = WebConfigHelper.GetFilters(category);

            SetScreenItem(scrItem,filter,1,ref oneItemPos_y);
            
        }
        // Style filters are requested even with a null category.
        var stylefilter = WebConfigHelper.GetStyleFilters(category);      
        SetScreenItem(scrItem,stylefilter,2,ref oneItemPos_y);

        if (isPrivate)
        {
            // In private mode, the tag row and the bottom panel are positioned only inside the
            // callback given to GetTagchildItem.
            SetTagItem(scrItem, oneItemPos_y);
        }
        else
        {
            bottomPanel.anchoredPosition = new Vector2(0, oneItemPos_y);
            content.sizeDelta = new Vector2(content.sizeDelta.x, -oneItemPos_y + bottomPanel.sizeDelta.y);
        }
    }

    //不同类型设置筛选项
    private void SetScreenItem(Transform tra,List<CategoryAttribute> styleCategoryList,int type,ref float curTwoItemPos_y)
    {//Filter 类型为1,Style 类型为2

        // ref keeps the caller's running offset in step with the rows added here.
        foreach (var categoryAttribute in styleCategoryList)
        {
            var twoObj = Instantiate(tra.gameObject,content.transform);
            
            var twoMenuIte = twoObj.GetComponent<ScreenItem>();

            twoMenuIte.FillInfo(categoryAttribute, null,type,this);
            var rect = twoObj.transform as RectTransform;
            rect.anchoredPosition = new Vector2(0, curTwoItemPos_y);
            curTwoItemPos_y = curTwoItemPos_y - rect.sizeDelta.y;
        }
    }
    /// <summary>
    /// 设置标签item
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="curTwoItemPos_y"></param>
    private void SetTagItem(Transform tra,float curTwoItemPos_y)
    {
        GameObject tagObj = Instantiate(tra.gameObject, content.transform);
        var twoMenuIte = tagObj.GetComponent<ScreenItem>();
        twoMenuIte.FillStyleFileterBox(this);
        twoMenuIte.text.text = "标签";
        // The lambda captures curTwoItemPos_y, a copy of ScreenHandler's offset, and moves it past
        // the tag row before placing the bottom panel.
        twoMenuIte.GetTagchildItem(() =>
        {
            var rect = tagObj.transform as RectTransform;
            rect.anchoredPosition = new Vector2(0, curTwoItemPos_y);
            curTwoItemPos_y = curTwoItemPos_y - rect.sizeDelta.y;
            bottomPanel.anchoredPosition = new Vector2(0, curTwoItemPos_y);
            content.sizeDelta = new Vector2(content.sizeDelta.x, -curTwoItemPos_y + bottomPanel.sizeDelta.y);

        });        
    }

    //外部接口，一级菜单的标题筛选时调用
    public void UpdateStyleFilterBoxContent()
    {

        // Rows are restacked in hierarchy order from the same -20 start, keeping each x, so a row
        // whose height changed moves the rows below it and the bottom panel.
        var screenItems = content.GetComponentsInChildren<ScreenItem>();

        var oneItemPos_y = -20f;
        foreach (var screenItem in screenItems)
        {
            var rect = screenItem.transform as RectTransform;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x,oneItemPos_y);
            oneItemPos_y -= rect.sizeDelta.y;
        }
        bottomPanel.anchoredPosition = new Vector2(bottomPanel.anchoredPosition.x, oneItemPos_y);
        content.sizeDelta = new Vector2(content.sizeDelta.x, -oneItemPos_y + bottomPanel.sizeDelta.y);

    }
}
