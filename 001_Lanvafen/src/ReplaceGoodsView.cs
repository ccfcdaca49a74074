/*
 * Holds the panel's widget references, found by child path in WhenAwake, and handles its slide
 * animation and mouse-press dismissal. Show slides the panel right by its own width over 0.3
 * seconds and Hide slides it back. On each left mouse press, Update closes the info panel or the
 * whole view from IsHitUI callbacks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceGoodsView : ViewPresenter
{
    public SupScrollView supScrollView;
    public RectTransform content;
    public Transform infoView;
    public Toggle publicTg;
    public Toggle privateTg;
    public Toggle supplyTg;
    public Toggle collectionTg;
    public Button closeBtn;
    public Button upPageBtn;
    public Button downPageBtn;
    public Transform noText;
    public SearchInfoBox searchInfoBox;
    public StyleFilterBox styleFilterBox;

    /// <summary>
    /// Computed in Show and reused by Hide, so both tweens share the same off-screen start.
    /// </summary>
    float positionOffset;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(infoView, null, delegate
            {
                if (infoView.gameObject.activeSelf)
                {
                    infoView.gameObject.SetActive(false);
                }
            });
        }
        // The callback destroys this view unless a DecorateControl exists under uiBack and IsHitUI
        // reports a hit on it.
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(transform, null, delegate
            {
                var decorateTra = Singleton<UIManager>.Instance.uiBack.Find("DecorateControl");
                if (decorateTra != null)
                {
                    if (!UIUtility.IsHitUI(decorateTra, null, null))
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
                    }
                }
                else
                {
                    Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView, null);
                }
            });
        }
    }

    protected override void WhenAwake()
    {
        base.WhenAwake();
        supScrollView = transform.Find("SupScrollView").GetComponent<SupScrollView>();
        content = supScrollView.transform.Find("Viewport/Content").GetComponent<RectTransform>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        upPageBtn = transform.Find("UpPageBtn").GetComponent<Button>();
        downPageBtn = transform.Find("DownPageBtn").GetComponent<Button>();
        infoView = transform.Find("Info");
        publicTg = transform.Find("TopPanel/PublicTg").GetComponent<Toggle>();
        privateTg = transform.Find("TopPanel/PrivateTg").GetComponent<Toggle>();
        supplyTg = transform.Find("TopPanel/SupplyTg").GetComponent<Toggle>();
        collectionTg = transform.Find("TopPanel/CollectionTg").GetComponent<Toggle>();
        searchInfoBox = transform.Find("SearchInfoBox").GetComponent<SearchInfoBox>();
        styleFilterBox = transform.Find("StyleFilterBox").GetComponent<StyleFilterBox>();
        noText = transform.Find("NoText");
    }

    /// <summary>
    /// In VRView the offset is half the root width minus half the panel width. A 1920 root and a
    /// 400 panel give 760, so the panel starts at 560 and tweens to 960. In other views it goes
    /// from minus half its width to plus half.
    /// </summary>
    public override void Show(System.Action callback = null)
    {
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - this.m_transform.rect.width * 0.5f;
        }
        else
        {
            positionOffset = 0;
        }
        this.m_transform.anchoredPosition = new Vector2(positionOffset - this.m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y);
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        this.ShowTween = this.m_transform.DOAnchorPos(new Vector2(positionOffset + this.m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y), 0.3f, false);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        this.HideTween = this.m_transform.DOAnchorPos(new Vector2(positionOffset - this.m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y), 0.3f, false);
        base.Hide(callback);
    }
}
