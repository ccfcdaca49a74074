/*
 * Slide-in panel for the material library. WhenAwake finds every child widget by fixed path, so
 * those names must exist in the prefab, and it starts with both pop-out panels hidden. Show and
 * Hide tween the panel in and out horizontally and turn the decorate view's close button off and
 * back on. Each frame, mouse clicks and controller presses are checked to close the pop-out
 * panels, clear left-panel highlights and hide the item info box.
 */
using DG.Tweening;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MaterialLibraryView : ViewPresenter
{
    public Transform topPanel;
    public Toggle publicTg;
    public Toggle privateTg;
    public Toggle supplyTg;
    public Toggle collectionTg;

    public Transform leftPanel;

    /// <summary>
    /// 二级面板
    /// </summary>
    public Transform rightPanel;

    public SupScrollView supScrollView;

    /// <summary>
    /// 套装物料库
    /// </summary>
    public SupScrollView suitSupScrollView;

    /// <summary>
    /// 品牌页面
    /// </summary>
    public GameObject brandView;
    public Button ouGongGuoJiBtn;
    public Button quanWuYouPinBtn;
    public Button zhuangSuPeiBtn;

    /// <summary>
    /// 二级面板
    /// </summary>
    public Transform vainPanel;
    public RectTransform scrollView;
    public RectTransform content;

    /// <summary>
    /// 最右边 筛选面板
    /// </summary>
    public Transform screenPanel;
    public RectTransform screenScrollView;
    public RectTransform screenContent;

    public RectTransform bottomPanel;
    public Button clearBtn;
    public Button sureBtn;

    public Transform oneItem;
    public Transform twoItem;
    public Transform screenItem;

    /// <summary>
    /// 套装模板
    /// </summary>
    public Transform suitItem;

    public Button downPageBtn;
    public Button upPageBtn;

    public SortInfoView Info;
    public Text noText;

    public ButtonView closeBtn;

    public StyleFilterBox styleFilterBox;

    public SearchInfoBox searchInfoBox;
    /// <summary>
    /// Paths are looked up under this object, the right panel or the screen panel's content. A
    /// renamed child gives a null reference when the lookup runs.
    /// </summary>
    protected override void WhenAwake()
    {
        topPanel = transform.Find("TopPanel");
        publicTg = topPanel.Find("PublicTg").GetComponent<Toggle>();
        privateTg = topPanel.Find("PrivateTg").GetComponent<Toggle>();
        supplyTg = topPanel.Find("SupplyTg").GetComponent<Toggle>();
        collectionTg = topPanel.Find("CollectionTg").GetComponent<Toggle>();

        leftPanel = transform.Find("LeftPanel");
        rightPanel = transform.Find("RightPanel");
        supScrollView = rightPanel.Find("SupScrollView").GetComponent<SupScrollView>();
        suitSupScrollView = rightPanel.Find("SuitSupScrollView").GetComponent<SupScrollView>();
        brandView = rightPanel.Find("BrandView").gameObject;
        ouGongGuoJiBtn = brandView.transform.Find("OuGongGuoJiBtn").GetComponent<Button>();
        quanWuYouPinBtn = brandView.transform.Find("QuanWuYouPinBtn").GetComponent<Button>();
        zhuangSuPeiBtn = brandView.transform.Find("ZhuangSuPeiBtn").GetComponent<Button>();
        noText = rightPanel.Find("NoText").GetComponent<Text>();
        vainPanel = transform.Find("VainPanel");
        scrollView = vainPanel.Find("ScrollView") as RectTransform;
        content = scrollView.Find("Viewport/Content") as RectTransform;
        screenPanel = transform.Find("ScreenPanel");
        screenScrollView = screenPanel.Find("ScrollView") as RectTransform;
        screenContent = screenScrollView.Find("Viewport/Content") as RectTransform;
        bottomPanel = screenContent.Find("BottomPanel") as RectTransform;
        clearBtn = bottomPanel.Find("ClearBtn").GetComponent<Button>();
        sureBtn = bottomPanel.Find("SureBtn").GetComponent<Button>();

        oneItem = transform.Find("Template/OneItem");
        twoItem = transform.Find("Template/TwoItem");
        screenItem = transform.Find("Template/ScreenItem");
        suitItem = transform.Find("Template/SuitTwoItem");

        downPageBtn = transform.Find("RightPanel/DownPageBtn").GetComponent<Button>();
        upPageBtn = transform.Find("RightPanel/UpPageBtn").GetComponent<Button>();

        Info = rightPanel.Find("Info").GetComponent<SortInfoView>();

        closeBtn = transform.Find("CloseBtn").GetComponent<ButtonView>();
        searchInfoBox = rightPanel.Find("SearchInfoBox").GetComponent<SearchInfoBox>();
        styleFilterBox = rightPanel.Find("StyleFilterBox").GetComponent<StyleFilterBox>();
        vainPanel.gameObject.SetActive(false);
        screenPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Horizontal centre used by both tweens, so Hide slides back to where Show began.
    /// </summary>
    private float positionOffset;
    public override void Show(Action callback = null)
    {
        // In VR view the offset moves the panel toward the middle of the UI root. Otherwise it
        // slides in from the left edge.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - m_transform.rect.width * 0.5f;
        }
        else
        {
            positionOffset = 0;
        }
        // Starts one half-width to the left of the target and slides right by a full width in 0.3
        // s. With width 400 and offset 0 it goes from -200 to 200.
        m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
        m_transform.localRotation = Quaternion.Euler(Vector3.zero);
        ShowTween = m_transform.DOAnchorPos(new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        base.Show(() =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(false);
        });
    }

    public override void Hide(Action callback = null)
    {
        // Slides back to the starting point of Show in 0.29 s.
        HideTween = m_transform.DOAnchorPos(new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.29f);
        base.Hide(() =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(true);
        });
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The closing of both pop-out panels and the clearing of highlights are passed as the
            // callback for UIUtility.IsHitUI on this view's transform.
            UIUtility.IsHitUI(transform, null, () =>
            {
                vainPanel.gameObject.SetActive(false);
                screenPanel.gameObject.SetActive(false);
                SetOneItemClose();
            });
        }
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(rightPanel, null, GoodItemHide);
        }
        // A controller button press that does not hit the GUI hides the info box.
        if (ViveControllerInput.Instance
         && ViveControllerInput.Instance.GetButtonDown()
         && !ViveControllerInput.Instance.GuiHit)
        {
            GoodItemHide();
        }
    }

    /// <summary>
    /// The info box stays open while an icon is being dragged out of it, so the drag is not cut
    /// off.
    /// </summary>
    public void GoodItemHide()
    {
        if (Info.dragItem != null && Info.dragItem.m_DraggingIcon != null)
        {
            return;
        }

        if (Info.gameObject.activeSelf)
        {
            Info.gameObject.SetActive(false);
        }
    }

    public void SetOneItemClose()
    {
        // GetComponentsInChildren lists the panel's own Image first if it has one, so starting at
        // 1 keeps it enabled. Images named "Image" are also kept, and every other image is turned
        // off.
        var ss = leftPanel.GetComponentsInChildren<Image>();
        for (int i = 1; i < ss.Length; i++)
        {
            if (ss[i].name.Equals("Image"))
            {
                continue;
            }
            ss[i].enabled = false;
        }
    }
}
