/*
 * A panel for choosing one option per attribute of a category. FillInfo clears the grid, splits a
 * dot-separated string of option names to preselect, and builds one labelled group per attribute.
 * Type 1 uses style filters and type 2 uses other filters, and the "ColorsSeries" attribute is
 * skipped. Each group holds a toggle per option. atriButeInfos maps an attribute id to the toggle
 * of its chosen option, and Ensure hands that map to the callback passed to FillInfo. SelectTx
 * turns a list of option ids into display text, and UpdateBtnState turns it into toggle states.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SelectStyleAttributes : MonoBehaviour {

    private GameObject item;
    /// <summary>
    /// Keyed by the attribute (parent) id, with the chosen option's toggle as the value, so each
    /// attribute holds at most one choice.
    /// </summary>
    public Dictionary<int, GameObject> atriButeInfos = new Dictionary<int, GameObject>();
    /// <summary>
    /// One entry per option toggle built by GetAttributes, which clears and refills it;
    /// UpdateBtnState walks this list.
    /// </summary>
    private List<AttriButeInfo> attriButeInfos = new List<AttriButeInfo>();
    private List<GameObject> attributeItemList = new List<GameObject>();
    private GameObject attributesClassPanel;
    private Transform grid;
    private GameObject colseBtn;
    private GameObject sureBtn;
    private RawImage imag;

    public Action<Dictionary<int, GameObject>> action;

    private List<string> infoStrList;

    private Texture2D tx2d;

    private void Awake()
    {
        item = transform.Find("Tag").gameObject;
        attributesClassPanel = transform.Find("AttributesClass").gameObject;
        grid = transform.Find("AttributesView/Grid");
        colseBtn = transform.Find("CloseBtn").gameObject;
        sureBtn = transform.Find("Ensure").gameObject;
        imag = transform.Find("Image").GetComponent<RawImage>();
        imag.gameObject.SetActive(false);
    }

    private void Start()
    {
        AddListener();
    }

    /// <summary>
    /// Splitting "A.B" gives the preselect names A and B; an empty infoStr gives one empty name.
    /// The callback is stored only after the grid is built.
    /// </summary>
    public void FillInfo(int type, Action<Dictionary<int, GameObject>> action, string infoStr,int categoryID)
    {
        DestroryGridItem();
        infoStrList = new List<string>();
        string[] str = infoStr.Split('.');
        foreach (var item in str)
        {
            infoStrList.Add(item);
        }
        GetAttributes(type, categoryID);
        this.action = action;
    }

    private void AddListener()
    {
        UIClickListener.Get(colseBtn).ClickHandler += ColseBtnClick;
        UIClickListener.Get(sureBtn).ClickHandler += SureBtnClick;
    }


    private void SureBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
        Debug.Log(atriButeInfos);
        // action is set by FillInfo (or directly, since it is public), so FillInfo must run before
        // Ensure is clicked.
        action.Invoke(atriButeInfos);
    }

    /// <summary>
    /// Looks up the category of the asset being uploaded, not one passed in. It then joins with
    /// dots the names of options whose ids appear in attributes, in filter and option order. For
    /// example, ids [5, 9] matching options "A" and "B" give "A.B". A null or empty list gives an
    /// empty string.
    /// </summary>
    public string SelectTx(List<int> attributes,int type)
    {
        string ss = string.Empty;
        if (attributes == null) return ss;
        if (attributes.Count>0) {
            Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id == Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
            Debug.Log(category);
            List<CategoryAttribute> attriButeInfos = null;
            // Type 1 reads style filters; any other value reads the other filters.
            if (type==1)
            {
                attriButeInfos = WebConfigHelper.GetStyleFilters(category);
            }
            else
            {
                attriButeInfos = WebConfigHelper.GetFilters(category);
            }
            for (int i = 0,len=attriButeInfos.Count; i < len; i++)
            {
                if (attriButeInfos[i].Alias == "ColorsSeries")
                {
                    continue;
                }

                // A null Options list or a null option stops the scan and returns the text
                // gathered so far.
                if (attriButeInfos[i].Options == null) return ss;
                for (int j = 0; j < attriButeInfos[i].Options.Count; j++)
                {
                    var info = attriButeInfos[i].Options[j];
                    if (info == null)
                        return ss;

                    // List.Find returns 0 when nothing matches, so an option whose id is 0 never
                    // counts as selected.
                    var result = attributes.Find(x => x == info.Id);
                    if (result != 0)
                    {
                        if (string.IsNullOrEmpty(ss))
                        {
                            ss = info.Name;
                        }
                        else
                        {
                            ss = ss + "." + info.Name;
                        }
                    }
                }
            }

        }

        return ss;
    }
    public string GetSelectTx(List<int> attributes)
    {
        return SelectTx(attributes, 1);
    }
    public string GetOtherSelectTx(List<int> attributes)
    {
        return SelectTx(attributes,2);
    }

    private void ColseBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the toggles to match the given option ids. Listed options are switched on and become
    /// their attribute's choice, replacing and switching off any earlier choice. Unlisted options
    /// are switched off and leave the map only if they are the recorded choice. If one attribute
    /// has two listed options, the later one wins, and a null list clears every option.
    /// </summary>
    public void UpdateBtnState(List<int> attributes)
    {
        for (int i = 0; i < attriButeInfos.Count; i++)
        {
            AttriButeInfo info = attriButeInfos[i];
            if (attributes != null)
            {
                var result = attributes.Find(x => x == info.Id);
                if (result != 0)
                {
                    // The old entry has to be removed first because Dictionary.Add throws if the
                    // key is already present.
                    if (atriButeInfos.ContainsKey(info.ParentId))
                    {
                        atriButeInfos[info.ParentId].GetComponent<MyToggle>().IsOn(false);
                        atriButeInfos.Remove(info.ParentId);
                    }
                    atriButeInfos.Add(info.ParentId, info.gameObject);
                    info.gameObject.GetComponent<MyToggle>().IsOn(true);

                }
                else
                {
                    info.gameObject.GetComponent<MyToggle>().IsOn(false);
                    if (atriButeInfos.ContainsKey(info.ParentId) && atriButeInfos[info.ParentId] == info.gameObject)
                    {
                        atriButeInfos.Remove(info.ParentId);
                    }
                }
            }
            else {
                info.gameObject.GetComponent<MyToggle>().IsOn(false);
                if (atriButeInfos.ContainsKey(info.ParentId) && atriButeInfos[info.ParentId] == info.gameObject)
                {
                    atriButeInfos.Remove(info.ParentId);
                }
            }
        }
    }

    private void DestroryGridItem()
    {
        for (int i = grid.childCount - 1; i > -1; i--)
        {
            Destroy(grid.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 获取所有属性
    /// </summary>
    private void GetAttributes(int type, int categoryID)
    {
        // this.attriButeInfos is the list of built options, the unqualified attriButeInfos below
        // is a local list of category attributes, and atriButeInfos is the selection map; all
        // three are separate.
        this.attriButeInfos.Clear();
        atriButeInfos.Clear();
        Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id == categoryID);

        List<CategoryAttribute> attriButeInfos = null;
        switch (type)
        {
            case 1:
                attriButeInfos = WebConfigHelper.GetStyleFilters(category);
                break;
            case 2:
                attriButeInfos = WebConfigHelper.GetFilters(category);
                break;
            default:
                break;
        }
        // newY adds up the heights of the groups placed so far; each new group is placed at -newY
        // - 10.
        float newY = 0;
        for (int i = 0; i < attriButeInfos.Count;i++)
        {
            if (attriButeInfos[i].Alias=="ColorsSeries")
            {
                continue;
            }
            GameObject aitriObj = Instantiate<GameObject>(attributesClassPanel);
            aitriObj.SetActive(true);
            aitriObj.transform.SetParent(grid, false);
            aitriObj.transform.localScale = Vector3.one;

            RectTransform gridRt = aitriObj.GetComponent<RectTransform>();

            aitriObj.GetComponent<Text>().text = attriButeInfos[i].Name+" :";

            gridRt.anchoredPosition = new Vector3(0, -newY - 10);

            RectTransform rt = aitriObj.transform.GetChild(0).GetComponent<RectTransform>();
            // Five options fit in a row of height 60; rows = Count / 5 + 1, so 7 options give 2
            // rows (120), and 5 options also give 2 rows.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, (attriButeInfos[i].Options.Count / 5 + 1) * 60);

            newY += rt.sizeDelta.y;

            for (int j = 0; j < attriButeInfos[i].Options.Count; j++)
            {
                var toggle = Instantiate<GameObject>(item);
                toggle.SetActive(true);
                toggle.transform.SetParent(aitriObj.transform.GetChild(0), false);
                toggle.transform.localScale = Vector3.one;
                var info = attriButeInfos[i].Options[j];
                toggle.transform.Find("Content").GetComponent<Text>().text = info.Name;

                AttriButeInfo abi = toggle.AddComponent<AttriButeInfo>();
                abi.Id = info.Id;
                abi.Name = info.Name;
                abi.ParentId = attriButeInfos[i].Id;
                abi.ParentName = attriButeInfos[i].Name;

                UIClickListener.Get(toggle).GetComponent<MyToggle>().ClickAction = OnAttributeClick;
                this.attriButeInfos.Add(abi);
                // Options named in infoStrList are clicked from code through the same OnClick a
                // user triggers, while the rest are only set off with IsOn(false).
                if (infoStrList.Contains(info.Name))
                {
                    UIClickListener.Get(toggle).GetComponent<MyToggle>().OnClick();

                }
                else
                {
                    UIClickListener.Get(toggle).GetComponent<MyToggle>().IsOn(false);
                }
            }
        }
        RectTransform rf = grid.GetComponent<RectTransform>();
        // The grid's height is the total height of all groups plus 60, which leaves room at the
        // bottom.
        rf.sizeDelta = new Vector2(rf.sizeDelta.x, newY + 60);
    }

    /// <summary>
    /// Reads the toggle's state after the click. When it is on, any earlier choice for the same
    /// attribute is switched off and replaced. When it is off, the attribute's entry is removed;
    /// Remove on a missing key does nothing.
    /// </summary>
    private void OnAttributeClick(GameObject obj)
    {
        AttriButeInfo aBI = obj.GetComponent<AttriButeInfo>();
        bool isSelect = obj.GetComponent<MyToggle>().isActive;
        if (isSelect)
        {
            if (atriButeInfos.ContainsKey(aBI.ParentId))
            {
                atriButeInfos[aBI.ParentId].GetComponent<MyToggle>().IsOn(false);
                atriButeInfos.Remove(aBI.ParentId);
            }
            atriButeInfos.Add(aBI.ParentId, obj);
        }
        else
        {
            atriButeInfos.Remove(aBI.ParentId);
        }
    }

    /// <summary>
    /// Keys the map by the option's own id instead of the attribute id, so several options of one
    /// attribute can be held at once; Add throws if that id is already present.
    /// </summary>
    private void OnAttributeClick2(GameObject obj)
    {
        AttriButeInfo aBI = obj.GetComponent<AttriButeInfo>();
        bool isSelect = obj.GetComponent<MyToggle>().isActive;
        if (isSelect)
        {

            atriButeInfos.Add(aBI.Id, obj);
        }
        else
        {
            atriButeInfos.Remove(aBI.Id);
        }
    }

}
