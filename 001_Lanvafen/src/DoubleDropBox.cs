/*
 * Builds a two-level province and city picker on top of ViewPresenter. WhenAwake finds the child
 * MainToggle, List and TwoList objects, hides their item templates and fills List once with one
 * toggle per province from ConfigHelper.Provinces. Turning MainToggle on fades List in, and
 * clicking a province fills TwoList with that province's cities. Clicking a city either ends the
 * pick (singleCity) or adds a removable chip cloned from areaItem (AreaCity); both lists share one
 * wrapping flow layout driven by the padding and space fields. Picks are reported through
 * selectObjAction as id and name, and cityListDict, cityDict and twoCityDict let FindEqualCity
 * replay a pick by name.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.HouseBox.Models;
using static DoubleDropBox;

/// <summary>
/// Serializable id-and-name records, nested as Provinces holding Province entries, each holding
/// NewCity entries.
/// </summary>
[Serializable]
public class Provinces
{
    public string Id;
    public string Name;
    public List<Province> provinces;
}
[Serializable]
public class Province
{
    public string Id;
    public string Name;
    public List<NewCity> Cities;
}
[Serializable]
public class NewCity
{
    public string Id;
    public string Name;
}
public class DoubleDropBox : ViewPresenter
{
    /// <summary>
    /// Colors for the drop icon on MainToggle: the normal color while closed, the select color
    /// while the list is open.
    /// </summary>
    public Color layoutNormalColor = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);//箭头背景
    public Color layoutSelectColor = new Color(0 / 255.0f, 64 / 255.0f, 255 / 255.0f);
    public Color textNormalColor = new Color(128 / 255.0f, 128 / 255.0f, 128 / 255.0f);
    public Color textSelectColor = new Color(35 / 255.0f, 100 / 255.0f, 255 / 255.0f);
    /// <summary>
    /// Alpha 25/255 gives a faint tint. WhenAwake applies it to the item template, so every cloned
    /// province toggle inherits it.
    /// </summary>
    public Color checkmarkColor = new Color(35 / 255.0f, 100 / 255.0f, 255 / 255.0f, 25 / 255.0f);
    /// <summary>
    /// singleCity ends the pick on the first city click; AreaCity collects up to three cities as
    /// chips.
    /// </summary>
    public enum CityType
    {
        singleCity,
        AreaCity
    }

    private ProductSetting productSetting;
    private Provinces provinces;
    private Province citydata;
    private Lanvafen.HouseBox.Models.Country countries;
    /// <summary>
    /// Flow-layout margins and gap in UI units, shared by both lists.
    /// </summary>
    public float padding_Top = 50;
    public float padding_Bottom = 50;
    public float padding_Left = 30;
    public float padding_Right = 30;
    public float space = 20;
    /// <summary>
    /// Name of the last clicked city, returned by GetSelectCitys; empty until a city is clicked.
    /// </summary>
    private string selectCity = string.Empty;
    /// <summary>
    /// Keyed by province name: cityDict holds each province toggle and cityListDict the names of
    /// its cities. FillItem fills both.
    /// </summary>
    private Dictionary<string, Toggle> cityDict = new Dictionary<string, Toggle>();
    private Dictionary<string, List<string>> cityListDict = new Dictionary<string, List<string>>();
    /// <summary>
    /// Maps city name to toggle for the province currently shown in TwoList; every FillTwoItem call
    /// rebuilds it.
    /// </summary>
    private Dictionary<string, Toggle> twoCityDict = new Dictionary<string, Toggle>();
    public Dictionary<int, string> cityData = new Dictionary<int, string>();
    private Toggle mainToggle;
    private ViewPresenter list;
    private ViewPresenter twoList;
    /// <summary>
    /// Province of the last clicked province toggle, used as the prefix of the MainToggle label.
    /// </summary>
    private string provieceName;
    public Action<int, string> selectObjAction;
    private float gridWidth;
    private Toggle itemToggle;
    private Toggle twoItemToggle;
    private Text mainToggleText;
    private Image dropIcon;
    private Image checkmark;
    /// <summary>
    /// City toggles currently in TwoList, destroyed before each refill.
    /// </summary>
    private List<Toggle> toggleList;
    private float toggleHeight;
    public CityType cityType = CityType.singleCity;
    /// <summary>
    /// AreaCity chips keyed by city name, plus the ids of the chosen cities; CreateExperItem keeps
    /// them at no more than three.
    /// </summary>
    public Dictionary<string, GameObject> serviceExperDic;
    public List<int> serviceIDlist;
    /// <summary>
    /// Template for the AreaCity chips; clones are placed under the template's own parent.
    /// </summary>
    public GameObject areaItem;

    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }
    public void SetMainToggleText(string name)
    {
        mainToggleText.text = name;
    }
    /// <param name="provieceName">省</param>
    /// <param name="name">市</param>
    public void SetMainToggleText1(string provieceName, string name)
    {
        mainToggleText.text = provieceName + " - " + name;
        if (provieceName == name)
        {
            SetMainToggleText(name);
        }
    }

    /// <summary>
    /// Acts only while List is fully faded in and the left button is released. The callback passed
    /// to UIUtility.IsHitUI fades both lists out and unchecks MainToggle.
    /// </summary>
    private void Update()
    {
        if (list.ViewGroup.alpha == 1 && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
                twoList.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { twoList.gameObject.SetActive(false); }).Play();
                mainToggle.isOn = false;
            });
        }
    }

    /// <summary>
    /// Needs the children MainToggle, List, TwoList, ItemToggle, Label, Icon and
    /// Background/Checkmark. The checkmark color is set on the template before any clone is made,
    /// and gridWidth and toggleHeight come from the template sizes. FillItem runs last because it
    /// needs the templates, gridWidth and both lists.
    /// </summary>
    protected override void WhenAwake()
    {
        toggleList = new List<Toggle>();
        mainToggle = transform.Find("MainToggle").GetComponent<Toggle>();
        list = transform.Find("List").GetComponent<ViewPresenter>();
        gridWidth = list.GetComponent<RectTransform>().sizeDelta.x;
        itemToggle = list.transform.Find("ItemToggle").GetComponent<Toggle>();
        checkmark = itemToggle.transform.Find("Background/Checkmark").GetComponent<Image>();
        checkmark.color = checkmarkColor;
        itemToggle.gameObject.SetActive(false);
        toggleHeight = itemToggle.GetComponent<RectTransform>().sizeDelta.y;
        mainToggleText = mainToggle.transform.Find("Label").GetComponent<Text>();
        twoList = transform.Find("TwoList").GetComponent<ViewPresenter>();
        twoItemToggle = twoList.transform.Find("ItemToggle").GetComponent<Toggle>();
        twoItemToggle.gameObject.SetActive(false);
        twoList.gameObject.SetActive(false);
        twoList.ViewGroup.alpha = 0;
        dropIcon = mainToggle.transform.Find("Icon").GetComponent<Image>();
        mainToggle.onValueChanged.AddListener(MainToggleClick);

        list.gameObject.SetActive(false);
        list.ViewGroup.alpha = 0;
        serviceExperDic = new Dictionary<string, GameObject>();
        serviceIDlist = new List<int>();
        FillItem(ConfigHelper.Provinces);

        base.WhenAwake();
    }
    /// <summary>
    /// Searches every province in order for the first city with this id. AreaCity returns the bare
    /// name, matching the chip keys; singleCity returns "province - city" unless both names are
    /// equal. Returns an empty string when no city matches.
    /// </summary>
    public string IdFindCity(int id)
    {
        for (int i = 0; i < ConfigHelper.Provinces.Count; i++)
        {
            Lanvafen.HouseBox.Models.City city = ConfigHelper.Provinces[i].Cities.Find(m => m.Id == id);
            if (city != null)
            {
                if (cityType == CityType.AreaCity)
                {
                    return city.Name;
                }
                else
                {
                    if (ConfigHelper.Provinces[i].Name != city.Name)
                    {
                        return ConfigHelper.Provinces[i].Name + " - " + city.Name;
                    }
                    else
                    {
                        return city.Name;
                    }
                }
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 找到一样的值
    /// </summary>
    /// <param name="cityName"></param>
    public void FindEqualCity(string cityName)
    {
        foreach (KeyValuePair<string, List<string>> item in cityListDict)
        {
            if (item.Value.Contains(cityName))
            {
                cityDict[item.Key].isOn = true;
                UIClickListener.Get(cityDict[item.Key].gameObject).OnClick();
                if (twoCityDict.ContainsKey(cityName))
                {
                    twoCityDict[cityName].isOn = true;
                    UIClickListener.Get(twoCityDict[cityName].gameObject).OnClick();
                    Debug.Log("深圳点击");
                }
            }
        }
    }
    /// <summary>
    /// Opening enables List before fading it in, so the fade is visible. Closing fades both lists
    /// and deactivates each once its 0.2 s fade completes.
    /// </summary>
    private void MainToggleClick(bool arg0)
    {
        if (arg0)
        {
            dropIcon.color = layoutSelectColor;
            list.gameObject.SetActive(true);
            list.ViewGroup.DOFade(1, 0.2f).Play();
        }
        else
        {
            dropIcon.color = layoutNormalColor;
            list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
            mainToggle.isOn = false;
            twoList.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { twoList.gameObject.SetActive(false); }).Play();
        }
    }
    /// <summary>
    /// Lays out one toggle per province left to right and wraps to a new row when an item would
    /// pass gridWidth - padding_Right. Example with gridWidth 400, padding 30 left and right, 50
    /// top, space 20 and toggleHeight 40: widths 100, 150 and 120 give x 30 and 150; the third
    /// would end at 320 + 120 = 440 &gt; 370, so it wraps to (30, -110). Province names must be
    /// unique, since Dictionary.Add throws on a repeat.
    /// </summary>
    public void FillItem(List<Lanvafen.HouseBox.Models.Province> provinces)
    {
        RectTransform currentItem = null;

        for (int i = 0; i < provinces.Count; i++)
        {
            Toggle newToggle = Instantiate(itemToggle, list.transform);
            newToggle.gameObject.SetActive(true);
            Text label = newToggle.transform.Find("Label").GetComponent<Text>();
            label.text = provinces[i].Name;
            cityListDict.Add(provinces[i].Name, CreateCityList(provinces[i].Cities));
            cityDict.Add(provinces[i].Name, newToggle);
            newToggle.GetComponent<DoubleDropBoxItem>().province = provinces[i];
            UIClickListener.Get(newToggle.gameObject).ClickHandler = ToggleClick;

            RectTransform rectTransform = newToggle.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(label.preferredWidth, toggleHeight);
            if (currentItem == null)
            {
                rectTransform.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(currentItem.anchoredPosition.x + currentItem.sizeDelta.x + space, currentItem.anchoredPosition.y);
            }
            if (rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x > gridWidth - padding_Right)
            {
                rectTransform.anchoredPosition = new Vector2(padding_Left, rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y - space);
            }
            currentItem = rectTransform;
        }

        // List height reaches the bottom of the last item plus padding_Bottom; for the example
        // above, |-110 - 40| + 50 = 200. TwoList is then placed below List, offset by that height.
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(list.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(currentItem.anchoredPosition.y - currentItem.sizeDelta.y) + padding_Bottom);
        twoList.GetComponent<RectTransform>().anchoredPosition = new Vector2(list.GetComponent<RectTransform>().anchoredPosition.x, list.GetComponent<RectTransform>().anchoredPosition.y - list.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Copies the city names so that FindEqualCity can test membership by name.
    /// </summary>
    private List<string> CreateCityList(List<Lanvafen.HouseBox.Models.City> newCityList)
    {
        List<string> strList = new List<string>();
        for (int i = 0; i < newCityList.Count; i++)
        {
            strList.Add(newCityList[i].Name);
        }
        return strList;
    }
    public string GetSelectCitys()
    {
        return selectCity;
    }
    private void NewClick(bool arg0)
    {
        Debug.Log("点击获取 2级的toggle");
    }
    /// <summary>
    /// Reads the province that FillItem stored on the clicked toggle, shows TwoList and refills it
    /// with that province's cities.
    /// </summary>
    private void ToggleClick(GameObject obj)
    {
        var province = obj.GetComponent<DoubleDropBoxItem>().province;
        twoList.gameObject.SetActive(true);
        twoList.ViewGroup.DOFade(1, 0.2f).Play();
        FillTwoItem(province.Cities);
        provieceName = province.Name;
    }
    /// <summary>
    /// Returns without change on a null list. Otherwise destroys the previous city toggles and lays
    /// out the new ones with the same wrapping rule as FillItem. It then resizes TwoList and moves
    /// it below List. City names must be unique within one province for twoCityDict.Add.
    /// </summary>
    public void FillTwoItem(List<Lanvafen.HouseBox.Models.City> citys)
    {
        if (citys == null)
        {
            return;
        }
        for (int i = 0; i < toggleList.Count; i++)
        {
            Destroy(toggleList[i].gameObject);
        }
        toggleList.Clear();
        twoCityDict = new Dictionary<string, Toggle>();
        RectTransform currentItem = null;
        for (int i = 0; i < citys.Count; i++)
        {
            Toggle newToggle = Instantiate(twoItemToggle, twoList.transform);
            newToggle.gameObject.SetActive(true);
            Text label = newToggle.transform.Find("Label").GetComponent<Text>();
            label.text = citys[i].Name;
            newToggle.GetComponent<DoubleSecDropBoxItem1>().newCity = citys[i];
            toggleList.Add(newToggle);
            UIClickListener.Get(newToggle.gameObject).ClickHandler = TwoToggleClick;
            twoCityDict.Add(citys[i].Name, newToggle);
            RectTransform rectTransform = newToggle.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(label.preferredWidth, toggleHeight);
            if (currentItem == null)
            {
                rectTransform.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(currentItem.anchoredPosition.x + currentItem.sizeDelta.x + space, currentItem.anchoredPosition.y);
            }

            if (rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x > gridWidth - padding_Right)
            {
                rectTransform.anchoredPosition = new Vector2(padding_Left, rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y - space);
            }
            currentItem = rectTransform;
        }

        twoList.GetComponent<RectTransform>().sizeDelta = new Vector2(twoList.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(currentItem.anchoredPosition.y - currentItem.sizeDelta.y) + padding_Bottom);
        twoList.GetComponent<RectTransform>().anchoredPosition = new Vector2(list.GetComponent<RectTransform>().anchoredPosition.x, list.GetComponent<RectTransform>().anchoredPosition.y - list.GetComponent<RectTransform>().sizeDelta.y);
    }
    /// <summary>
    /// singleCity closes both lists, shows the pick on MainToggle and reports it. AreaCity leaves
    /// the lists open, adds a chip and reports every click, including ones CreateExperItem rejects.
    /// </summary>
    private void TwoToggleClick(GameObject obj)
    {
        if (cityType == CityType.singleCity)
        {
            list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
            twoList.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { twoList.gameObject.SetActive(false); }).Play();
            mainToggle.isOn = false;
            var cityName = obj.GetComponent<DoubleSecDropBoxItem1>().newCity;
            selectCity = cityName.Name;
            // A city id of 0 is written back as -1 before it is reported to selectObjAction.
            if (cityName.Id == 0)
            {
                cityName.Id = -1;
            }
            SetMainToggleText1(provieceName, selectCity);
            selectObjAction?.Invoke(cityName.Id, cityName.Name);
        }
        else if (cityType == CityType.AreaCity)
        {
            var cityName = obj.GetComponent<DoubleSecDropBoxItem1>().newCity;
            selectCity = cityName.Name;
            CreateExperItem(selectCity, cityName.Id);
            selectObjAction?.Invoke(cityName.Id, cityName.Name);
        }
    }
    /// <summary>
    /// Rejects a city that already has a chip, or a fourth chip (Count &gt; 2 means three exist),
    /// and closes the lists instead. Otherwise clones areaItem, records the id and name, and sizes
    /// the chip at 24 units per character plus 50, so a 4-character name gives 146 x 43.
    /// </summary>
    private void CreateExperItem(string city, int id)
    {
        if (serviceExperDic.ContainsKey(city) || serviceExperDic.Count > 2)
        {
            list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
            twoList.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { twoList.gameObject.SetActive(false); }).Play();
            mainToggle.isOn = false;
            return;
        }

        GameObject cloneObj = Instantiate(areaItem, areaItem.transform.parent);
        serviceIDlist.Add(id);
        serviceExperDic.Add(city, cloneObj);
        Text txt = cloneObj.transform.Find("Text").GetComponent<Text>();
        txt.text = city;
        cloneObj.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
        cloneObj.GetComponent<RectTransform>().sizeDelta = new Vector2(txt.text.Length * 24 + 50, 43);
        cloneObj.SetActive(true);
        GameObject close = cloneObj.transform.Find("Close").gameObject;
        UIClickListener.Get(close).ClickHandler = ExperItemClick;
    }
    /// <summary>
    /// Called from a chip's Close button, whose parent is the chip. Removes the chip's dictionary
    /// entry and every id whose IdFindCity name equals the chip key, stepping i back after RemoveAt
    /// so the next id is not skipped. The loop breaks right after Remove, so the dictionary is not
    /// enumerated after it changes. The chip is destroyed in every case.
    /// </summary>
    private void ExperItemClick(GameObject obj)
    {
        foreach (var serviceItem in serviceExperDic)
        {
            if (serviceItem.Value == obj.transform.parent.gameObject)
            {
                serviceExperDic.Remove(serviceItem.Key);
                for (int i = 0; i < serviceIDlist.Count; i++)
                {
                    if (IdFindCity(serviceIDlist[i]) == serviceItem.Key)
                    {
                        serviceIDlist.RemoveAt(i);
                        i--;
                    }
                }
                break;
            }
        }
        Destroy(obj.transform.parent.gameObject);
    }
}
/// <summary>
/// Carries the province model from FillItem to ToggleClick on each province toggle.
/// </summary>
public class DoubleDropBoxItem : MonoBehaviour
{
    public Lanvafen.HouseBox.Models.Province province;
}
/// <summary>
/// Carries the city model from FillTwoItem to TwoToggleClick on each city toggle.
/// </summary>
public class DoubleSecDropBoxItem1 : MonoBehaviour
{
    public Lanvafen.HouseBox.Models.City newCity;
}
