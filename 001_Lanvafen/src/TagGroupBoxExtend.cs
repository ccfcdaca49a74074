/*
 * Lays out a wrapping, row-by-row group of tag chips inside a "List" container, followed by an
 * input field for typing a new tag. WhenAwake caches the hidden "Item" template, the container
 * width and the "AddItem" input, so it must run before FillItem, AddItem or ClearAll use those
 * fields. FillItem builds chips from a list, and AddItem and the input's end-edit handler add one
 * chip at a time under TagNumMax. CloseClick removes one chip. imageList holds the chips in
 * display order and drives every relayout. Hovering a chip reveals its Close child, and clicking
 * that child removes the chip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class TagGroupBoxExtend : ViewPresenter
{
    public Action<int, string> selectObjAction;
    public Action BtnClickAction;
    public Action MainToggleAction;

    public Color textNormalColor = new Color(0.5019608f, 0.5019608f, 0.5019608f);
    public Color textSelectColor = new Color(0.1372549f, 0.3921569f, 1);
    public Color checkmarkColor = new Color(0.1372549f, 0.3921569f, 1, 0.09803922f);

    public float padding_Top = 50;
    public float padding_Bottom = 30;
    public float padding_Left = 30;
    public float padding_Right = 30;
    public float hSpace = 40;
    public float vSpace = 30;
    public float text_LeftRight = 20;
    public float TagNumMax = 5;

    private ViewPresenter list;
    /// <summary>1：个人标签，0：内部标签</summary>
    public int type;
    /// <summary>
    /// Container width, read once in WhenAwake. A chip wraps to a new row when its right edge would
    /// pass gridWidth - padding_Right.
    /// </summary>
    private float gridWidth;
    private Image item;
    private InputField addInput;

    /// <summary>
    /// Live chips in layout order. ChangeTagPosition places them by index, so the order of
    /// insertion and removal decides where each chip lands.
    /// </summary>
    private List<Image> imageList;

    /// <summary>
    /// Taken from the template and given to every chip, so all rows share one height.
    /// </summary>
    private float toggleHeight;
    public Action<DropBoxItemInfo> OnEditEndHandler;

    /// <summary>
    /// 展示
    /// </summary>
    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void WhenAwake()
    {
        imageList = new List<Image>();
        list = transform.Find("List").GetComponent<ViewPresenter>();
        gridWidth = list.GetComponent<RectTransform>().sizeDelta.x;
        item = list.transform.Find("Item").GetComponent<Image>();
        // The template stays hidden, and only its activated clones show as chips.
        item.gameObject.SetActive(false);
        toggleHeight = item.GetComponent<RectTransform>().sizeDelta.y;
        addInput = list.transform.Find("AddItem").GetComponent<InputField>();
        addInput.onEndEdit.AddListener(OnEndEditAddItemHandler);
        base.WhenAwake();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    protected override void WhenDestroy()
    {
        base.WhenDestroy();
    }

    public void FillItem(List<DropBoxItemInfo> infoList)
    {
        // This replaces the list without destroying chips already in the container; ClearAll is
        // what destroys them. Unlike AddItem, no TagNumMax check is made here.
        imageList = new List<Image>();
        RectTransform lastRectTF = null;
        for (int i = 0; i < infoList.Count; i++)
        {
            Image copy = Instantiate<Image>(item, list.transform);

            copy.gameObject.SetActive(true);

            Text valueText = copy.transform.Find("Label").GetComponent<Text>();

            Image closeImg = copy.transform.Find("Close").GetComponent<Image>();
            valueText.text = infoList[i].name;
            valueText.gameObject.AddComponent<LanguageItem>();
            copy.GetComponent<DropBoxItem>().dropBoxItemInfo = infoList[i];
            imageList.Add(copy);

            UIClickListener.Get(copy.gameObject).MouseEnterHandler = MouseEnterHandler;
            UIClickListener.Get(copy.gameObject).MouseExitHandler = MouseExitHandler;
            UIClickListener.Get(closeImg.gameObject).ClickHandler = CloseClick;
            closeImg.gameObject.SetActive(false);

            RectTransform rectTF = copy.GetComponent<RectTransform>();
            // The width fits the label text plus text_LeftRight of padding in total. For example,
            // a 100-wide label with the default 20 gives a 120-wide chip.
            rectTF.sizeDelta = new Vector2(valueText.preferredWidth + text_LeftRight, toggleHeight);

            // Flow layout identical to ChangeTagPosition, so an edit must be made in both places.
            // Example with gridWidth 600, the default paddings and toggleHeight 40: chips 200 and
            // 300 wide land at x 30 and 270, since 270+300=570 is not past 570. A third chip 100
            // wide would start at 610, so it wraps to x 30 and y -50-40-30 = -120.
            if (lastRectTF == null)
            {
                rectTF.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rectTF.anchoredPosition = new Vector2(lastRectTF.anchoredPosition.x + lastRectTF.sizeDelta.x + hSpace, lastRectTF.anchoredPosition.y);
            }

            if (rectTF.anchoredPosition.x + rectTF.sizeDelta.x > gridWidth - padding_Right)
            {
                rectTF.anchoredPosition = new Vector2(padding_Left, rectTF.anchoredPosition.y - rectTF.sizeDelta.y - vSpace);
            }

            lastRectTF = rectTF;
        }

        // With no chips, the input takes the first slot and the container height is left as it
        // was.
        if (infoList.Count == 0)
        {
            addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {
            addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(lastRectTF.anchoredPosition.x + lastRectTF.sizeDelta.x + hSpace, lastRectTF.anchoredPosition.y);
            // The input wraps by the same rule as a chip, using its own width.
            if (addInput.GetComponent<RectTransform>().anchoredPosition.x + addInput.GetComponent<RectTransform>().sizeDelta.x > gridWidth - padding_Right)
            {
                addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding_Left, addInput.GetComponent<RectTransform>().anchoredPosition.y - addInput.GetComponent<RectTransform>().sizeDelta.y - vSpace);
            }

            // The height reaches the bottom of the last chip plus padding_Bottom. A last chip at y
            // -120 and 40 high gives |-160| + 30 = 190.
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(lastRectTF.anchoredPosition.y - lastRectTF.sizeDelta.y) + padding_Bottom);
        }
    }

    public void AddItem(DropBoxItemInfo info)
    {
        // When full, the tag is dropped silently. OnEndEditAddItemHandler checks the same limit
        // before calling here, so it leaves the input and listeners untouched when full.
        if (imageList.Count >= TagNumMax)
        {
            return;
        }
        // Only the size is set here; ChangeTagPosition then positions every chip and the input.
        Image copy = Instantiate<Image>(item, list.transform);

        copy.gameObject.SetActive(true);

        Text valueText = copy.transform.Find("Label").GetComponent<Text>();

        Image closeImg = copy.transform.Find("Close").GetComponent<Image>();
        valueText.text = info.name;
        valueText.gameObject.AddComponent<LanguageItem>();
        copy.GetComponent<DropBoxItem>().dropBoxItemInfo = info;
        imageList.Add(copy);

        UIClickListener.Get(copy.gameObject).MouseEnterHandler = MouseEnterHandler;
        UIClickListener.Get(copy.gameObject).MouseExitHandler = MouseExitHandler;
        UIClickListener.Get(closeImg.gameObject).ClickHandler = CloseClick;
        closeImg.gameObject.SetActive(false);

        RectTransform rectTF = copy.GetComponent<RectTransform>();
        rectTF.sizeDelta = new Vector2(valueText.preferredWidth + text_LeftRight, toggleHeight);


        ChangeTagPosition();
    }

    public void ClearAll()
    {
        if (imageList == null)
        {
            return;
        }
        // Destroys every chip but does not move the input or resize the container.
        foreach (Image image in imageList)
        {
            Destroy(image.gameObject);
        }
        imageList.Clear();
    }

    /// <summary>
    /// 点击了标签添加
    /// </summary>
    /// <param name="value"></param>
    private void OnEndEditAddItemHandler(string value)
    {
        if (string.IsNullOrEmpty(value))
            return;
        DropBoxItemInfo info = new DropBoxItemInfo();
        info.name = value;
        // The name is compared with the tags TagManager holds under this type key, not with the
        // chips on screen. A match reports an error with code -1 and leaves the typed text in the
        // input.
        if (Singleton<TagManager>.Instance.tagsDict[type].Find(c => c.Name == info.name) != null)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.This_Label_Has_Been_Repeated);
            return;
        }
        if (imageList.Count >= TagNumMax)
        {
            return;
        }
        AddItem(info);
        // The input is cleared and OnEditEndHandler is notified only after the chip has been
        // added.
        addInput.text = string.Empty;
        if (OnEditEndHandler == null) return;
        OnEditEndHandler(info);
    }

    private void MouseEnterHandler(GameObject obj)
    {
        // The Close button shows only while the pointer is over its chip.
        obj.transform.Find("Close").gameObject.SetActive(true);
    }

    private void MouseExitHandler(GameObject obj)
    {
        obj.transform.Find("Close").gameObject.SetActive(false);
    }

    private void CloseClick(GameObject obj)
    {
        // obj is the Close image. GetComponentInParent climbs to the chip root that carries
        // DropBoxItem, and that root's Image is the instance stored in imageList.
        imageList.Remove(obj.GetComponentInParent<DropBoxItem>().GetComponent<Image>());
        Destroy(obj.GetComponentInParent<DropBoxItem>().gameObject);

        // The remaining chips reflow from the start, so those after the removed one move back to
        // fill the gap.
        ChangeTagPosition();
    }

    private void ChangeTagPosition()
    {
        RectTransform lastRectTF = null;
        for (int i = 0; i < imageList.Count; i++)
        {
            RectTransform rectTF = imageList[i].GetComponent<RectTransform>();
            if (lastRectTF == null)
            {
                rectTF.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rectTF.anchoredPosition = new Vector2(lastRectTF.anchoredPosition.x + lastRectTF.sizeDelta.x + hSpace, lastRectTF.anchoredPosition.y);
            }

            if (rectTF.anchoredPosition.x + rectTF.sizeDelta.x > gridWidth - padding_Right)
            {
                rectTF.anchoredPosition = new Vector2(padding_Left, rectTF.anchoredPosition.y - rectTF.sizeDelta.y - vSpace);
            }

            lastRectTF = rectTF;
        }

        if (imageList.Count == 0)
        {
            addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {
            addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(lastRectTF.anchoredPosition.x + lastRectTF.sizeDelta.x + hSpace, lastRectTF.anchoredPosition.y);
            if (addInput.GetComponent<RectTransform>().anchoredPosition.x + addInput.GetComponent<RectTransform>().sizeDelta.x > gridWidth - padding_Right)
            {
                addInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding_Left, addInput.GetComponent<RectTransform>().anchoredPosition.y - addInput.GetComponent<RectTransform>().sizeDelta.y - vSpace);
            }

            list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(lastRectTF.anchoredPosition.y - lastRectTF.sizeDelta.y) + padding_Bottom);
        }
    }
}
