/*
 * Looks up the panel's child widgets by fixed paths in WhenAwake for the controller to use. Each
 * frame it also hides the Info panel on a mouse press routed through UIUtility.IsHitUI, or on a
 * controller button press that is not over the GUI, unless a drag icon is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaterElectricityLibraryView : ViewPresenter
{
    public Transform leftPanel;
    public Button closeBtn;
    public Transform rightPanel;
    public SupScrollView supScrollView;
    public SortInfoView Info;
    public Text noText;
    public SearchInfoBox searchInfoBox;
    public Transform oneItem;

    /// <summary>
    /// These paths must match the prefab. Find returns null for a missing child, so the
    /// GetComponent calls chained on it throw.
    /// </summary>
    protected override void WhenAwake()
    {
        leftPanel = transform.Find("LeftPanel");
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        rightPanel = transform.Find("RightPanel");
        supScrollView = rightPanel.Find("SupScrollView").GetComponent<SupScrollView>();
        Info = rightPanel.Find("Info").GetComponent<SortInfoView>();
        noText = rightPanel.Find("NoText").GetComponent<Text>();
        searchInfoBox = rightPanel.Find("SearchInfoBox").GetComponent<SearchInfoBox>();
        oneItem = transform.Find("Template/OneItem");
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The right panel and GoodItemHide go to UIUtility.IsHitUI, which decides from the hit
            // test whether to invoke it.
            UIUtility.IsHitUI(rightPanel, null, GoodItemHide);
        }
        // ViveControllerInput.Instance is checked first, so this branch is skipped when no
        // controller instance exists.
        if (ViveControllerInput.Instance && ViveControllerInput.Instance.GetButtonDown() && !ViveControllerInput.Instance.GuiHit)
        {
            GoodItemHide();
        }
    }

    private void GoodItemHide()
    {
        // While Info has a drag icon in flight, hiding is skipped so an ongoing drag from the Info
        // panel is not cut off.
        if (Info.dragItem!=null && Info.dragItem.m_DraggingIcon != null)
        {
            return;
        }
        if (Info.gameObject.activeSelf)
        {
            Info.gameObject.SetActive(false);
        }
    }
}
