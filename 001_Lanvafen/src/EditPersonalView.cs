/*
 * Builds the form for editing a designer's profile. On awake it fills the working-years dropdown
 * and requests the saved profile; an OK reply fills the company, years, service-area chips, style
 * toggles and profile text. Chosen styles live in selectExperDic (id to name), and the toggle
 * handler caps them. Area chips and their city ids live in the DoubleDropBox's serviceExperDic and
 * serviceIDlist, which the chip close button also edits. The controller reads these fields and
 * collections when saving, so they must stay in step with what is shown.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPersonalView : PersonalNextView
{
    public InputField personalProfile;
    public InputField companyInput;
    public Dropdown dropdown;
    public Button saveBtn;
    /// <summary>
    /// Working-year labels in the same order as the dropdown options, so an index found here is a
    /// valid dropdown value.
    /// </summary>
    private List<string> tempNames;
    string[] yearS = new string[] { "1年", "2年", "3年", "4年", "5年", "6年", "7年", "8年", "9年", "10年以上" };
    public GameObject StyleIdsType;
    public GameObject areaItem;
    /// <summary>
    /// Keys are style ids and values are their display names; the save handler joins the keys with
    /// '_'.
    /// </summary>
    public Dictionary<int, string> selectExperDic; //选中的风格
    /// <summary>
    /// Style catalogue from WebConfigHelper; the load path searches it by id and the toggle handler
    /// by name.
    /// </summary>
    private List<AttributeOption> styleList;
    public DoubleDropBox doubledropbox;

    #region 触发事件
    protected override void WhenAwake()
    {
        base.WhenAwake();
        Show();
    }
    #endregion
    #region 初始化
    private void Show()
    {
        // The catalogue, dictionary and dropdown options are set before the request so the
        // response handler can resolve ids and index the options.
        styleList = WebConfigHelper.DecorStyles;
        selectExperDic = new Dictionary<int, string>();
        tempNames = new List<string>(yearS);
        UpdateDropdownView(tempNames);
        APIHelper.DoWaiting();
        APIHelper.GetDesignerHome(ResultHandler);
    }

    void ResultHandler(Lanvafen.HouseBox.Models.DesignerHome r, HTTPStatus s)
    {
        if (s == HTTPStatus.OK)
        {
            companyInput.text = r.Company;
            // The caption shows the saved years, and the selected index is moved to the matching
            // option when one exists.
            dropdown.captionText.text = r.WorkingYears + "年";
            // StartsWith picks the label for the saved number: 10 gives "10年", which matches index
            // 9, "10年以上", while 1 gives "1年" and matches index 0 only.
            int yearIndex = tempNames.FindIndex(x => x.StartsWith(r.WorkingYears + "年"));
            if (yearIndex >= 0)
            {
                dropdown.value = yearIndex;
            }
            if (!string.IsNullOrEmpty(r.ServedAreas))
            {
                // ServedAreas holds city ids joined by '_', so "3_17" creates two chips.
                string[] temp = r.ServedAreas.Split('_');

                for (int i = 0; i < temp.Length; i++)
                {
                    CreateExperItem(temp[i]);
                }
            }

            if (!string.IsNullOrEmpty(r.StyleIds))
            {
                string[] style = r.StyleIds.Split('_');
                for (int i = 0; i < style.Length; i++)
                {
                    // Ids that are not in the catalogue are skipped and never reach
                    // selectExperDic.
                    AttributeOption temp = styleList.Find(x => x.Id == int.Parse(style[i]));
                    if (temp != null)
                    {
                        selectExperDic.Add(temp.Id, temp.Name);
                    }
                }
            }
            // Toggles are built after selectExperDic is filled so saved styles start switched on;
            // a non-OK reply builds no toggles at all.
            AddSelectType();
            if (!string.IsNullOrEmpty(r.Profile))
            {
                personalProfile.text = r.Profile;
            }
        }
    }
    #endregion
    #region 风格多选
    private void AddSelectType()
    {

        for (int i = 0; i < styleList.Count; i++)
        {
            GameObject item = Instantiate(StyleIdsType, StyleIdsType.transform.parent);
            item.name = styleList[i].Id.ToString();
            Toggle tog = item.GetComponent<Toggle>();
            Text text = item.transform.Find("Label").GetComponent<Text>();
            text.text = styleList[i].Name;
            item.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
            if (selectExperDic != null)
            {
                foreach (var item_dic in selectExperDic)
                {
                    // A toggle is turned on when its label equals a selected style name, so
                    // matching is by name, not by id.
                    if (item_dic.Value == text.text)
                    {
                        tog.isOn = true;
                    }
                }
            }

            UIClickListener.Get(tog.gameObject).ClickHandler = new System.Action<GameObject>(StyleToggleClick);
        }

    }
    /// <summary>
    /// 风格标签的点击
    /// </summary>
    /// <param name="obj"></param>
    private void StyleToggleClick(GameObject obj)
    {
        Text text = obj.transform.Find("Label").GetComponent<Text>();
        Toggle tog = obj.GetComponent<Toggle>();
        // The style is found again by label text, and the toggle state read here is the state
        // after the click.
        AttributeOption temp = styleList.Find(x => x.Name == text.text);
        if (tog.isOn)
        {
            // Caps the selection at five: with five already chosen the new toggle is switched back
            // off, and with four chosen the fifth is added.
            if (selectExperDic.Count > 4)
            {
                obj.GetComponent<Toggle>().isOn = false;
            }
            else
            {
                text.color = Color.white;
                if (temp != null)
                {
                    selectExperDic.Add(temp.Id, text.text);
                }
            }
        }
        else
        {
            // Removal uses the id of the style found by name; a name not in the dictionary changes
            // nothing.
            if (selectExperDic.ContainsValue(text.text) && temp != null)
            {
                selectExperDic.Remove(temp.Id);
            }
        }
    }
    #endregion
    #region 服务区域
    /// <summary>
    /// 创建服务区域item
    /// </summary>
    /// <param name="cityid"></param>
    private void CreateExperItem(string cityid)
    {
        GameObject item = Instantiate(areaItem, areaItem.transform.parent);
        // A non-numeric id leaves the clone neither registered nor activated.
        int cityID = 0;
        if (int.TryParse(cityid, out cityID))
        {
            string name = doubledropbox.IdFindCity(cityID);
            // serviceExperDic is keyed by city name, so a later id that resolves to a name already
            // shown is skipped.
            if (doubledropbox.serviceExperDic.ContainsKey(name))
            {
                Destroy(item);
                return;
            }
            // Both DoubleDropBox collections are filled together: the id list is what gets saved,
            // and the dictionary maps the shown name to its chip.
            doubledropbox.serviceIDlist.Add(cityID);
            doubledropbox.serviceExperDic.Add(name, item);
            Text text = item.transform.Find("Text").GetComponent<Text>();
            text.text = name;
            item.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
            // Width grows with the name: a three-character name gives 3*24+50 = 122 by 43.
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(text.text.Length * 24 + 50, 43);
            item.SetActive(true);
            GameObject closeBtn = item.transform.Find("Close").gameObject;
            UIClickListener.Get(closeBtn).ClickHandler = new System.Action<GameObject>(ExperItemClick);
        }
    }

    private void ExperItemClick(GameObject obj)
    {
        foreach (var item in doubledropbox.serviceExperDic)
        {
            // obj is the chip's Close child, so its parent is the chip itself; the matching entry
            // is found by comparing chip objects.
            if (item.Value == obj.transform.parent.gameObject)
            {

                for (int i = 0; i < doubledropbox.serviceIDlist.Count; i++)
                {

                    // Ids are matched by the city name they resolve to, since the dictionary holds
                    // names, not ids.
                    if (doubledropbox.IdFindCity(doubledropbox.serviceIDlist[i]) == item.Key)
                    {
                        doubledropbox.serviceIDlist.Remove(doubledropbox.serviceIDlist[i]);
                    }

                }
                doubledropbox.serviceExperDic.Remove(item.Key);
                // The loop stops right after removing from the dictionary it is enumerating, which
                // would otherwise invalidate the enumerator.
                break;
            }
        }
        Destroy(obj.transform.parent.gameObject);
    }
    private void UpdateDropdownView(List<string> showNames)
    {
        // Options are replaced, not appended, and the caption falls back to the first label until
        // a saved value arrives.
        dropdown.options.Clear();
        Dropdown.OptionData temp;
        for (int i = 0; i < showNames.Count; i++)
        {
            temp = new Dropdown.OptionData();
            temp.text = showNames[i];
            dropdown.options.Add(temp);
        }
        dropdown.captionText.text = showNames[0];
    }
    #endregion

    void Update()
    {

    }
}
