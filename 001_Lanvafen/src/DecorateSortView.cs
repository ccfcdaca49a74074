/*
 * Builds and animates a decoration sort panel with a two-level menu, a paged item scroll view and
 * a row of style toggles. WhenAwake finds the child parts by path, configures the scroll view and
 * clones one style label per model style plus a leading entry. Show and Hide slide the panel
 * horizontally, or rotate it about Y when tempShow or tempHide is set. InitGroup stacks the
 * first-level menu groups downward and flows their second-level labels into rows through
 * AutoLayout, which shares a running row width and row count with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DecorateSortView : ViewPresenter {

    public ImageView close;
    public InputFieldView search;
    public ImageView searchExcute;
    public RectTransform grid;
    public RectTransform initGroup;
    public RectTransform initSecond;
    private const float wAllSecond = 459;
    private float space=30;
    private const float hSecond = 71.5f;
	public ScrollViewPage scrollView;
	public RectTransform itemGroup;

    public Transform styleGroup;
    public MyToggleGroup styleTBGroup;

    private float positionOffset;
    public bool tempShow;
    public bool tempHide;

    protected override void WhenAwake() {
        grid =m_transform.Find("MenuGroup/Grid") as RectTransform;
        initGroup = m_transform.Find("InitGroup") as RectTransform;
        initSecond = m_transform.Find("InitSecond") as RectTransform;
        // Only the height matters here; InitGroup resizes each cloned second-level item to its
        // text-based width.
        initSecond.sizeDelta = new Vector2(100, hSecond);

        itemGroup =m_transform.Find("ItemGroup") as RectTransform;
	    // Takes the first ScrollViewPage found under ItemGroup, including inactive children; every
	    // setting below is assigned before Excute is called.
	    scrollView = itemGroup.GetComponentsInChildren<ScrollViewPage>(true)[0];
	    scrollView.direction = Direction.Vertical;
	    scrollView.constraintCount = 2;
	    scrollView.pageSize = 6;
	    scrollView.padding = new RectOffset(10, 10, 10, 10);
	    scrollView.cellSize = new Vector2(360, 330);
	    scrollView.space = new Vector2(10, 25);
	    scrollView.touchDelta = 20;
	    scrollView.loop = false;
	    scrollView.Excute();

	    styleGroup = m_transform.Find("StyleGroup");
        Transform _initStyle = styleGroup.Find("InitStyle");
        Transform _grid = styleGroup.Find("Grid");
        List<Style> styles = DecorateMenuModel.Instance.styles;
        // Loops styles.Count + 1 times: clone 0 is named "-1" with a fixed label, and clone i
        // takes the Id and Name of styles[i-1].
        for (int i = 0; i < styles.Count+1; i++)
        {
            GameObject _style = GameObject.Instantiate(_initStyle.gameObject);
            _style.transform.SetParent(_grid,false);
            _style.transform.SetSiblingIndex(i);
            _style.transform.localScale = Vector3.one;
            _style.SetActive(true);
            if (i == 0) {
                _style.name = -1+"";
                _style.GetComponent<Text>().text = "全部";
            }
            else
            {
                _style.name = styles[i-1].Id + "";
                _style.GetComponent<Text>().text = styles[i-1].Name;
            }
        }

        ToggleButton[] toggles = _grid.GetComponentsInChildren<ToggleButton>();
        // The toggle group is built from the ToggleButtons present on the clones just created.
        styleTBGroup = new MyToggleGroup(toggles);
    }
    
    public override void Show(Action callback = null)
    {
        // In VR view, positionOffset is half the UI root width minus half the panel width;
        // otherwise it is 0.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
            positionOffset = UIManager.Instance.uiRoot.rect.width * 0.5f - m_transform.rect.width * 0.5f;
        else
            positionOffset = 0;

        // tempShow places the panel at its shown position and rotates it back to zero over 0.2 s.
        // Both flags are cleared, so the next Show or Hide slides.
        if (tempShow)
        {
            tempShow = false;
            tempHide = false;
            m_transform.anchoredPosition = 
                new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
            ShowTween = m_transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.Linear);
        }
        else
        {
            // Starts at positionOffset minus half the panel width and slides to positionOffset
            // plus half the width over 0.3 s.
            m_transform.anchoredPosition = 
                new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
            m_transform.localRotation = Quaternion.Euler(Vector3.zero);
            ShowTween = m_transform.DOAnchorPos(new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        }
        // The search text is cleared on every Show.
        search.TextContent=string.Empty;
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        if (tempHide)
        {
            // On the rotate path, a step that moves the panel a full width left of positionOffset
            // is combined into the callback passed to base.Hide.
            UIUtility.CombineAction(ref callback, () =>
            {
                m_transform.anchoredPosition =
                    new Vector2(positionOffset - m_transform.rect.width, m_transform.anchoredPosition.y);
            });
            HideTween = m_transform.DOLocalRotate(new Vector3(0, 90, 0), 0.2f).SetEase(Ease.Linear);
        }
        else
        {
            HideTween = m_transform.DOAnchorPos(new Vector2(
                                         positionOffset - m_transform.rect.width * 0.5f,
                                         m_transform.anchoredPosition.y),
                                     0.3f);
        }
        base.Hide(callback);
    }

    public void InitGroup(List<MenuGroup> group, Action<GameObject> secondmenuclick)
    {
        // first is the top y of the next group, and last is the height of the previous group's
        // second-level block.
        float first = 18;
        float last = 0;
        UIUtility.CheckItem(group.Count, initGroup.gameObject, grid);
        for (int i = 0, len = group.Count; i < len; i++)
        {
            RectTransform menuGroup = grid.GetChild(i) as RectTransform;
            menuGroup.anchoredPosition = new Vector2(0, first);
            RectTransform menuFirstLevel = menuGroup.Find("First") as RectTransform;
            RectTransform menuSecondLevel = menuGroup.Find("Second") as RectTransform;
            Text txt = menuFirstLevel.Find("Text").GetComponent<Text>();
            txt.text = group[i].firstLevel;
            menuGroup.name = group[i].firstLevelId;
            menuGroup.gameObject.SetActive(true);

            UIUtility.CheckItem(group[i].secondLevel.Length, initSecond.gameObject, menuSecondLevel, secondmenuclick);
            
            float l = 0;
            // A row starts with lastSecond = space, so the first label in a row gets x = 30.
            float lastSecond = space;
            int rowCount = 0;
            //遍历二级目录
            for (int j = 0, len2 = group[i].secondLevel.Length; j < len2; j++)
            {
                RectTransform secondItem = menuSecondLevel.GetChild(j) as RectTransform;
                string secondStr = group[i].secondLevel[j];
                // A label's width is (2 + character count) * 30, so a 3-character label is 150
                // wide.
                l = (2 + secondStr.Length) * space;
                secondItem.sizeDelta = new Vector2(l, hSecond);
                secondItem.anchoredPosition = AutoLayout(l, ref lastSecond, ref rowCount);
                secondItem.GetComponent<Text>().text = group[i].secondLevel[j];
                secondItem.name = group[i].secondLevelId[j];
                UIClickListener.Get(secondItem.gameObject).ClickHandler += secondmenuclick;
                secondItem.gameObject.SetActive(true);
            }

            // Each group moves down by the previous block height plus 36. With last = 0, group 0
            // sits at y = -18.
            first -= (last + 36);
            // rowCount is zero-based, so a group with one row, or with no labels, is 71.5 high.
            last = hSecond * (rowCount + 1);
            menuGroup.anchoredPosition = new Vector2(0, first);
            menuGroup.sizeDelta = new Vector2(menuGroup.rect.width, last + 36);
            menuFirstLevel.sizeDelta = new Vector2(menuFirstLevel.rect.width, last);
            menuSecondLevel.sizeDelta = new Vector2(menuSecondLevel.rect.width, last);
            
        } 
        // Example: one group with one row gives 18 + 18 + 71.5 + 27 = 134.5.
        grid.sizeDelta = new Vector2(grid.rect.width, 18 - first + last + 18 + 9);
    }

    /// <summary>
    /// Wraps when the right edge (needWidth + hasWidth - space) would pass 459. Example: widths 150
    /// and 180 land at x = 30 and 180 in row 0. A further 150 would reach 480, so it wraps to x =
    /// 30 at y = -71.5.
    /// </summary>
    private Vector2 AutoLayout(float needWidth, ref float hasWidth, ref int row)
    {
        if (needWidth + hasWidth - space > wAllSecond)
        {
            hasWidth = (space + needWidth);
            row++;
        }
        else
        {
            hasWidth += needWidth;
        }
        return new Vector2(hasWidth - needWidth, -row * hSecond);
    }

}
