/*
 * Drives the slide-in plan effect panel. On wake it looks up each tab toggle, sub-panel, button,
 * text and row template by child path, then hides the guide image and the tag manager. Show slides
 * the panel in and disables clicks on the decorate controller. Inside the callback it hands to
 * base.Show, it switches the camera into plan-effect mode and invokes OpenAction with 0. Hide
 * slides the panel out and switches that mode off. The guide image's hover events and the
 * per-frame mouse polling in Update share isEnter and isMove to mark a press that started over the
 * guide image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine.Events;

/// <summary>
/// 平面图效果面板
/// </summary>
public class PlanEffectView : ViewPresenter
{
    public Transform top;
    public Toggle planInfoTg;
    public Toggle effectImageTg;
    public Toggle createImageTg;
    public Toggle vRVideotTg;
    public Transform bottom;
    public Transform planInfoPanel;
    public Text layoutInfo;
    public Text areaNumInfo;
    public Text effectNumTxt;
    public Text pmaNumTxt;
    public Text vrNumTxt;
    public InputField inputField;
    public Transform tagContent;
    public Transform styleContent;
    public Button tagModBtn;
    public Button styleModBtn;
    public Button editBtn;
    public Button saveBtn;
    public Button cancelBtn;
    public Button shareBtn;
    public Transform scrollContent;
    public Transform effectPicturePanel;
    public Transform effectContent;
    public Transform TopPanel;
    public Button effectBtn;
    public Button uploadBtn;
    public Transform panoramaPanel;
    public Transform panContent;
    public Button panormaBtn;
    public Button uploadPanBtn;
    public Transform vRVideoPanel;
    public Transform vRContent;
    public Button vRBtn;
    public Button uploadVRBtn;
    public Transform template;
    public Transform tagItem;
    public Transform tagTgItem;
    public Transform recordItem;
    public Transform rawImageItem;
    public TagManagerPanel tagManagerPanel;
    public SelectResolutionPanel selectResolutionPanel;
    public Button close;
    public RawImage guideRawImage;

    /// <summary>
    /// Invoked with 0 on each Show without a null check, so a handler must be assigned before the
    /// panel is first shown.
    /// </summary>
    public Action<int> OpenAction;

    /// <summary>
    /// Resolves the fields by name under this transform, so these paths must match the hierarchy; a
    /// missing child makes Find return null and the next GetComponent call throw.
    /// </summary>
    protected override void WhenAwake()
    {
        top = transform.Find("Top");
        planInfoTg = top.transform.Find("PlanInfoTg").GetComponent<Toggle>();
        effectImageTg = top.transform.Find("EffectImageTg").GetComponent<Toggle>();
        createImageTg = top.transform.Find("CreateImageTg").GetComponent<Toggle>();
        vRVideotTg = top.transform.Find("VRVideotTg").GetComponent<Toggle>();

        bottom = transform.Find("Bottom");
        planInfoPanel = bottom.transform.Find("PlanInfoPanel");
        tagContent = planInfoPanel.transform.Find("TagContent");
        styleContent = planInfoPanel.transform.Find("StyleContent");

        tagModBtn = planInfoPanel.transform.Find("TagModBtn").GetComponent<Button>();
        styleModBtn = planInfoPanel.transform.Find("StyleModBtn").GetComponent<Button>();

        inputField = planInfoPanel.transform.Find("InputField").GetComponent<InputField>();

        layoutInfo = planInfoPanel.transform.Find("LayoutInfo").GetComponent<Text>();
        areaNumInfo = planInfoPanel.transform.Find("AreaNumInfo").GetComponent<Text>();
        effectNumTxt = planInfoPanel.transform.Find("EffectNumTxt").GetComponent<Text>();
        pmaNumTxt = planInfoPanel.transform.Find("PmaNumTxt").GetComponent<Text>();
        vrNumTxt = planInfoPanel.transform.Find("VRNumTxt").GetComponent<Text>();

        // Each tab panel keeps its list rows under its scroll view's ScrollView/Viewport/Content
        // object.
        scrollContent = planInfoPanel.transform.Find("ScrollView/Viewport/Content");
        editBtn = planInfoPanel.transform.Find("EditBtn").GetComponent<Button>();
        saveBtn = planInfoPanel.transform.Find("SaveBtn").GetComponent<Button>();
        cancelBtn = planInfoPanel.transform.Find("CancelBtn").GetComponent<Button>();
        shareBtn = planInfoPanel.transform.Find("ShareBtn").GetComponent<Button>();


        effectPicturePanel = bottom.transform.Find("EffectPicturePanel");
        effectContent = effectPicturePanel.transform.Find("ScrollView/Viewport/Content");
        TopPanel = effectPicturePanel.transform.Find("TopPanel");
        effectBtn = effectPicturePanel.transform.Find("EffectBtn").GetComponent<Button>();
        uploadBtn = effectPicturePanel.transform.Find("UploadBtn").GetComponent<Button>();

        panoramaPanel = bottom.transform.Find("PanoramaPanel");
        panContent = panoramaPanel.transform.Find("ScrollView/Viewport/Content");
        panormaBtn = panoramaPanel.transform.Find("PanormaBtn").GetComponent<Button>();
        uploadPanBtn = panoramaPanel.transform.Find("UploadBtn").GetComponent<Button>();

        vRVideoPanel = bottom.transform.Find("VRVideoPanel");
        vRContent = vRVideoPanel.transform.Find("ScrollView/Viewport/Content");
        vRBtn = vRVideoPanel.transform.Find("VRBtn").GetComponent<Button>();
        uploadVRBtn = vRVideoPanel.transform.Find("UploadBtn").GetComponent<Button>();

        tagManagerPanel = transform.Find("TagManagerPanel").GetComponent<TagManagerPanel>();
        selectResolutionPanel = transform.Find("SelectResolutionPanel").GetComponent<SelectResolutionPanel>();
        guideRawImage = bottom.transform.Find("GuideRawImage").GetComponent<RawImage>();

        // The Template children are row prototypes: tag, tag toggle, navigation record and picture
        // item.
        template = transform.Find("Template");
        tagItem = template.Find("TagItem");
        tagTgItem = template.Find("TagTgItem");
        recordItem = template.Find("RecordItem");
        rawImageItem = template.Find("RawImageItem");

        // Starting state: only Edit is visible, while Save, Cancel and the tag and style modify
        // buttons stay hidden.
        guideRawImage.gameObject.SetActive(false);
        tagManagerPanel.gameObject.SetActive(false);
        editBtn.gameObject.SetActive(true);
        saveBtn.gameObject.SetActive(false);
        cancelBtn.gameObject.SetActive(false);
        tagModBtn.gameObject.SetActive(false);
        styleModBtn.gameObject.SetActive(false);

        // Hovering the guide image feeds isEnter, which Update reads to decide whether a button
        // press starts a move.
        UIClickListener.Get(guideRawImage.gameObject).MouseEnterHandler = TopPanelMouseEnter;
        UIClickListener.Get(guideRawImage.gameObject).MouseExitHandler = TopPanelMouseExit;

    }

    public override void Show(Action callback = null)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.DecorateView) as DecorateController).GetClick(false);
        // Slides to x = 390 over 0.2 s and keeps the current y; Hide moves to x = -390, so the
        // panel travels 780 units each way.
        ShowTween = m_transform.DOAnchorPos(new Vector2(390, m_transform.anchoredPosition.y), 0.2f);
        base.Show(() =>
        {
            CameraControl.Instance.OpenPlanEffectView(true);
            OpenAction.Invoke(0);
        });
    }


    public override void Hide(Action callback = null)
    {
        // Hiding takes 0.3 s, slower than the 0.2 s show, and plan-effect camera mode is switched
        // off in the base callback.
        HideTween = m_transform.DOAnchorPos(new Vector2(-390, m_transform.anchoredPosition.y), 0.3f);
        base.Hide(() =>
        {
            CameraControl.Instance.OpenPlanEffectView(false);
        });
    }


    /// <summary>
    /// True while the pointer is over the guide image; only the two hover handlers change it.
    /// </summary>
    public bool isEnter;

    private void TopPanelMouseExit(GameObject obj)
    {
        isEnter = false;
        Debug.Log("离开");
    }

    private void TopPanelMouseEnter(GameObject obj)
    {
        isEnter = true;
        Debug.Log("进入");
    }

    /// <summary>
    /// Set when a left or right button goes down while isEnter is true; it stays true if the
    /// pointer leaves the guide image before release.
    /// </summary>
    public bool isMove;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            if (isEnter)
            {
                isMove = true;
            }
        }

        // Releasing either button clears the flag. For example, press left and right over the
        // guide image, then release right: the move ends even though left is still held.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            isMove = false;
        }
    }


}
