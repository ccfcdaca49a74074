/*
 * Runs a Unity tool panel for tiling a surface. WhenAwake finds its child controls by path, builds
 * the toggle groups and wires their clicks, then BeginDo lays out the foldable row lists in the
 * china area. Main-tab clicks swap which of three areas is visible, and second-tab clicks swap
 * four sub-areas. The divide buttons, or the L, R and C keys, set AreaDraw.State. Clicking a
 * texture button slides in a browser panel whose pages come from JoinToolModel.Instance, which
 * holds the filters, the selected paving name and PavingDict, the index-keyed item map the scroll
 * view reads back through FillItemHandler; Close ends drawing, restores the camera and hands the
 * screen back to DecorateView.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class JoinToolView : ViewPresenter
{
    public Transform toolArea;

    public Transform mainArea;
    public Transform mainToggle;

    public Transform secondArea;
    public Transform secondToggle;

    //上次MAINTOGGLR点击ID
    public int MinlastClickId = -1;
    //上次SECONDTOGGLR点击ID
    public int SecondLastClickid = -1;

    /// <summary>
    /// Each group is built in WhenAwake from the ToggleButtons found under its area. GetIsOnIndex
    /// on a group gives -1 when nothing is on, which ExecuteClose and OnDivid test.
    /// </summary>
    public MyToggleGroup minTogGroup;
    public MyToggleGroup secondTogGroup;
    public MyToggleGroup textureGroup;
    public MyToggleGroup pavingGroup;
    public MyToggleGroup divideGroup;

    //MainToggleView
    //DivideView
    private Transform divideArea;
    private Transform divideGroud;
    //FloorView
    private Transform floorArea;
    private Transform floorGroud;
    //ChinaView
    private Transform chinaArea;
    private Transform chinaGroud;
    //SecondToggleView
    private Transform styleArea;
    private Transform alignArea;
    private Transform seamArea;
    private Transform pavingArea;



    //ChinaView
    //AloneView
    public TextView aloneOpenName;
    Transform aloneContent;
    /// <summary>
    /// Fold flags: true while the matching list shows its rows past the sixth. BeginDo's header
    /// listeners flip them and read them to place the blocks below.
    /// </summary>
    bool isAlone = false;
    GameObject aloneOpen, aloneClose;

    //DoubleView
    public TextView doubleOpenName;
    Transform doubleContent;
    bool isdouble = false;

    //MoreView
    public TextView moreOpenName;
    Transform moreContent;
    bool ismore = false;

    //WaveView
    public TextView waveOpenName;
    Transform waveContent;
    bool iswave = false;
    GameObject waveOpen, waveClose;
    /// <summary>
    /// Row blocks stacked top to bottom in DivideContent. BeginDo tweens doubleT, moreT and waveT
    /// by anchored Y so each starts below the open height of the blocks above it.
    /// </summary>
    public Transform aloneT, doubleT, moreT, waveT;
    Transform scrollbar;
    RectTransform divideContent;

    //AlignView
    public Scrollbar Xscrollbar;
    public Scrollbar Yscrollbar;
    public Scrollbar Ascrollbar;
    public InputField Xinput;
    public InputField Yinput;
    public InputField Ainput;

    //粉刷缝隙视图inputfile输入框数值y轴保存
    float alony = 0;
    float doubley = 0;
    float morey = 0;
    float wavey = 0;


    public RectTransform threeArea;
    private Transform title;
    private SupScrollView supScrollView;
    private Toggle publicTg;
    private Toggle privateTg;
    private Toggle supplyTg;
    private Toggle collectionTg;
    private Text noText;
    public SearchInfoBox searchInfoBox;
    public StyleFilterBox styleFilterBox;
    private Text text;
    private Button back;
    private Transform infoView;
    private RawImage infoRawImage;
    public JoinInfoView info;

    /// <summary>
    /// Label colours for the library tabs: grey when off, white when on.
    /// </summary>
    Color normalColor = new Color(0.6f, 0.6f, 0.6f);
    Color selectColor = new Color(1, 1, 1);

    protected override void WhenAwake()
    {
        transform.Find("Title/Close").GetComponent<Button>().onClick.AddListener(() => { Close(); });
        transform.Find("Title/Back").GetComponent<ImageView>().AddClickListener(BackClick);
        transform.Find("Title/Modeling").GetComponent<Button>().onClick.AddListener(ModelingClick);
        // Lookups here go by child path, so a renamed prefab node makes Find return null and the
        // following GetComponent or Find call throw.
        toolArea = transform.Find("ContentBackGroud/ToolArea");

        mainArea = toolArea.Find("MainArea");
        divideArea = mainArea.Find("DivideArea");
        divideGroud = mainArea.Find("DivideGroud");
        floorArea = mainArea.Find("FloorArea");
        floorGroud = mainArea.Find("FloorGroud");
        chinaArea = mainArea.Find("ChinaArea");
        chinaGroud = mainArea.Find("ChinaGroud");

        secondArea = toolArea.Find("SecondArea");
        styleArea = secondArea.Find("StyleArea");
        alignArea = secondArea.Find("AlignArea");
        seamArea = secondArea.Find("SeamArea");
        pavingArea = secondArea.Find("PavingArea");
        secondToggle = secondArea.Find("SecondToggle");

        mainToggle = mainArea.Find("MainToggle");

        //ChinaArea
        aloneContent = chinaArea.Find("DivideContent/Alone/AloneContent");
        aloneOpenName = chinaArea.Find("DivideContent/Alone/UpContent/AloneOpenName").GetComponent<TextView>();
        aloneOpen = aloneOpenName.transform.Find("OpenToggle").gameObject;
        aloneClose = aloneOpenName.transform.Find("CloseToggle").gameObject;
        aloneT = chinaArea.Find("DivideContent/Alone");

        doubleT = chinaArea.Find("DivideContent/Double");
        moreT = chinaArea.Find("DivideContent/More");
        waveT = chinaArea.Find("DivideContent/Wave");
        doubleOpenName = chinaArea.Find("DivideContent/Double/UpContent/DoubleOpenName").GetComponent<TextView>();
        doubleContent = chinaArea.Find("DivideContent/Double/DoubleContent");

        moreOpenName = chinaArea.Find("DivideContent/More/UpContent/MoreOpenName").GetComponent<TextView>();
        moreContent = chinaArea.Find("DivideContent/More/MoreContent");

        waveOpenName = chinaArea.Find("DivideContent/Wave/UpContent/WaveOpenName").GetComponent<TextView>();
        waveContent = chinaArea.Find("DivideContent/Wave/WaveContent");
        waveOpen = waveOpenName.transform.Find("OpenToggle").gameObject;
        waveClose = waveOpenName.transform.Find("CloseToggle").gameObject;

        //初始化接口节点偏移y轴值20*6+118
        alony = aloneContent.childCount > 6 ? ((aloneContent.childCount - 1) / 3 - 1) * 138 : 0;
        doubley = doubleContent.childCount > 6 ? ((doubleContent.childCount - 1) / 3 - 1) * 138 : 0;
        morey = moreContent.childCount > 6 ? ((moreContent.childCount - 1) / 3 - 1) * 138 : 0;
        // wavey is the whole height of the wave list, computed whatever its row count: 4 rows give
        // ((4 - 1) / 3 + 1) * 138 + 110 = 386. SetContentHeight adds it to the wave block's depth.
        wavey = ((waveContent.childCount - 1) / 3 + 1) * 138 + 110;

        scrollbar = chinaArea.Find("Scrollbar");
        // The scrollbar starts invisible; SetContentHeight fades it in or out after each layout
        // move.
        scrollbar.GetComponent<CanvasGroup>().alpha = 0;
        divideContent = chinaArea.Find("DivideContent") as RectTransform;

        //补充。
        Xscrollbar = secondArea.Find("AlignArea/Xaxle/Scrollbar").GetComponent<Scrollbar>();
        Yscrollbar = secondArea.Find("AlignArea/Yaxle/Scrollbar").GetComponent<Scrollbar>();
        Ascrollbar = secondArea.Find("AlignArea/Angle/Scrollbar").GetComponent<Scrollbar>();
        Xinput = secondArea.Find("AlignArea/Xaxle/InputField").GetComponent<InputField>();
        Yinput = secondArea.Find("AlignArea/Yaxle/InputField").GetComponent<InputField>();
        Ainput = secondArea.Find("AlignArea/Angle/InputField").GetComponent<InputField>();

        // Only field-to-bar updates are set up: typing in a field moves its scrollbar.
        Xinput.onValueChanged.AddListener(XinputListen);
        Yinput.onValueChanged.AddListener(YinputListen);
        Ainput.onValueChanged.AddListener(AinputListen);

        // BeginDo must come after the content, header and block references and the offsets alony,
        // doubley, morey and wavey, since it reads them at once and inside its click listeners.
        BeginDo();

        ToggleButton[] minToggles = mainToggle.GetComponentsInChildren<ToggleButton>();
        ToggleButton[] secondToggles = secondToggle.GetComponentsInChildren<ToggleButton>();
        secondTogGroup = new MyToggleGroup(secondToggles);
        minTogGroup = new MyToggleGroup(minToggles);

        // The clicked button's index field is what MinSetActivity and SecondSetActivity map to an
        // area, so each button's index decides which area it opens.
        for (int i = 0; i < minTogGroup.childrens.Length; i++)
        {
            minTogGroup.childrens[i].ClickAction += MinClickEvent;
        }
        for (int i = 0; i < secondTogGroup.childrens.Length; i++)
        {
            secondTogGroup.childrens[i].ClickAction += SecondClickEvent;
        }

        ToggleButton[] divideToggles = divideArea.GetComponentsInChildren<ToggleButton>();
        divideGroup = new MyToggleGroup(divideToggles);
        for (int i = 0; i < divideGroup.childrens.Length; i++)
        {
            // canSamePress lets the selected draw button register a second press, the path by
            // which OnDivid ends drawing.
            divideGroup.childrens[i].canSamePress = true;
            divideGroup.childrens[i].ClickAction += OnDivid;
        }

        // Inactive buttons are included because rows past the sixth in a folded list are
        // deactivated by OpenClose, yet they must still join the group.
        ToggleButton[] chinaTogs = chinaArea.GetComponentsInChildren<ToggleButton>(true);

        ToggleButton[] floorTogs = floorArea.GetComponentsInChildren<ToggleButton>(true);

        List<ToggleButton> floorList = new List<ToggleButton>();

        floorList = floorTogs.ToList<ToggleButton>();
        List<ToggleButton> chinaList = chinaTogs.ToList<ToggleButton>();

        // Floor and china buttons go into one textureGroup, floor first. Every one of them opens
        // the browser through OnPavingClick.
        floorList.AddRange(chinaList);

        ToggleButton[] togs = floorList.ToArray();

        textureGroup = new MyToggleGroup(togs);

        for (int i = 0; i < textureGroup.childrens.Length; i++)
        {
            textureGroup.childrens[i].ClickAction += OnPavingClick;
        }

        ToggleButton[] sedondToggles = secondArea.Find("PavingArea").GetComponentsInChildren<ToggleButton>();
        pavingGroup = new MyToggleGroup(sedondToggles);

        // An empty PavingDict exists from the start, so FillItemHandler and BeginChangePage can
        // read it before the first load replaces it.
        JoinToolModel.Instance.PavingDict = new Dictionary<int, AssetItem>();

        //ThreeView
        threeArea = toolArea.transform.Find("ThreePanel/ThreeArea").GetComponent<RectTransform>();
        // The browser panel stays hidden until OnPavingClick shows it and slides it in.
        threeArea.gameObject.SetActive(false);

        title = toolArea.Find("ThreePanel/ThreeArea/Title");
        text = title.Find("Text").GetComponent<Text>();
        back = title.Find("Back").GetComponent<Button>();
        infoView = toolArea.transform.Find("Info");
        infoRawImage = infoView.Find("RawImage").GetComponent<RawImage>();

        supScrollView = toolArea.Find("ThreePanel/ThreeArea/SupScrollView").GetComponent<SupScrollView>();
        // The scroll view pulls data through these two callbacks: FillItemHandler fills one
        // visible cell by index, and BeginChangePage fetches the next page.
        supScrollView.FillItem = FillItemHandler;
        supScrollView.BeginChangePage = BeginChangePage;

        back.onClick.AddListener(BackBtnClick);

        publicTg = threeArea.Find("TopPanel/PublicTg").GetComponent<Toggle>();
        privateTg = threeArea.Find("TopPanel/PrivateTg").GetComponent<Toggle>();
        supplyTg = threeArea.Find("TopPanel/SupplyTg").GetComponent<Toggle>();
        collectionTg = threeArea.Find("TopPanel/CollectionTg").GetComponent<Toggle>();

        searchInfoBox = threeArea.Find("SearchInfoBox").GetComponent<SearchInfoBox>();
        styleFilterBox = threeArea.Find("StyleFilterBox").GetComponent<StyleFilterBox>();

        noText = threeArea.Find("NoText").GetComponent<Text>();

        // Search box callbacks: the keyword and brand are stored on the model, and the type
        // callback does nothing.
        searchInfoBox.FillInfo(KeywordHandler, TypeHandler, BrandHandler, "素材");

        // isOn is set before the listener is added, so the public tab starts selected without
        // firing PublicTgChanged and loading items during Awake.
        publicTg.isOn = true;

        publicTg.onValueChanged.AddListener(PublicTgChanged);

        privateTg.onValueChanged.AddListener(PrivateTgChanged);

        UITipListener.Get(supplyTg.gameObject).SetTextInfo("升级中", 1);

        collectionTg.onValueChanged.AddListener(CollectionTgChanged);
        
        info = toolArea.transform.Find("Info1").GetComponent<JoinInfoView>();
        // base.WhenAwake runs last, after the references above are in place.
        base.WhenAwake();
    }

    /// <summary>
    /// Slides the browser panel back to x = -884 over 0.3 s (OnPavingClick brings it to -298), then
    /// calls textureGroup.Refresh. The panel stays active and is only moved.
    /// </summary>
    public void BackBtnClick()
    {
        threeArea.DOAnchorPos(new Vector2(-884, threeArea.anchoredPosition.y), 0.3f).Play();
        textureGroup.Refresh();
    }

    /// <summary>
    /// Appends the page the scroll view asks for at supScrollView.CurPage, from the same source as
    /// the first page: collections when collectionTg is on, otherwise the filtered asset search.
    /// New items are keyed from the current count, so with 20 items held a page of 20 goes to keys
    /// 20 to 39 and CurCount becomes 40. This keeps the keys contiguous from 0, as
    /// FillItemHandler's lookup by index expects. An empty page changes nothing.
    /// </summary>
    void BeginChangePage()
    {
        if (!collectionTg.isOn)
        {
            JoinToolModel.Instance.GetAssetItems(supScrollView.CurPage, (AssetItems list) =>
            {
                if (list.Count != 0)
                {
                    var tempLast = JoinToolModel.Instance.PavingDict.Count;
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        JoinToolModel.Instance.PavingDict.Add(tempLast + i, list.Items[i]);
                    }

                    supScrollView.CurCount = JoinToolModel.Instance.PavingDict.Count;
                    supScrollView.AddNewInfo();
                }
            });
        }
        else
        {

            JoinToolModel.Instance.GetCollectItems(supScrollView.CurPage, (AssetItems list) =>
            {
                if (list.Count != 0)
                {
                    var tempLast = JoinToolModel.Instance.PavingDict.Count;
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        JoinToolModel.Instance.PavingDict.Add(tempLast + i, list.Items[i]);
                    }

                    supScrollView.CurCount = JoinToolModel.Instance.PavingDict.Count;
                    supScrollView.AddNewInfo();
                }
            });
        }
    }

    /// <summary>
    /// Fills cell tra for slot index from PavingDict; an index not yet loaded leaves the cell as it
    /// was. Each cell gets infoView and PavingHandler, through which a clicked item reaches the
    /// JoinInfoView in info.
    /// </summary>
    void FillItemHandler(int index, Transform tra)
    {
        PavingItemView pavingItemView = tra.GetComponent<PavingItemView>();
        if (JoinToolModel.Instance.PavingDict.ContainsKey(index))
        {
            pavingItemView.FillItem(index, JoinToolModel.Instance.PavingDict[index], infoView, PavingHandler);

        }
    }

    void PavingHandler(GameObject obj, AssetItem pavingItem)
    {
        info.FillInfo(obj, pavingItem, false);
    }

    /// <summary>
    /// 补充界面进来，首先是选择贴图，对应铺贴类型，搜索接口参数
    /// </summary>
    /// <param name="pavingName"></param>
    void FillScrollViewItem(string pavingName)
    {
        // Order: the model's texture is released, the new paving name is stored, then page 1 is
        // reloaded with reset filters.
        JoinToolModel.Instance.ReleaseTexture();
        JoinToolModel.Instance.selectPavingName = pavingName;

        GetAssetItems();
    }

    /// <summary>
    /// Starts a fresh search. Both filter maps are reset to empty, and the style filter box is
    /// rebuilt from the model's category and the private-tab state. Page 1 is then fetched and
    /// replaces PavingDict with keys 0 upward, and noText shows only when the result's Count is 0.
    /// </summary>
    void GetAssetItems()
    {
        JoinToolModel.Instance.filterDict = new Dictionary<int, string>();
        JoinToolModel.Instance.stylefilterDict = new Dictionary<int, string>();

        // ActionHandler is the filter box's callback, so later filter changes go through it rather
        // than through this method.
        styleFilterBox.FillItem(JoinToolModel.Instance.GetCategory(), privateTg.isOn, ActionHandler);

        JoinToolModel.Instance.GetAssetItems(1, (AssetItems list) =>
        {
            if (list.Count == 0)
            {
                noText.gameObject.SetActive(true);
            }
            else
            {
                noText.gameObject.SetActive(false);
            }
            
            JoinToolModel.Instance.PavingDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                JoinToolModel.Instance.PavingDict.Add(i, list.Items[i]);
            }
            // Both the result's Count and the size of the returned page are passed;
            // BeginChangePage later appends pages beyond the first.
            supScrollView.FillCurScrollView(list.Count, list.Items.Count);
        });
    }

    /// <summary>
    /// 存放这几个筛选条件
    /// </summary>
    /// <param name="brandId"></param>
    /// <param name="brandSortId"></param>
    /// <param name="tagId"></param>
    /// <param name="colorDict"></param>
    /// <param name="styleDict"></param>
    void ActionHandler(int brandId, int brandSortId, int tagId, Dictionary<int, string> colorDict, Dictionary<int, string> styleDict)
    {
        // Stores each filter from the style filter box on the model, replacing both maps. It then
        // reloads page 1 the same way GetAssetItems does, so paging restarts after each filter
        // change.
        JoinToolModel.Instance.brandID = brandId;
        JoinToolModel.Instance.brandsortid = brandSortId;
        JoinToolModel.Instance.tag = tagId;
        JoinToolModel.Instance.filterDict = colorDict;
        JoinToolModel.Instance.stylefilterDict = styleDict;

        JoinToolModel.Instance.GetAssetItems(1, (AssetItems list) =>
        {
            if (list.Count == 0)
            {
                noText.gameObject.SetActive(true);
            }
            else
            {
                noText.gameObject.SetActive(false);
            }

            JoinToolModel.Instance.PavingDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                JoinToolModel.Instance.PavingDict.Add(i, list.Items[i]);
            }

            supScrollView.FillCurScrollView(list.Count, list.Items.Count);
        });
    }

    void Update()
    {
        // A held right button cancels the selected draw button on each frame, unless the pointer
        // is over the divide buttons (see ExecuteClose).
        if (Input.GetMouseButton(1))
        {
            ExecuteClose();
        }
        // On a left press, UIUtility.IsHitUI tests infoView and is given a callback that hides the
        // item info popup.
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(infoView, null, () =>
            {
                infoView.gameObject.SetActive(false);
            });
        }

        KeyCodeControll();
    }

    /// <summary>
    /// L--0 R--1 C--2
    /// </summary>
    void KeyCodeControll()
    {
        //如果有其他按钮被点击，跳出
        if (Input.anyKey)
        {
            return;
        }

        //光标聚焦在inputfile上
        if (UIUtility.IsFocusOnInputField)
        {
            return;
        }

        // GetKeyUp fires in the frame the key is released. The anyKey check above skips it while
        // any other key or mouse button is still held, so a chord such as Ctrl+C does not switch
        // the draw mode. KeyCodeValue slides the browser back, clicks the first main tab to show
        // the divide area, then clicks divide button 0, 1 or 2. Through OnDivid, L, R and C thus
        // become drawline, drawrect and drawcircle.
        if (Input.GetKeyUp(KeyCode.L))
        {
            KeyCodeValue(0);
            Debug.Log("按钮：L");

        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            KeyCodeValue(1);
            Debug.Log("按钮：R");

        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            KeyCodeValue(2);
            Debug.Log("按钮：C");

        }
    }

    //绘制
    void KeyCodeValue(int index)
    {
        //返回上个界面
        BackBtnClick();
        //铺砖
        UIClickListener.Get(minTogGroup.childrens[0].gameObject).OnClick();

        //合缝点击效果
        UIClickListener.Get(divideGroup.childrens[index].gameObject).OnClick();
    }

    /// <summary>
    /// Sets up the row blocks in the china area at start. The alone list gets a fold header only
    /// with more than 6 rows; it starts folded. Each header click flips isAlone, swaps the open and
    /// close icons and tweens the blocks below to new Y positions, calling SetContentHeight once
    /// the wave block arrives. A list too short to fold has its header hidden.
    /// </summary>
    public void BeginDo()//开始这里
    {
        if (aloneContent.childCount > 6)
        {
            OpenClose(aloneContent, false);
            aloneOpenName.AddClickListener((GameObject go) =>
            {
                // Folding: double returns to -276, and wave returns to its base of -968 plus the
                // extra height of whichever lists below are open. For example, with double open
                // and more folded, wave goes to -(968 + doubley).
                if (isAlone)
                {
                    OpenClose(aloneContent, !isAlone);
                    aloneClose.SetActive(false);
                    aloneOpen.SetActive(true);
                    isAlone = !isAlone;
                    doubleT.GetComponent<RectTransform>().DOAnchorPosY(-276, 0.2f).Play();
                    if (isdouble)
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + morey), 0.2f).Play();
                    else
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + 0), 0.2f).Play();
                    if (ismore && isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!ismore && !isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + 0), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });

                    }
                    else if (isdouble && !ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + doubley), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!isdouble && ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                }
                else
                {
                    // Unfolding adds alony to each block below. With alony 276 and both other
                    // lists folded, double moves to -552, more to -898 and wave to -1244.
                    OpenClose(aloneContent, !isAlone);
                    aloneClose.SetActive(true);
                    aloneOpen.SetActive(false);
                    isAlone = !isAlone;
                    doubleT.GetComponent<RectTransform>().DOAnchorPosY(-(276 + alony), 0.2f).Play();

                    if (isdouble)
                    {
                        Debug.Log("isdouble" + doubley);
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + doubley + alony), 0.2f).Play();
                    }
                    else
                    {
                        moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + alony), 0.2f).Play();
                    }
                    if (ismore && isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley + alony), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!ismore && !isdouble)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + alony), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });

                    }
                    else if (isdouble && !ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + doubley + alony), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                    else if (!isdouble && ismore)
                    {
                        waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + alony), 0.2f).Play().OnComplete(() =>
                        {
                            SetContentHeight();
                        });
                    }
                }
            });
        }
        else
        {
            aloneOpenName.gameObject.SetActive(false);
        }
        ///依次向上提升
        if (doubleContent.childCount > 15)
        {
            // With more than 15 double rows, more and wave are pushed down once by doubley at
            // start, and the content height is reset when the wave tween ends. With 15 or fewer,
            // the double header is hidden.
            moreT.GetComponent<RectTransform>().DOAnchorPosY(-(622 + doubley), 0.2f).Play();
            waveT.GetComponent<RectTransform>().DOAnchorPosY(-(968 + morey + doubley), 0.2f).Play().OnComplete(() =>
            {
                SetContentHeight();
            });
        }
        else
        {
            doubleOpenName.gameObject.SetActive(false);
        }
        if (moreContent.childCount > 9)
        {
        }
        else
        {
            // A more list of 9 rows or fewer has its header hidden.
            moreOpenName.gameObject.SetActive(false);
        }
        // The wave list gets fold behaviour only above 1000 rows. Below that, its header is hidden
        // and OpenClose is not applied to it.
        if (waveContent.childCount > 1000)
        {
            OpenClose(waveContent, false);
            waveOpenName.AddClickListener((GameObject go) =>
            {
                if (iswave)
                {
                    OpenClose(waveContent, !iswave);
                    waveClose.SetActive(false);
                    waveOpen.SetActive(true);
                    iswave = !iswave;
                }
                else
                {
                    OpenClose(waveContent, !ismore);
                    waveClose.SetActive(true);
                    waveOpen.SetActive(false);
                    iswave = !iswave;
                }
            });
        }
        else
        {
            waveOpenName.gameObject.SetActive(false);
        }
    }
    //根据div的大小显示scrollbar
    public void SetContentHeight()
    {
        // DivideContent is sized to reach the bottom of the wave block: its height is the block's
        // depth plus wavey, so a block at y -968 with wavey 386 gives 1354. Above 1216 the
        // scrollbar fades in; otherwise it fades out.
        float y = -waveT.localPosition.y;
        divideContent.sizeDelta = new Vector2(divideContent.rect.width, y + wavey);
        if (divideContent.rect.height > 1216)
        {
            scrollbar.GetComponent<CanvasGroup>().DOFade(1, 0.2f).Play();
        }
        else
        {
            scrollbar.GetComponent<CanvasGroup>().DOFade(0, 0.2f).Play();
        }
    }
    //MainToggle按钮树
    public void MinClickEvent(GameObject clickObject)
    {
        // MinlastClickId is -1 only before the first click, and that click just shows the clicked
        // area. Later clicks hide the area recorded last time and show the new one. The recorded
        // id is read from the group's selection, not from the clicked button.
        int clickid = clickObject.GetComponent<ToggleButton>().index;
        if (MinlastClickId == -1)
        {
            MinlastClickId = minTogGroup.GetIsOnIndex();
            MinSetActivity(clickid, true);
        }
        else
        {
            MinSetActivity(MinlastClickId, false);
            MinSetActivity(clickid, true);
            MinlastClickId = minTogGroup.GetIsOnIndex();
        }
    }
    public void SecondClickEvent(GameObject clickObject)
    {
        // The second row follows the same scheme through SecondSetActivity.
        int clickid = clickObject.GetComponent<ToggleButton>().index;
        if (SecondLastClickid == -1)
        {
            SecondLastClickid = secondTogGroup.GetIsOnIndex();
            SecondSetActivity(SecondLastClickid, true);
        }
        else
        {
            SecondSetActivity(SecondLastClickid, false);
            SecondSetActivity(clickid, true);
            SecondLastClickid = secondTogGroup.GetIsOnIndex();
        }
    }
    public void MinSetActivity(int id, bool isHide)
    {

        // 0 switches the divide area and its ground node, 1 the china pair, and 2 the floor pair;
        // other ids do nothing. true activates the pair and false deactivates it.
        switch (id)
        {
            case 0:
                divideArea.gameObject.SetActive(isHide);
                divideGroud.gameObject.SetActive(isHide);
                break;
            case 1:
                chinaArea.gameObject.SetActive(isHide);
                chinaGroud.gameObject.SetActive(isHide);
                break;
            case 2:
                floorArea.gameObject.SetActive(isHide);
                floorGroud.gameObject.SetActive(isHide);
                break;
        }
    }
    public void SecondSetActivity(int id, bool isHide)
    {
        // 0 is style, 1 align, 2 seam and 3 paving; other ids do nothing.
        switch (id)
        {
            case 0:
                styleArea.gameObject.SetActive(isHide);

                break;
            case 1:
                alignArea.gameObject.SetActive(isHide);
                break;
            case 2:
                seamArea.gameObject.SetActive(isHide);
                break;
            case 3:
                pavingArea.gameObject.SetActive(isHide);
                break;
        }
    }
    //接口列表开合
    public void OpenClose(Transform parent, bool isopen)
    {
        // Only rows from index 6 on are touched, so the first six stay as they are and a list of
        // six or fewer is left alone. Hiding a row also sets ignoreLayout, so the layout group
        // stops reserving space for it; showing the row clears it. Each such row needs a
        // LayoutElement. Rows already in the wanted state are skipped.
        if (isopen)
        {
            if (parent.childCount > 6)
            {
                for (int i = 6; i < parent.childCount; i++)
                {
                    if (!parent.GetChild(i).gameObject.activeSelf)
                    {
                        parent.GetChild(i).gameObject.SetActive(true);

                        parent.GetChild(i).GetComponent<LayoutElement>().ignoreLayout = false;
                    }
                }
            }
            else
            {
                return;
            }

        }
        else
        {
            if (parent.childCount > 6)
            {
                for (int i = 6; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).gameObject.activeSelf)
                    {
                        parent.GetChild(i).gameObject.SetActive(false);

                        parent.GetChild(i).GetComponent<LayoutElement>().ignoreLayout = true;
                    }
                }

            }
            else
            {
                return;
            }
        }
    }
    ///inputfile绑定滚动条滑动事件
    public void XinputListen(string inpString)
    {
        float temp;
        // Text that does not parse as a float is ignored; otherwise the number goes straight to
        // the scrollbar value.
        if (!float.TryParse(inpString, out temp))
            return;
        Xscrollbar.value = temp;
    }
    public void YinputListen(string inpString)
    {
        float temp;
        if (!float.TryParse(inpString, out temp))
            return;
        Yscrollbar.value = temp;
    }
    public void AinputListen(string inpString)
    {
        int temp;
        // The angle field takes whole degrees and maps 0 to 360 onto the bar's 0 to 1. For
        // example, 90 gives 0.25, 450 is clamped to 1 and a negative value to 0. Decimal text
        // fails int.TryParse and is ignored.
        if (!int.TryParse(inpString, out temp))
            return;
        float temp2 = temp * 1f / 360f;
        Ascrollbar.value = Mathf.Clamp01(temp2);
    }
    ///绘制
    public void OnDivid(GameObject divid)
    {
        // This uses the group's current selection rather than the button that was clicked. When
        // the selected button is pressed again (or ExecuteClose turns it off), the selection is -1
        // and the draw mode ends.
        switch (divideGroup.GetIsOnIndex())
        {
            case 0:
                AreaDraw.State = DrawAreaState.drawline;
                break;
            case 1:
                AreaDraw.State = DrawAreaState.drawrect;
                break;
            case 2:
                AreaDraw.State = DrawAreaState.drawcircle;
                break;
            default:
                AreaDraw.State = DrawAreaState.none;
                break;
        }
    }
    /// <summary>
    /// 铺贴按钮点击
    /// </summary>
    /// <param name="item"></param>
    private void OnPavingClick(GameObject item)
    {
        // The button's GameObject name becomes the model's selectPavingName, and its child Text
        // becomes the panel title. The panel is activated before it slides to x = -298, then the
        // list reloads for that name.
        JoinToolModel.Instance.selectPavingName = item.name;
        text.text = item.transform.Find("Text").GetComponent<Text>().text;
        threeArea.gameObject.SetActive(true);

        threeArea.DOAnchorPos(new Vector2(-298, threeArea.anchoredPosition.y), 0.3f).Play();
        FillScrollViewItem(item.name);
    }

    public void Close(bool easing = true)
    {
        // Order: AreaDraw is closed and any draw button cancelled. The camera then returns to its
        // last view, animated when easing is set and at once otherwise. Next, this view is
        // destroyed and DecorateView shown. Finally, paving ends and the AreaDraw component is
        // disabled.
        GlobalValue._2DParent.GetComponent<AreaDraw>().Close();

        ExecuteClose();
        //恢复摄像机
        if (easing)
        {
            CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);

        }
        else
        {
            CameraControl.Instance.SetCameraView(CameraControl.Instance.LastView);
        }


        ViewHelper.Close();
        UIManager.Instance.DestroyUI(UIType.JoinToolView);
        UIManager.Instance.ShowUI(UIType.DecorateView);

        GlobalValue._2DParent.GetComponent<AreaDraw>().EndPaving();
        GlobalValue._2DParent.GetComponent<AreaDraw>().enabled = false;
    }

    /// <summary>
    /// 关闭时把绘制按钮取消
    /// </summary>
    public void ExecuteClose()
    {
        //取消绘制按钮
        int id = divideGroup.GetIsOnIndex();
        // The draw button is turned off only when one is selected and the pointer is not over the
        // divide buttons, so a right click on those buttons keeps the mode. ForceChangeState is
        // given the selected index.
        if (!UIUtility.IsHitUI(divideArea) && id != -1)
        {
            divideGroup.ForceChangeState(id);
        }
    }

    void BackClick(GameObject obj)
    {
        Close();
    }

    /// <summary>
    /// Leaves paving for the model tool on the same surface, whose shapes attach to it by its
    /// name (a wall face by its path under the wall surfaces, as face names repeat).
    /// </summary>
    void ModelingClick()
    {
        // The attached surface must have a parent for this check. A face whose grandparent is
        // WallSurfacesParent gets an id such as "Wall2/Front"; any other surface gets just its own
        // name. Both values are read before Close(false), which switches the camera without easing
        // before the model view opens.
        Transform surface = GlobalValue._2DParent.GetComponent<AreaDraw>().attach.transform;
        string id = surface.parent.parent == DataController.Instance.WallSurfacesParent ? surface.parent.name + "/" + surface.name : surface.name;
        Close(false);
        MaterialControl.EnterModelingView(surface.gameObject, id);
    }

    #region 补充界面

    void PublicTgChanged(bool arg0)
    {
        Debug.Log("公有库点击");
        // Choosing the public library clears the model's spaceID and reruns the search; switching
        // it off only greys the label.
        if (arg0)
        {
            JoinToolModel.Instance.spaceID = string.Empty;
            GetAssetItems();

            publicTg.transform.Find("Label").GetComponent<Text>().color = selectColor;
        }
        else
        {
            publicTg.transform.Find("Label").GetComponent<Text>().color = normalColor;
        }

    }

    void PrivateTgChanged(bool arg0)
    {
        Debug.Log("私有库点击");
        if (arg0)
        {
            // The private library searches under the current user's workspace id.
            JoinToolModel.Instance.spaceID = UserHelper.User.WorkspaceId;

            GetAssetItems();

            privateTg.transform.Find("Label").GetComponent<Text>().color = selectColor;
        }
        else
        {
            privateTg.transform.Find("Label").GetComponent<Text>().color = normalColor;
        }
    }

    void SupplyTgChanged(bool arg0)
    {
        Debug.Log("供应链点击");

    }

    void CollectionTgChanged(bool arg0)
    {
        Debug.Log("收藏按钮点");
        // Collections are loaded by CollectItems, and BeginChangePage keeps paging collections
        // while this tab is on. spaceID and the other filters are left as they were.
        if (arg0)
        {
            CollectItems();

            collectionTg.transform.Find("Label").GetComponent<Text>().color = selectColor;
        }
        else
        {
            collectionTg.transform.Find("Label").GetComponent<Text>().color = normalColor;
        }
    }

    void CollectItems()
    {
        // Fills the list the same way as GetAssetItems, but from the collection source and without
        // resetting filters or rebuilding the style box.
        JoinToolModel.Instance.GetCollectItems(1, (AssetItems list) =>
        {
            if (list.Count == 0)
            {
                noText.gameObject.SetActive(true);
            }
            else
            {
                noText.gameObject.SetActive(false);
            }
            JoinToolModel.Instance.PavingDict = new Dictionary<int, AssetItem>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                JoinToolModel.Instance.PavingDict.Add(i, list.Items[i]);
            }
            supScrollView.FillCurScrollView(list.Count, list.Items.Count);
        });
    }

    void BrandHandler(int obj)
    {
        // Only stores the brand; nothing reloads until another search runs.
        JoinToolModel.Instance.brandID = obj;
    }

    void TypeHandler(int obj)
    {
    }

    void KeywordHandler(string obj)
    {
        // The keyword is stored for the next request; no search is started here.
        JoinToolModel.Instance.keyword = obj;
        Debug.Log("关键字搜索");
    }

    #endregion
}
