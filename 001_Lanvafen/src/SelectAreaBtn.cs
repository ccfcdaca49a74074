/*
 * Provides a city picker behind a button. Clicking the button fades a list in; the 26 letter
 * labels filter the configured cities by initial, and the hot label shows the hot-city list again.
 * Each ChangeCitys call destroys the previous toggles and lays out up to 50 new ones in wrapping
 * rows, growing the background to fit. Clicking a city recolors the labels, passes the name to
 * SelectAction and fades the list out, as does a mouse release once the list is fully shown.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SelectAreaBtn : ViewPresenter
{
    public ButtonView buttonView;
    private RectTransform charsGrid;
    public ViewPresenter list;
    public TextView hot;  //热门城市文字
    private RectTransform cityBg;
    private Vector2 startCitySize;
    private Toggle cityItem;
    private RectTransform content;
    /// <summary>
    /// Horizontal gap between toggles in a row.
    /// </summary>
    private float cellWidth = 75;
    /// <summary>
    /// Vertical gap between rows, and the first row's offset from the top.
    /// </summary>
    private float cellHeight = 30;
    /// <summary>
    /// Last placed toggle; CreateToggle positions the next one from it, and null starts at the top
    /// left.
    /// </summary>
    private RectTransform lastRect;

    private List<Toggle> toggleList;

    /// <summary>
    /// Most toggles shown per list; further cities are left out.
    /// </summary>
    private const int Length = 50;
    private List<Lanvafen.HouseBox.Models.City> citys;

    private string initials;
    //选中城市
    public Action<string> SelectAction;


	protected override void WhenAwake()
	{

        charsGrid = list.transform.Find("Chars/CharsGrid") as RectTransform;

        content = list.transform.Find("Citys/CitysGrid").GetComponent<RectTransform>();
        cityBg = list.transform.Find("CitysBg").GetComponent<RectTransform>(); ;

        // Saved so that an empty city list can restore the original background size.
        startCitySize = cityBg.sizeDelta;

        cityItem = list.transform.Find("Toggle").GetComponent<Toggle>();

        for (int i = 0; i < 26; i++)
        {
            // Needs at least 26 children; 65 + i gives the letters A to Z, which SelectCity uses
            // as the initial to filter by.
            charsGrid.GetChild(i).GetComponent<Text>().text = ((char)(65 + i)).ToString();
            UIClickListener.Get(charsGrid.GetChild(i).gameObject).ClickHandler += SelectCity;
        }

        list.ViewGroup.alpha = 0;
        list.gameObject.SetActive(false);
        buttonView = GetComponent<ButtonView>();


        citys = ConfigHelper.Citys;

        // Without hot cities, the list stays empty until a letter is clicked, and the hot label
        // gets no click handler.
        if (WebConfigHelper.HotCities!=null)
        {
            ChangeCitys(WebConfigHelper.HotCities);
            hot.AddClickListener((go) =>
            {
                //点击变为热门城市
                ChangeCitys(WebConfigHelper.HotCities);
            });
        }

        UIClickListener.Get(buttonView.button.gameObject).ClickHandler += DisplaList;
    }

    private void Update()
    {
        // Alpha is exactly 1 only after the fade-in finishes, so a release during the fade-in is
        // ignored.
        if (list.ViewGroup.alpha == 1)
        {
            if (Input.GetMouseButtonUp(0))
            {
                // Only the second callback is given; it fades the list out over 0.2 seconds, then
                // deactivates it.
                UIUtility.IsHitUI(transform, null, () =>
                {
	                list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
                });
            }
        }
    }

    private void OnDestroy()
    {
        SelectAction -= SetContent;
    }

    private void DisplaList(GameObject go)
    {
        list.gameObject.SetActive(true);
        list.ViewGroup.DOFade(1, 0.2f).Play();
    }

    private void HideList(GameObject go)
    {
        //选择城市改变颜色
        foreach (var toggle in toggleList)
        {
            if (toggle.isOn)
            {
                toggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
            }
            else
            {
                toggle.transform.Find("Label").GetComponent<Text>().color = Color.black;
            }
        }
        if (SelectAction != null)
        {
            // go is the clicked toggle, and its label text is the city name passed on.
            SelectAction(go.transform.Find("Label").GetComponent<Text>().text);
        }

        list.ViewGroup.DOFade(0, 0.2f).OnComplete(() => { list.gameObject.SetActive(false); }).Play();
        Debug.Log("选中的城市");
    }

    public void SetContent(string str)
    {
        buttonView.TextContent = str;//设置标题城市

        ConfigHelper.SetConfigValue("LocationAddress", str);//本地保存城市
    }

    private void SelectCity(GameObject go)
    {
        Debug.Log("选择城市");
        var str = go.GetComponent<Text>().text;
        ChangeCitys(FilterCity(str));   //筛选城市
    }

    private void ChangeCitys(List<Lanvafen.HouseBox.Models.City> citys)
    {
        toggleList = new List<Toggle>();
        // Destroy is deferred by Unity to the end of the frame; lastRect is cleared as the old
        // toggles are removed.
        foreach (Transform item in content)
        {
            lastRect = null;
            Destroy(item.gameObject);
        }

        if (citys != null)
        {
            // An empty result restores the background height; a non-empty one is resized by
            // CreateToggle.
            if (citys.Count == 0)
            {
                cityBg.sizeDelta = startCitySize;
            }
            int count = citys.Count;
            for (int i = 0; i < Length; i++)
            {
                if (i < count)
                {
                    CreateToggle((Lanvafen.MelvoVio.Models.City)citys[i]);
                }
            }
        }
    }

    private void CreateToggle(Lanvafen.MelvoVio.Models.City city)
    {
        var tog = Instantiate(cityItem, content);
        toggleList.Add(tog);

        UIClickListener.Get(tog.gameObject).ClickHandler = HideList;

        var label = tog.transform.Find("Label").GetComponent<Text>();
        label.text = city.Name;
        var rect = tog.GetComponent<RectTransform>();

        rect.sizeDelta = new Vector2(label.preferredWidth, rect.sizeDelta.y);


        if (lastRect == null)
        {
            rect.anchoredPosition = new Vector2(0, -cellHeight);
            lastRect = rect;

        }
        else
        {
            // For example, a previous toggle at (0, -30) that is 60 wide and 20 high puts the next
            // at x = 135; if the content is 300 wide and the new label 200, 335 exceeds it, so the
            // toggle wraps to (0, -80).
            var x = lastRect.anchoredPosition.x + lastRect.rect.width + cellWidth;
            var y = lastRect.anchoredPosition.y;
            if ((x + label.preferredWidth) > content.rect.width)
            {
                x = 0;
                y = lastRect.anchoredPosition.y - lastRect.rect.height - cellHeight;
            }

            rect.anchoredPosition = new Vector2(x, y);
            lastRect = rect;

            Debug.Log(y + "---------");
            // The background grows to the current row's depth plus the gap and the label height: y
            // -80 with a label height of 20 gives 130.
            cityBg.sizeDelta = new Vector2(cityBg.sizeDelta.x, Mathf.Abs(y) + cellHeight + label.preferredHeight);
        }
    }

    private List<Lanvafen.HouseBox.Models.City> FilterCity(string initials)
    {
        // Exact match on Initials, e.g. "A" from a letter label.
        return citys.FindAll((c) => { return c.Initials == initials; });
    }

}
