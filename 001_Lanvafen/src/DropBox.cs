/*
 * Builds a one-level drop-down from child objects found by name. Init caches the main toggle's
 * label and icon, the list's CanvasGroup and the hidden entry template, and hooks the main toggle
 * to OpenList. FillItem clones the template once per choice and routes each clone's click to
 * ItemClick. ItemClick recolours the entries, shows the chosen name, closes the list when
 * isOpenBtn is set and reports the id and name through selectObjAction. OpenList tints the icon
 * and fades the list in or out over 0.2 seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-level drop-down choice built like DoubleDropBox: a "MainToggle" (with "Label" and "Icon")
/// opens the "List", whose "ItemToggle" template is copied once per choice. Choosing an entry shows
/// its name on the main toggle and calls selectObjAction with its id and name.
/// </summary>
public class DropBox : MonoBehaviour
{
    public Color iconNormalColor = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
    public Color iconSelectColor = new Color(0 / 255.0f, 64 / 255.0f, 255 / 255.0f);
    public Color textNormalColor = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
    public Color textSelectColor = new Color(35 / 255.0f, 100 / 255.0f, 255 / 255.0f);

    /// <summary>
    /// True: a choice closes the list and the main toggle opens it again. False: the list stays
    /// open after a choice.
    /// </summary>
    public bool isOpenBtn = true;
    public Action<int, string> selectObjAction;

    private Toggle mainToggle;
    private Text mainToggleText;
    private Image dropIcon;
    private CanvasGroup list;
    private Toggle itemToggle;
    private readonly List<Toggle> items = new List<Toggle>();
    /// <summary>
    /// Guards Init so it runs once; SetMainToggleText and FillItem call Init themselves, so they
    /// also work when called before Awake.
    /// </summary>
    private bool ready;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// A missing child leaves its field null, and each later use of these fields checks for null,
    /// so a box without a List or MainToggle skips that part.
    /// </summary>
    private void Init()
    {
        if (ready)
        {
            return;
        }
        ready = true;
        Transform main = transform.Find("MainToggle");
        if (main)
        {
            mainToggle = main.GetComponent<Toggle>();
            Transform label = main.Find("Label");
            mainToggleText = label ? label.GetComponent<Text>() : null;
            Transform icon = main.Find("Icon");
            dropIcon = icon ? icon.GetComponent<Image>() : null;
        }
        Transform listTrans = transform.Find("List");
        if (listTrans)
        {
            list = listTrans.GetComponent<CanvasGroup>();
            if (!list)
            {
                list = listTrans.gameObject.AddComponent<CanvasGroup>();
            }
            Transform template = listTrans.Find("ItemToggle");
            itemToggle = template ? template.GetComponent<Toggle>() : null;
            if (itemToggle)
            {
                // The template stays hidden so it never shows as an entry; FillItem activates each
                // clone.
                itemToggle.gameObject.SetActive(false);
            }
            // The list starts transparent and inactive, so the first OpenList fades in from 0.
            list.alpha = 0;
            listTrans.gameObject.SetActive(false);
        }
        if (mainToggle)
        {
            // The main toggle's isOn drives the list: on opens, off closes. Code that closes the
            // list sets isOn to false to keep the toggle and the list in step, and calls
            // OpenList(false) directly only when there is no toggle.
            mainToggle.onValueChanged.AddListener(OpenList);
        }
    }

    private void Update()
    {
        // A click anywhere outside the box closes an open list.
        if (list && list.gameObject.activeSelf && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                if (mainToggle)
                {
                    mainToggle.isOn = false;
                }
                else
                {
                    OpenList(false);
                }
            });
        }
    }

    public void SetMainToggleText(string name)
    {
        Init();
        if (mainToggleText)
        {
            mainToggleText.text = LanguageHelper.Lang(name);
        }
    }

    /// <summary>
    /// Replaces the entries with one per choice, in order.
    /// </summary>
    public void FillItem(List<DropBoxItemInfo> infos)
    {
        Init();
        foreach (Toggle old in items)
        {
            if (old)
            {
                // Unity's Destroy takes effect at the end of the frame, so old entries may linger
                // until then; they are dropped from items at once.
                Destroy(old.gameObject);
            }
        }
        items.Clear();
        if (!itemToggle || infos == null)
        {
            return;
        }
        foreach (DropBoxItemInfo info in infos)
        {
            Toggle toggle = Instantiate(itemToggle, itemToggle.transform.parent);
            toggle.gameObject.SetActive(true);
            // Clones start unticked whatever state the template was left in.
            toggle.isOn = false;
            Transform label = toggle.transform.Find("Label");
            Text text = label ? label.GetComponent<Text>() : toggle.GetComponentInChildren<Text>();
            if (text)
            {
                text.text = info.name;
                text.color = textNormalColor;
                text.gameObject.AddComponent<LanguageItem>();
            }
            DropBoxItem item = toggle.GetComponent<DropBoxItem>();
            if (!item)
            {
                item = toggle.gameObject.AddComponent<DropBoxItem>();
            }
            item.dropBoxItemInfo = info;
            // Clicks are taken through UIClickListener, not the toggle's value change; ItemClick
            // finds the chosen entry by its GameObject.
            UIClickListener.Get(toggle.gameObject).ClickHandler = ItemClick;
            items.Add(toggle);
        }
    }

    private void ItemClick(GameObject go)
    {
        DropBoxItemInfo info = go.GetComponent<DropBoxItem>().dropBoxItemInfo;
        foreach (Toggle toggle in items)
        {
            Text text = toggle.GetComponentInChildren<Text>();
            if (text)
            {
                text.color = toggle.gameObject == go ? textSelectColor : textNormalColor;
            }
        }
        if (mainToggleText)
        {
            mainToggleText.text = LanguageHelper.Lang(info.name);
        }
        if (isOpenBtn)
        {
            if (mainToggle)
            {
                mainToggle.isOn = false;
            }
            else
            {
                OpenList(false);
            }
        }
        if (selectObjAction != null)
        {
            // The choice is reported after the list has begun closing, while the fade is still
            // running.
            selectObjAction(info.id, info.name);
        }
    }

    private void OpenList(bool open)
    {
        if (dropIcon)
        {
            dropIcon.color = open ? iconSelectColor : iconNormalColor;
        }
        if (!list)
        {
            return;
        }
        if (open)
        {
            // The list is activated before fading in so the fade is visible; closing deactivates
            // it only in OnComplete, so the fade-out still shows.
            list.gameObject.SetActive(true);
            list.DOFade(1, 0.2f).Play();
        }
        else
        {
            list.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
        }
    }
}
