/*
 * Lays out clickable tag toggles in left-to-right rows that wrap at gridWidth minus padding_Right,
 * and grows the "List" container's height to fit the rows. WhenAwake must run before adding items,
 * because it finds the hidden "ItemToggle" template that every tag is cloned from. FillItem builds
 * a whole set in one pass through CreateItem, while AddItem appends one tag and then lays out
 * every tag again through ChangeTagPosition and ChangePos. The isNewLine flag is shared between
 * these layout passes, and a click reports the tag's DropBoxItemInfo through ToggleClickAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TagGroupBox : ViewPresenter
{
    public Action<int, string> selectObjAction;
    public Action BtnClickAction;//收起展开
    public Action MainToggleAction;//勾选
    private ViewPresenter list;

    public bool isAdaptWidth = false; //是否自适应宽度
    public float padding_Top = 50;
    public float padding_Bottom = 30;
    public float padding_Left = 30;
    public float padding_Right = 30;
    public float hSpace = 40;
    public float vSpace = 30;
    public float text_LeftRight = 20;
    public float TagNumMax = 20;

    public float gridWidth = 1000;

    private Toggle itemToggle;
    private Image checkmark;
    private Button openbtn;
    public List<Toggle> toggleList;
    private float toggleHeight; //项的高度

    public Color textNormalColor = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
    public Color textSelectColor = new Color(35 / 255.0f, 100 / 255.0f, 1);
    public Color checkmarkColor = new Color(35 / 255.0f, 100 / 255.0f, 1, 25 / 255.0f);
    public Action<DropBoxItemInfo> ToggleClickAction;

    public bool isUpsideDown = false;
    private bool isNewLine = false;
    public Action<Vector3, Vector2, bool> TheLastItemAction;


    public bool isSelectFirst = false;
    public bool isCanClick = true;

    public TagGroupBox()
	{
	}

    public override void Show(Action callback = null)
    {
        base.Show(callback);
		
    }

    protected override void WhenAwake()
    {
        toggleList = new List<Toggle>();
        list = transform.Find("List").GetComponent<ViewPresenter>();
        if (!isAdaptWidth)
        {
            // With a fixed width, the wrap limit comes from the list's own width; adaptive mode
            // keeps the field value until the first wrap.
            gridWidth = list.GetComponent<RectTransform>().sizeDelta.x;
        }
        itemToggle = list.transform.Find("ItemToggle").GetComponent<Toggle>();

        checkmark = itemToggle.transform.Find("Background/Checkmark").GetComponent<Image>();
        checkmark.color = checkmarkColor;

        // The template stays hidden so it never shows as a tag; each clone is activated instead,
        // and all tags share the template's height.
        itemToggle.gameObject.SetActive(false);
        toggleHeight = itemToggle.GetComponent<RectTransform>().sizeDelta.y;

        base.WhenAwake();
    }
    protected override void WhenDestroy()
    {

        base.WhenDestroy();
    }


    /// <summary>
    /// 添加项
    /// </summary>
    public void AddItem(DropBoxItemInfo info)
    {
        Toggle obj = Instantiate(itemToggle, list.transform);
        obj.gameObject.SetActive(true);

        Text objText = obj.transform.Find("Label").GetComponent<Text>();
        objText.text = info.name;
        objText.gameObject.AddComponent<LanguageItem>();

        obj.GetComponent<DropBoxItem>().dropBoxItemInfo = info;
        toggleList.Add(obj);

        // Keeps at most TagNumMax tags by destroying the oldest one, at index 0.
        if (toggleList.Count > TagNumMax)
        {
            Destroy(toggleList[0].gameObject);
            toggleList.RemoveAt(0);
        }
        UIClickListener.Get(obj.gameObject).ClickHandler = ToggleClick;

        RectTransform rect = obj.GetComponent<RectTransform>();
        // Tag width is the label's preferred width plus text_LeftRight, for example 80 + 20 = 100.
        rect.sizeDelta = new Vector2(objText.preferredWidth + text_LeftRight, toggleHeight);

        ChangeTagPosition();
    }

    public void FillItem(List<DropBoxItemInfo> infoList)
    {
        toggleList = new List<Toggle>();
        RectTransform lastItemPost = null;
        if (isUpsideDown)
        {
            // Builds from the newest entry down and stops after TagNumMax items: with 30 entries
            // and TagNumMax 20, i runs from 29 to 10 and breaks at 9. With no more entries than
            // TagNumMax, the break index is negative and is never reached.
            for (int i = infoList.Count - 1; i >= 0; i--)
            {
                if (i == infoList.Count - 1 - TagNumMax)
                {
                    break;
                }
                lastItemPost = CreateItem(infoList, lastItemPost, i);
            }
            // Stored oldest first, as AddItem and ChangeTagPosition expect.
            toggleList.Reverse();
        }
        else
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                lastItemPost = CreateItem(infoList, lastItemPost, i);
            }
        }
    

        // The height is the bottom edge of the last tag plus padding_Bottom: a tag at y -50 that
        // is 40 high gives 90 + 30 = 120. It is left unchanged when the list is empty.
        if (lastItemPost != null)
        {
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(
                list.GetComponent<RectTransform>().sizeDelta.x,
                Mathf.Abs(lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
        }

    }

    public void ClearAll()
    {
        // Clearing isNewLine lets the next adaptive build widen the list and report again.
        isNewLine = false;
        foreach (Toggle group in toggleList)
        {
            Destroy(group.gameObject);
        }
        toggleList.Clear();
    }

    //创建项
    private RectTransform CreateItem(List<DropBoxItemInfo> infoList, RectTransform lastItemPost, int i)
    {
        Toggle obj = Instantiate(itemToggle, list.transform);
        obj.gameObject.SetActive(true);

        Text objText = obj.transform.Find("Label").GetComponent<Text>();
        objText.text = infoList[i].name;
        objText.gameObject.AddComponent<LanguageItem>();

        obj.GetComponent<DropBoxItem>().dropBoxItemInfo = infoList[i];
        toggleList.Add(obj);

        // The item marked is the one at infoList index 0, whichever direction the list is built.
        if (isSelectFirst && i == 0)
        {
            obj.isOn = true;
            obj.GetComponentInChildren<Text>().color = textSelectColor;
        }
        UIClickListener.Get(obj.gameObject).ClickHandler = ToggleClick;

        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(objText.preferredWidth + text_LeftRight, toggleHeight);
        if (lastItemPost == null)
        {
            rect.anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {
            rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
        }

        // Worked wrap, with gridWidth 1000 and padding_Right 30 giving a limit of 970: a previous
        // tag at x 800, 100 wide, puts the next one at 940. If that tag is 60 wide, it ends at
        // 1000 and wraps to x padding_Left, one tag height plus vSpace lower.
        if (rect.anchoredPosition.x + rect.sizeDelta.x > gridWidth - padding_Right)
        {
            //换行          
            if (!isNewLine && isAdaptWidth)
            {
                isNewLine = true;
                gridWidth = list.GetComponent<RectTransform>().sizeDelta.x;
                // TheLastItemAction is invoked without a null check, so it must be assigned
                // whenever isAdaptWidth is on.
                TheLastItemAction.Invoke(list.transform.position, list.GetComponent<RectTransform>().sizeDelta,isNewLine);
            }
            rect.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
        }
        lastItemPost = rect;

        //更改列表大小
        if (!isNewLine && isAdaptWidth)
        {
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + padding_Right,
                list.GetComponent<RectTransform>().sizeDelta.y);
            TheLastItemAction.Invoke(list.transform.position, list.GetComponent<RectTransform>().sizeDelta, isNewLine);
        }
     
        return lastItemPost;
    }


    /// <summary>
    /// toggle点击
    /// </summary>
    private void ToggleClick(GameObject obj)
    {
        // When clicking is disabled, neither the colours nor ToggleClickAction change.
        if (!isCanClick)
        {
            return;
        }
        // Every label is reset to the normal colour first, so only the clicked tag ends up
        // highlighted.
        foreach (Toggle toggle in toggleList)
        {
            toggle.GetComponentInChildren<Text>().color = textNormalColor;

        }
        obj.GetComponentInChildren<Text>().color = textSelectColor;
       

        DropBoxItemInfo info = obj.GetComponent<DropBoxItem>().dropBoxItemInfo;

        ToggleClickAction?.Invoke(info);
    }


    /// <summary>
    /// 改变大小
    /// </summary>
    private void ChangeTagPosition()
    {
        RectTransform lastItemPost = null;
        isNewLine = false;
        if (isUpsideDown)
        {
            // In upside-down mode the newest tag, the last in the list, is placed first at the top
            // left.
            for (int i = toggleList.Count - 1; i >= 0; i--)
            {
                lastItemPost = ChangePos(lastItemPost, i);
            }
        }
        else
        {
            for (int i = 0; i < toggleList.Count; i++)
            {
                lastItemPost = ChangePos(lastItemPost, i);
            }
        }

        // Assumes at least one tag; AddItem always adds one before calling this.
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(
            list.GetComponent<RectTransform>().sizeDelta.x,
            Mathf.Abs(lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
    }

    private RectTransform ChangePos(RectTransform lastItemPost, int i)
    {
        RectTransform rect = toggleList[i].GetComponent<RectTransform>();

        if (lastItemPost == null)
        {
            //第一个
            rect.anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {//非第一个         
            rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace,
                lastItemPost.anchoredPosition.y);
        }
        // Same wrap rule as CreateItem, but this pass only sets isNewLine: it neither changes
        // gridWidth or the list width nor invokes TheLastItemAction.
        if (rect.anchoredPosition.x + rect.sizeDelta.x > gridWidth - padding_Right)
        {
            //换行
            if (!isNewLine && isAdaptWidth)
            {
                isNewLine = true;

            }
            rect.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
        }
        lastItemPost = rect;
        return lastItemPost;
    }

}
