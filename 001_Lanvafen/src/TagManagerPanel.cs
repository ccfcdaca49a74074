/*
 * A panel that lays out toggles in wrapping rows inside a scroll content and returns a choice
 * through callbacks when confirmed. In mode 0 the user picks up to five tags, with the option to
 * create new ones, and the ids are joined with '_'. In mode 1 the user picks one style from the
 * configured categories. FillInfo must be called after Awake: it sets the mode, the toggle
 * template and the current selection, clears the content, then builds the toggles. Every placement
 * advances the shared curX/curY cursor, so items must be placed in order, after ClearContent.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class TagManagerPanel : MonoBehaviour
{
    public RectTransform content;

    public Button sureBtn;

    public Toggle tgItem;

    public RectTransform createBut;

    public Button createBtn;

    public InputField inputField;

    public Button close;

    /// <summary>
    /// Gap between toggles and between rows.
    /// </summary>
    private float spacing = 10f;

    /// <summary>
    /// X position where each row starts.
    /// </summary>
    private float leftspacing = 10f;

    /// <summary>
    /// Layout cursor: curX is the right edge of the last placed toggle.
    /// </summary>
    private float curX;

    /// <summary>
    /// Top of the current row; it starts at 0 and grows more negative with each wrap.
    /// </summary>
    private float curY;

    /// <summary>
    /// Content width read in Awake, used as the wrap limit.
    /// </summary>
    private float mostWidth;

    /// <summary>
    /// Selected tag ids as strings, matching the names of the toggle objects.
    /// </summary>
    private List<string> tagList;

    private Style style;

    /// <summary>
    /// Mirrors the size of tagList and caps the selection at five.
    /// </summary>
    private int count;
    public Action<string> sureAction;
    public Action<Style> sureSytleAciton;
    public int type;

    /// <summary>
    /// Looks up children by fixed paths. The create button starts visible and its input field
    /// hidden.
    /// </summary>
    public void Awake()
    {
        content = transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>();
        sureBtn = transform.Find("SureBtn").GetComponent<Button>();
        close = transform.Find("Close").GetComponent<Button>();
        sureBtn.onClick.AddListener(SureBtnClick);
        mostWidth = content.sizeDelta.x;
        createBut = content.transform.Find("CreateBut").GetComponent<RectTransform>();
        createBtn = createBut.transform.Find("Button").GetComponent<Button>();
        inputField = createBut.transform.Find("InputField").GetComponent<InputField>();
        createBtn.onClick.AddListener(CreateBtnClick);
        inputField.onEndEdit.AddListener(InputFieldEndChange);
        createBtn.gameObject.SetActive(true);
        inputField.gameObject.SetActive(false);
        close.onClick.AddListener(CloseBtnClick);
        style = new Style();
    }

    private void CloseBtnClick()
    {
        transform.gameObject.SetActive(false);
    }

    //输入框输入完成
    private void InputFieldEndChange(string str)
    {
        Debug.Log("输入完成");
        createBtn.gameObject.SetActive(true);
        inputField.gameObject.SetActive(false);
        if(string.IsNullOrEmpty(str))
        {
            return;
        }
        Singleton<TagManager>.Instance.AddTag(1, str, delegate(TagItem item)
        {
            inputField.text = null;
            var obj = Instantiate(tgItem, content);
            obj.name = item.Id.ToString();
            var text = obj.transform.Find("Label").GetComponent<Text>();
            text.text = item.Name;
            UIClickListener.Get(obj.gameObject).ClickHandler = ToggleClick;
            SetTogglePosition(text, obj);
            SetCreateBtnPositont();
            SetContentSize();
        });

    }

    //创建按钮点击
    private void CreateBtnClick()
    {
        Debug.Log("创建按钮点击");
        createBtn.gameObject.SetActive(false);
        inputField.gameObject.SetActive(true);
        inputField.ActivateInputField();
    }

    //确认按钮点击

    private void SureBtnClick()
    {
        CloseBtnClick();
        if (sureAction==null)
        {
            return;
        }
        switch (type)
        {
            case 0:
                string tags = string.Empty;
                for (int i = 0; i < tagList.Count; i++)
                {
                    if (i != tagList.Count - 1)
                    {
                        tags += tagList[i] + "_";
                    }
                    else
                    {
                        tags += tagList[i];
                    }
                }
                sureAction(tags);
                break;
            case 1:
                sureSytleAciton(style);
                break;
        }

    }

    //清除面板上所有的内容
    private void ClearContent()
    {
        curX = leftspacing;
        curY = 0;
        for (int i = content.childCount - 1; i > -1; i--)
        {
            if (content.GetChild(i).gameObject!=createBut.gameObject)
            {
                Destroy(content.GetChild(i).gameObject);
            }
        }

    }

    /// <summary>
    /// Mode 0 treats curTag as '_'-joined tag ids; mode 1 treats it as a single style id.
    /// </summary>
    public void FillInfo(int type, Toggle tog, string curTag, Action<string> sureBtnAciton, Action<Style> sureSytleAciton)
    {
        this.type = type;
        sureAction = sureBtnAciton;
        this.sureSytleAciton = sureSytleAciton;
        tgItem = tog;
        //清除面板上的内容
        ClearContent();
        switch (type)
        {
            case 0:
                SetCurContentTag(curTag);
                break;
            case 1:
                SetCurContentSytle(curTag);
                break;
        }
    }

    /// <summary>
    /// int.Parse throws on a non-numeric curTag. The matching style is switched on and copied into
    /// the pending style, and the content height is recomputed after each item.
    /// </summary>
    private void SetCurContentSytle(string curTag)
    {
        createBut.gameObject.SetActive(false);
        foreach (var style in ConfigHelper.Category.Styles)
        {
            var obj = Instantiate(tgItem, content);
            obj.name = style.Id.ToString();
            var text = obj.transform.Find("Label").GetComponent<Text>();
            text.text = style.Name;
            if (style.Id==int.Parse(curTag))
            {
                this.style.Id = style.Id;
                this.style.Name = style.Name;
                obj.isOn = true;
                obj.transform.Find("Label").GetComponent<Text>().color = Color.black;
            }
            UIClickListener.Get(obj.gameObject).ClickHandler = ToggleClick;
            SetTogglePosition(text, obj);
            SetContentSize();
        }
    }

    /// <summary>
    /// The preselected ids are parsed before the asynchronous tag request, so its callback can
    /// switch matching toggles on. The create button is positioned only after all the tags are
    /// placed.
    /// </summary>
    private void SetCurContentTag(string curTag)
    {
        createBut.gameObject.SetActive(true);
        SetSelectTag(curTag);
        Singleton<TagManager>.Instance.GetTags(1, delegate(List<TagItem> items)
        {
            foreach (var item in items)
            {
                var obj = Instantiate(tgItem, content);
                obj.name = item.Id.ToString();
                var text = obj.transform.Find("Label").GetComponent<Text>();
                text.text = item.Name;
                if (tagList.Contains(item.Id.ToString()))
                {
                    obj.isOn = true;
                    obj.transform.Find("Label").GetComponent<Text>().color = Color.black;
                }
                UIClickListener.Get(obj.gameObject).ClickHandler = ToggleClick;
                SetTogglePosition(text, obj);
            }
            SetCreateBtnPositont();
            SetContentSize();
        });

    }

    //标签被点击的事情
    private void ToggleClick(GameObject obj)
    {
        var tg = obj.GetComponent<Toggle>();
        var str = obj.transform.Find("Label").GetComponent<Text>().text;

        switch (type)
        {
            case 0:
                TagChangedContrnl(tg, obj.name);
                break;
            case 1:
                StyleChangedControl(tg, str);
                break;
        }

    }

    /// <summary>
    /// Makes the toggles act as radio buttons: every other child that has a Toggle is switched off
    /// and its label turned white. Turning the clicked toggle off leaves the pending style
    /// unchanged.
    /// </summary>
    private void StyleChangedControl(Toggle toggle, string str)
    {
        foreach (Transform tran in content.transform)
        {
            if (tran.gameObject!=toggle.gameObject)
            {
                if (tran.GetComponent<Toggle>())
                {
                    tran.GetComponent<Toggle>().isOn = false;
                    tran.transform.Find("Label").GetComponent<Text>().color = Color.white;
                }
            }
        }
        if (toggle.isOn)
        {
            style.Id = int.Parse(toggle.gameObject.name);
            style.Name = toggle.transform.Find("Label").GetComponent<Text>().text;
            toggle.transform.Find("Label").GetComponent<Text>().color = Color.black;
        }
        else
        {
            toggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// With five tags already selected, switching on a sixth is reverted at once and its label
    /// stays white.
    /// </summary>
    private void TagChangedContrnl(Toggle toggle, string str)
    {
        if (toggle.isOn)
        {
            if (count==5)
            {
                toggle.isOn = false;
                toggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
                return;
            }
            tagList.Add(str);
            count += 1;
            toggle.transform.Find("Label").GetComponent<Text>().color = Color.black;
        }
        else
        {
            tagList.Remove(str);
            count -= 1;
            toggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// "3_7" becomes ["3","7"] with a count of 2; null or empty text leaves the list empty.
    /// </summary>
    private void SetSelectTag(string curTag)
    {
        tagList = new List<string>();
        count = 0;
        if (string.IsNullOrEmpty(curTag))
        {
            return;
        }
        var str = curTag.Split('_');
        for (int i = 0; i < str.Length; i++)
        {
            tagList.Add(str[i]);
        }
        count = str.Length;
    }

    #region 位置设置
    //设置内容面板的高度
    private void SetContentSize()
    {
        if (type==0)
        {
            content.sizeDelta = new Vector2(content.sizeDelta.x, -createBut.anchoredPosition.y + createBut.sizeDelta.y + spacing);
        }
        else
        {
            content.sizeDelta = new Vector2(content.sizeDelta.x, -curY + tgItem.GetComponent<RectTransform>().sizeDelta.y + spacing);
        }
    }

    /// <summary>
    /// If the button plus spacing and a 50-unit gap would pass mostWidth, it moves to a new row at
    /// x = spacing. Otherwise it goes after the last toggle on the same row. The cursor is not
    /// advanced.
    /// </summary>
    private void SetCreateBtnPositont()
    {
        if(curX+ createBut.sizeDelta.x + spacing + 50f > mostWidth)
        {
            createBut.anchoredPosition = new Vector2(spacing, curY - tgItem.GetComponent<RectTransform>().sizeDelta.y - spacing);
        }
        else
        {
            createBut.anchoredPosition = new Vector2(curX + spacing + 50f, curY);
        }
       
    }
    //设置标签位置
    private void SetTogglePosition(Text text, Toggle tg)
    {
        var rect = tg.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(text.preferredWidth + 50f, rect.sizeDelta.y);
        if (curX + text.preferredWidth + spacing + 50f > mostWidth)
        {
            curX = leftspacing;
            curY -= rect.sizeDelta.y + spacing;
        }
        if (curX!=leftspacing)
        {
            tg.GetComponent<RectTransform>().anchoredPosition = new Vector2(curX + spacing + 50f, curY);
            curX = curX + text.preferredWidth + spacing + 50f;
        }
        else
        {
            tg.GetComponent<RectTransform>().anchoredPosition = new Vector2(curX + spacing, curY);
            curX = curX + text.preferredWidth + spacing;
        }
    }
    #endregion
}
