/*
 * Finds the material browser's widgets by fixed child paths on awake and exposes them to
 * MaterialModuleController, which wires all of their behaviour. The style panel starts hidden
 * until the filter button opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialModuleView : ViewPresenter
{
    public Transform topPanel;
    public SupScrollView supScrollView;
    //公有库
    public Toggle publicTg;
    //私有库
    public Toggle privateTg;
    //收藏
    public Toggle collectionTg;
    //扩充款式item
    public Transform item;
    //扩充款式
    public RectTransform stylePanel;
    //筛选显示
    public Button screenBtn;
    public DropBox dropBox;
    public SearchInfoBox searchInfoBox;
    private InputField searchInput;
    private Button searchBtn;

    /// <summary>
    /// Text colour of the chosen style tag (RGB 230,135,10); oldColor is applied to every other
    /// tag.
    /// </summary>
    public Color selectColor = new Color(230f/255, 135f / 255, 10f / 255);
    public Color oldColor = Color.blue;
    protected override void WhenAwake()
    {
        topPanel = transform.Find("TopPanel");
        supScrollView = transform.Find("SupScrollView").GetComponent<SupScrollView>();
        publicTg = topPanel.Find("PublicTg").GetComponent<Toggle>();
        privateTg = topPanel.Find("PrivateTg").GetComponent<Toggle>();
        collectionTg = topPanel.Find("CollectionTg").GetComponent<Toggle>();
        item = transform.Find("Template/Item");
        // The as-cast gives null if StylePanel has no RectTransform; the controller reads its
        // sizeDelta for the tag layout.
        stylePanel = transform.Find("StylePanel") as RectTransform;
        screenBtn = transform.Find("ScreenBtn").GetComponent<Button>();
        stylePanel.gameObject.SetActive(false);
        dropBox = transform.Find("DropBox").GetComponent<DropBox>();
        searchInfoBox = transform.Find("SearchInfoBox").GetComponent<SearchInfoBox>();
        // The search field and button are found inside SearchInfoBox's own hierarchy, not under
        // this view directly.
        searchInput = searchInfoBox.transform.Find("SearchInputField/InputField").GetComponent<InputField>();
        searchBtn = searchInfoBox.transform.Find("SearchBtn/Button").GetComponent<Button>();
    }
}
