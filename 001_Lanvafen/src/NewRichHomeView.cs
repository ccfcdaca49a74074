/*
 * Holds the rich home screen's widgets and applies the visual changes the controller asks for. It
 * switches between the recent-design panel and its empty placeholder, shows only as many grid
 * items as there are entries, and runs the hover effect on the tool buttons. WhenAwake finds the
 * panels and recent-design slots by path and stores drawBtn's resting height, which every exit
 * restores. The other two grids are looked up again on each Set call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class NewRichHomeView : ViewPresenter
{
    public ButtonView myDesignBtn;//我的设计方案按钮
    public ButtonView startDesignBtn;//开始设计按钮
    public TextView myDesignMoreTxt;//我的设计方案更多按钮

    public ButtonView drawBtn;//开始户型设计按钮
    public ButtonView searchBtn;//图片户型设计按钮
    public ButtonView uploadBtn;//参考户型设计按钮
    public ButtonView adBtn;//自动户型设计按钮

    public Text username;//用户名
    public Text address;//城市
    public Button homepageBtn;//个人主页按钮
    public Button accountSetBtn;//账户设置按钮

    /// <summary>
    /// Shared preview image handed to every recent-design slot; each slot draws its plan's
    /// thumbnail into it.
    /// </summary>
    public RawImage rawImage;
    public RawImage avator;//头像图片

    public Text editText;//当前空间

    /// <summary>
    /// 最近设计方案自建列表
    /// </summary>
    [HideInInspector]
    public SingleMyDesignView[] singleMyDesignView;
    [HideInInspector]
    public DesignItemView[] DesignItemView;//优秀设计视图的自建列表
    [HideInInspector]
    public RoomsItemView[] roomsItemView;

    Transform myDesign;
    Transform noDesign;


    /// <summary>
    /// Holds only the latest enter tween, which exit kills.
    /// </summary>
    Tween tween;
    /// <summary>
    /// Resting anchored y of drawBtn; every tool button is snapped to it on exit, so all four
    /// buttons must share that baseline.
    /// </summary>
    float old_y;

    public void OpenWeb(string path,string webName)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.Web, null, path, webName);
    }

    public void ChangeHideDesign()
    {
        //不显示最近浏览的设计方案
        myDesign.gameObject.SetActive(false);

        noDesign.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows MyDesign again if an earlier empty fill hid it, then caps the count at four. For
    /// example, count 6 shows slots 0 to 3, and count 2 hides slots 2 onward.
    /// </summary>
    public void SetMyDesignGridView(int count)
    {
        //最近浏览的设计方案显示的数量修改
        if (!myDesign.gameObject.activeSelf)
        {
            myDesign.gameObject.SetActive(true);

            noDesign.gameObject.SetActive(false);
        }
        if (count>4)
        {
            count = 4;
        }
        for (var i = 0; i < singleMyDesignView.Length; i++)
        {
            if (i < count)
            {
                singleMyDesignView[i].gameObject.SetActive(true);
            }
            else
            {
                singleMyDesignView[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetExDesignGrid(int count)
    {
        // GetComponentsInChildren without includeInactive returns only the items active at this
        // moment, so the array holds just those items.
        DesignItemView = m_transform.Find("Background/ExDesignPanel/Grid").GetComponentsInChildren<DesignItemView>();
        for (var i = 0; i < DesignItemView.Length; i++)
        {
            if (i < count)
            {
                DesignItemView[i].gameObject.SetActive(true);
            }
            else
            {
                DesignItemView[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetRoomsModelGridView(int count)
    {
        roomsItemView = m_transform.Find("Background/ModelRoomPanel/RoomsModelGrid").GetComponentsInChildren<RoomsItemView>();
        for (var i = 0; i < roomsItemView.Length; i++)
        {
            if (i < count)
            {
                roomsItemView[i].gameObject.SetActive(true);
            }
            else
            {
                roomsItemView[i].gameObject.SetActive(false);
            }
        }
    }

    protected override void WhenAwake()
    {
        myDesign = m_transform.Find("Background/RecentDesignPanel/MyDesign");
        noDesign = m_transform.Find("Background/RecentDesignPanel/NoDesign");

        singleMyDesignView = m_transform.Find("Background/RecentDesignPanel/MyDesign/DesignGrid").GetComponentsInChildren<SingleMyDesignView>();

        old_y = (drawBtn.transform as RectTransform).anchoredPosition.y;
    }

    /// <summary>
    /// Colors the first Text and the icon image in the highlight color, shows the shadow, and
    /// slides the button 7 units up over 0.3 s from its current position.
    /// </summary>
    public void OnMouseMoveEnter(GameObject obj)
    {
        Text[] text = obj.transform.GetComponentsInChildren<Text>();
        text[0].color = new Color32(0xfa, 0x8d, 0x13, 0xff);
        obj.transform.Find("Button/Background/Image").GetComponent<Image>().color = new Color32(0xfa, 0x8d, 0x13, 0xff);
        obj.transform.Find("Shadow").gameObject.SetActive(true);
        RectTransform rectTransform = obj.transform as RectTransform;
        tween = rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + 7), 0.3f).Play();
    }

    /// <summary>
    /// Undoes the enter effect; killing the tween stops any slide still running before y is snapped
    /// back to old_y.
    /// </summary>
    public void OnMouseMoveExit(GameObject obj)
    {
        Text[] text = obj.transform.GetComponentsInChildren<Text>();
        text[0].color = Color.white;
        obj.transform.Find("Button/Background/Image").GetComponent<Image>().color = Color.white;
        obj.transform.Find("Shadow").gameObject.SetActive(false);
        tween.Kill();
        RectTransform rectTransform = obj.transform as RectTransform;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, old_y);
    }




}
