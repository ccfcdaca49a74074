//==========================================================================
//描述：户型解析入口 界面
//==========================================================================
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the estate page widgets. It clones layout and style buttons from hidden template items and
/// fades the whole view in and out over 0.3 s.
/// </summary>
public class EstatesView : ViewPresenter
{
    public RawImageView estateRawImage;
    public Text titleText;
    public ImageView back;
    public ImageView close;

    //--------------------
    public ScrollViewPage scrollViewPage;
    public Text estateName;
    public MyToggleGroup layoutGroup;
    private Transform layoutItem;

    public MyToggleGroup styleGroup;
    private Transform styleItem;

    protected override void WhenAwake()
    {
        scrollViewPage = m_transform.Find("Content/Grid/ScrollViewPage").GetComponent<ScrollViewPage>();
        layoutItem = m_transform.Find("Content/Grid/Layout/ScrollView/Item");
        styleItem = m_transform.Find("Content/Grid/Style/StyleView/Item");

        estateName = estateRawImage.transform.Find("EstateName").GetComponent<Text>();
        // Starts transparent so that Show's fade runs from 0 to 1.
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }

    //填充户型
    public void FillLayouts(List<HouseLayout> layouts)
    {
        // Clones are added under the Grid next to the template, and earlier clones are not
        // removed. layoutGroup is then replaced by a group of only the new buttons.
        var transform = layoutItem.parent.Find("Grid");

        var item = new ToggleButton[layouts.Count]; //户型数组
        for (int i = 0; i < layouts.Count; i++)    //循环户型数组的次数
        {
            var go = GameObject.Instantiate(layoutItem.gameObject);
            go.transform.SetParent(transform, false);
            go.transform.SetAsLastSibling();    //户型全部的item位置不对，所以设置为当前物体最后一个兄弟位置
            go.SetActive(true);
            go.GetComponent<LayoutItem>().FillData(layouts[i]);
            item[i] = go.GetComponent<ToggleButton>();
            item[i].canSamePress = true;
        }
        layoutGroup = new MyToggleGroup(item);
    }

    //填充风格
    public void FillStyle(List<Style> styles)
    {
        var transform = styleItem.parent.Find("Grid");

        // Slot 0 is the all-styles label, followed by the style names in order, so button i shows
        // styles[i - 1]. For example, 4 styles give 5 buttons.
        var texts = new string[styles.Count + 1];   //创建 全部类型+1
        texts[0] = "全部";
        for (int i = 1; i < texts.Length; i++)  //循环风格总数量次，为风格列表赋值
        {
            texts[i] = styles[i - 1].Name;
        }
        var items = new ToggleButton[texts.Length];
        for (int i = 0; i < texts.Length; i++)  //循环风格类型次。为风格单元格赋值
        {
            var go = GameObject.Instantiate(styleItem.gameObject);
            go.transform.SetParent(transform, false);
            go.transform.SetAsLastSibling();    //类型全部的item位置不对，所以设置为当前物体最后一个兄弟位置
            go.SetActive(true);
            items[i] = go.GetComponent<ToggleButton>();
            items[i].text.text = texts[i];  //Item赋值风格类型名
        }
        // The previous group is replaced, and the controller binds its click handlers to these new
        // buttons.
        styleGroup = new MyToggleGroup(items);
    }
}
