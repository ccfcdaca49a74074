/*
 * Shows keyword search results as a vertical list of clickable text rows, one per category or
 * brand, with the first match of the keyword coloured through rich-text tags. FillInfo stores the
 * keyword and callback, then appends rows from the shared cur_y cursor and resizes the item. A
 * click reports 0 for a category or 1 for a brand, together with the row's name, which is the id
 * and name joined by an underscore.
 */
using System;
using System.Collections.Generic;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public  class SearchItem:MonoBehaviour
{
    public Text text;
    public Text childText;
    public RectTransform content;
    public float height;
    /// <summary>
    /// Y position of the next row. Each row lowers it by height, and FillInfo does not reset it, so
    /// a second list or a repeated call stacks below the earlier rows.
    /// </summary>
    public float cur_y = 0;
    public Action<int,string> clickAction; 
    public void Awake()
    {
        this.text = transform.Find("Text").GetComponent<Text>();
        childText = transform.Find("ChildText").GetComponent<Text>();
        height = (childText.transform as RectTransform).sizeDelta.y;
        content = transform.Find("Content") as RectTransform;
    }

    private void TextClick(GameObject obj)
    {
        if (clickAction != null)
        {
            clickAction(0,obj.name);
        }
    }

    private string keyword;
    public void FillInfo(List<Category> categoryList,List<Brand> brandList, string keyword, Action<int, string> clickaction)
    {
        this.keyword = keyword;
        this.clickAction = clickaction;
        // When both lists are given, both are filled and the heading ends up as the brand heading.
        if (categoryList != null)
        {
            this.text.text = "搜分类";
            this.FillCategory(categoryList);
        }

        if (brandList != null)
        {
            this.text.text = "搜品牌";
            this.FillBrand(brandList);
        }
    }

    private void FillBrand(List<Brand> brandList)
    {
        foreach (var item in brandList)
        {
            Text text = UnityEngine.Object.Instantiate(childText, content);
            text.gameObject.SetActive(true);
            text.name = item.Id + "_" + item.Name;
            text.text = ChangeTextColor(item.Name);
            (text.transform as RectTransform).anchoredPosition = new Vector2(0, cur_y);
            UIClickListener.Get(text.gameObject).ClickHandler = BrandTextClick;
            cur_y -= height;
        }
        SetContentRect();
    }

    private void BrandTextClick(GameObject obj)
    {
        if (clickAction != null)
        {
            clickAction(1, obj.name);
        }
    }

    private void FillCategory(List<Category> categoryList)
    {
        foreach (var item in categoryList)
        {
            Text text = UnityEngine.Object.Instantiate(childText,content);
            text.gameObject.SetActive(true);
            text.name = item.Id+"_"+item.Name;
            text.text = ChangeTextColor(item.Name);
            (text.transform as RectTransform).anchoredPosition = new Vector2(0, cur_y);
            UIClickListener.Get(text.gameObject).ClickHandler = TextClick;
            
            cur_y -= height;
        }
        SetContentRect();
    }

    private void SetContentRect()
    {
        // Example: three rows of height 40 leave cur_y at -120, so the content height is 120; the
        // item adds the heading's height.
        content.sizeDelta = new Vector2(content.sizeDelta.x, -cur_y);
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, content.sizeDelta.y + (text.transform as RectTransform).sizeDelta.y);
    }

    /// <summary>
    /// Wraps only the first occurrence of keyword, and returns the input unchanged for empty text
    /// or an empty keyword.
    /// </summary>
    private string ChangeTextColor(string str)
    {
        if (str == string.Empty||keyword==string.Empty)
        {
            return str;
        }
        if (!str.Contains(keyword))
        {
            return str;
        }
        int keywordLen = keyword.Length;
        int index = str.IndexOf(keyword);
        // The closing tag goes in first so that index stays valid. Example: "oak table" with "oak"
        // gives index 0 and length 3, which yields "oak</color> table", then the opening tag is
        // inserted at 0.
        str=str.Insert(index+keywordLen, "</color>").Insert(index,"<color=#E68228FF>");
        Debug.Log(keyword.Length+" 长度");
        return str;
    }
}
