/*
 * Builds the brand goods page. WhenAwake looks up its scroll views, toggles, and search and filter
 * boxes, and hides the right panel of the JoinToolView controller; OnDestroy shows that panel
 * again. Each left mouse press runs two hit tests: one can hide the info popup and the other can
 * destroy the whole view.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 接入品牌详情页面
/// </summary>
public class JoinGoodsView : ViewPresenter
{
    public SupScrollView supScrollView;

    public Button back;

    public Transform infoView;

    public Transform threeArea;

    public ScrollRect styleScrollView;

    public Transform content;

    public Toggle toggle;

    public Toggle publicTg;
    public Toggle privateTg;
    public Toggle supplyTg;
    public Toggle collectionTg;

    public SearchInfoBox searchInfoBox;

    public StyleFilterBox styleFilterBox;

    public Transform noText;

    protected override void WhenAwake()
    {
        base.WhenAwake();

        supScrollView = transform.Find("ThreeArea/SupScrollView").GetComponent<SupScrollView>();
        back = transform.Find("ThreeArea/Title/Back").GetComponent<Button>();
        infoView = transform.Find("ThreeArea/Info");
        threeArea = transform.Find("ThreeArea");
        styleScrollView = threeArea.transform.Find("StyleScrollView").GetComponent<ScrollRect>();
        content = styleScrollView.transform.Find("Viewport/Content");
        toggle = styleScrollView.transform.Find("Toggle").GetComponent<Toggle>();
        (Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController).HideOrActiveRightView(false);
        
        publicTg = transform.Find("ThreeArea/TopPanel/PublicTg").GetComponent<Toggle>();
        privateTg = transform.Find("ThreeArea/TopPanel/PrivateTg").GetComponent<Toggle>();
        supplyTg = transform.Find("ThreeArea/TopPanel/SupplyTg").GetComponent<Toggle>();
        collectionTg = transform.Find("ThreeArea/TopPanel/CollectionTg").GetComponent<Toggle>();
        searchInfoBox = transform.Find("ThreeArea/SearchInfoBox").GetComponent<SearchInfoBox>();
        styleFilterBox = transform.Find("ThreeArea/StyleFilterBox").GetComponent<StyleFilterBox>();
        noText = transform.Find("ThreeArea/NoText");
    }


    void Update()
    {
        // Both checks run on the same press, the info popup first. The hit test in
        // UIUtility.IsHitUI decides whether each callback hides the popup or destroys the view.
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(infoView, null, () =>
            {
                infoView.gameObject.SetActive(false);
            });

            UIUtility.IsHitUI(threeArea, null, () =>
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView);
            });
        }

    }

    /// <summary>
    /// Undoes the hide done in WhenAwake, so the JoinToolView right panel reappears whenever this
    /// view is destroyed.
    /// </summary>
    void OnDestroy()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController).HideOrActiveRightView(true);
    }
}
