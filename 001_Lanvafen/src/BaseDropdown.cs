/*
 * Drives a dropdown whose label shows either the default content or a chosen second-level item,
 * with a sibling list panel that fades in and out. Awake finds the label, list grid, CanvasGroup
 * and TypeGroup, runs the Init hook, then hides the list. Both ItemClick overloads update the
 * label and move the arrow icon to follow the text. They then report the owner and the selected id
 * to ItemClickAction. lastSelectId holds that id, which is also the item's name under TypeGroup.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseDropdown : MonoBehaviour
{
	/// <summary>
	/// Default label text, shown when nothing or the all item is selected; its length also sets the
	/// icon's starting position.
	/// </summary>
	public string content;
	public RectTransform typeGroup;
	public RectTransform selectGrid;
    public Action<GameObject, string> ItemClickAction;
	public float arrawSpace;
    public bool charLimit = true;

	//select group 
	protected CanvasGroup selectGridGroup;
    protected Transform m_Transform;
    /// <summary>
    /// Name of the selected item GameObject under typeGroup, which is its id; empty after the
    /// default item is chosen.
    /// </summary>
    private string lastSelectId;
    private Text myText;

    protected virtual void Awake()
    {
        m_Transform = this.transform;
        // The first Text among children, inactive ones included, is taken as the label, so it
        // depends on the hierarchy order.
        myText = m_Transform.GetComponentsInChildren<Text>(true)[0];

        selectGrid = m_Transform.parent.Find("SelectItemGroup/Grid") as RectTransform;
        selectGridGroup = selectGrid.parent.GetComponent<CanvasGroup>();
        typeGroup = selectGrid.Find("TypeGroup") as RectTransform;
        Init();
        SelectItemGroup(false);
	}

    void Start()
    {
        var icon = m_Transform.Find("Icon") as RectTransform;
        // The offset grows with character count, e.g. a two-character content with arrawSpace 20
        // puts the icon at x = 20.
        icon.anchoredPosition = new Vector2(content.Length * arrawSpace * 0.5f, 0);
    }

    protected virtual void Init()
    {
    }

   

    /// <summary>
    /// 填充二级菜单项 
    /// </summary>
	public virtual void FillTypeGroup(List<ThirdLevel> types)
	{
	}

    #region 界面

    // 显示二级菜单
    public void SelectItemGroup(bool isDisplay)
    {
        if (isDisplay)
        {
            // 界面为显示
            selectGrid.parent.gameObject.SetActive(isDisplay);
            selectGridGroup.DOFade(1, .2f).Play();

            // 如果上次选中项不为空
            if (!string.IsNullOrEmpty(lastSelectId))
            {
                // 还原上次选中项的颜色
                typeGroup.Find(lastSelectId).GetComponent<Text>().color = Singleton<DecorateMenuModel>.Instance.selectColor;
            }
        }
        else
        {
            // 隐藏界面
            selectGridGroup.DOFade(0, .2f).OnComplete(() =>
            {
                // Deactivation waits for the fade-out to complete; doing it at once would cut the
                // tween off before it shows.
                selectGrid.parent.gameObject.SetActive(isDisplay);
            }).Play();
        }


    }

    // 点击二级菜单触发
    public void ItemClick(string typeName)
    {
        // 点击默认项：选择全部
        if (typeName == string.Empty)
        {
            m_Transform.GetComponentsInChildren<Text>(true)[0].text =content;

            if (ItemClickAction != null)
            {
                ItemClickAction(m_Transform.gameObject, null);
            }
            lastSelectId = string.Empty;
        } // 在二级菜单点击选择项
        else
        {
            // 获取点击项id
            for (int i = 0; i < Singleton<DecorateMenuModel>.Instance.roomType.Count; i++)
            {
                // Every room type with a matching name is checked, so the last match wins; with no
                // match lastSelectId keeps its previous value.
                if (Singleton<DecorateMenuModel>.Instance.roomType[i].Name == typeName)
                {
                    lastSelectId = Singleton<DecorateMenuModel>.Instance.roomType[i].Id.ToString();
                }
            }

            // 当文字过长时截取文字
            string tempStr = typeName;
            // With charLimit on, a six-character name keeps only its first four characters.
            if (charLimit && tempStr.Length > 4)
            {
                tempStr = tempStr.Substring(0, 4);
            }
           
            myText.text = tempStr;
            var icon = m_Transform.Find("Icon") as RectTransform;
            icon.anchoredPosition = new Vector2(StringUtility.GetStringLength(tempStr) * arrawSpace * 0.25f, 0);

            if (ItemClickAction != null)
            {
                ItemClickAction(m_Transform.gameObject, lastSelectId);
            }
        }
    }

    // 点击二级菜单触发
    protected void ItemClick(GameObject go)
    {

        // Clicking the item that is already selected does nothing: no sound, recolor or callback.
        if (lastSelectId != go.name)
        {
            // 播放点击type的声音
            UIClickListener.Get(m_Transform.gameObject).OnClick();

            Text text = go.GetComponent<Text>();

            // 还原之前选中type
            if (!string.IsNullOrEmpty(lastSelectId))
            {
               typeGroup.Find(lastSelectId).GetComponent<Text>().color = Singleton<DecorateMenuModel>.Instance.normalColor;
            }

            // 记录当前选中type并改变颜色
            lastSelectId = go.name;

            text.color = Singleton<DecorateMenuModel>.Instance.selectColor;

            // 当选中项为全部时特殊处理
            string tempStr = string.Empty;
            // -1 is the all item: the label shows content and keeps its color instead of taking
            // the item's text.
            if (lastSelectId == "-1")
            {
                tempStr = this.content;
            }
            // 选中其他项
            else
            {
                tempStr = text.text;
                myText.color = Singleton<DecorateMenuModel>.Instance.selectColor;
            }

            // 当文字过长是截取文字
            if (charLimit && tempStr.Length > 4)
            {
                tempStr = tempStr.Substring(0, 4);
            }

            myText.text = tempStr;
            var icon = m_Transform.Find("Icon") as RectTransform;
            icon.anchoredPosition = new Vector2(StringUtility.GetStringLength(tempStr) * arrawSpace * 0.25f, 0);

            if (ItemClickAction!=null)
            {
                ItemClickAction(m_Transform.gameObject, go.name);
            }
        }
    }
    #endregion
}
