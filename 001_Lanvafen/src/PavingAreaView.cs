/*
 * Drives the editing panel for one paved area in a Unity scene. Open receives the area model and a
 * preview material, caches child controls by path, builds one style row per diffuse texture found
 * on the area's renderer material, and wires click handlers. Start must run after Open: it reads
 * pavingArea, groovePanel and palette to build the sliders and tab toggles. User edits are not
 * applied here but sent as named commands through ViewHelper.Execute, while the view keeps only
 * layout state (row sizes, styleHeight, lastPo) to resize bg and the style area. Replacement
 * bricks arrive through the ReplaceOneBrick event, subscribed in Open and removed in OnDestroy.
 */
using static ConfigHelper;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PavingAreaView : MonoBehaviour, IControlView
{
    /// <summary>
    /// Model of the area being edited. It supplies initial control values, and ChangeSizeSlider
    /// writes a default CellSize into it when that is null.
    /// </summary>
    Lanvafen.MelvoVio.Models.PavingArea pavingArea;
    PaletteSubView palette;

    Transform styleArea;
    Transform alignArea;
    Transform seamArea;
    /// <summary>
    /// Groove settings block inside the seam area. It starts hidden and is shown by the groove
    /// toggle or, for StackBond areas that already have a groove, by SeambackChanged.
    /// </summary>
    Transform groovePanel;

    /// <summary>
    /// Preview quad; its material comes from Open's second argument, and its scale follows the
    /// texture aspect only for wave paving ways.
    /// </summary>
    MeshRenderer quad;
    /// <summary>
    /// Scroll content that holds the brick rows; FillMaterial rescales its height by the number of
    /// rows created.
    /// </summary>
    RectTransform content;
    /// <summary>
    /// Template row cloned once per brick; its size at Open time is taken as the collapsed row
    /// size.
    /// </summary>
    public GameObject Item;

    Button rotation;
    Button delete;
    Button save;

    /// <summary>
    /// Size editor that is reparented under whichever brick row is selected and hidden when none
    /// is.
    /// </summary>
    public GameObject valueView;
    public Transform pavingType;
    /// <summary>
    /// Height of valueView, added to a selected row and to the style area when that row expands.
    /// </summary>
    public float height;
    /// <summary>
    /// Row whose switch button was last clicked; ChangeTexture2D updates only this row and does
    /// nothing while it is null.
    /// </summary>
    private GameObject curSelectToggle;

    #region 选项卡
    private Toggle styleback;
    private Toggle alignback;
    private Toggle seamback;
    private Toggle grooveback;
    private Toggle openGroovePanelToggle;//打开凹槽面板开关
    private Toggle vTypeGrooveToggle;//V型凹槽开关
    private Toggle uTypeGrooveToggle;//U型凹槽开关
    private Toggle normalTypeGrooveToggle;//经典凹槽开关
    #endregion
    //背景
    private RectTransform bg;

    /// <summary>
    /// Collapsed row size, read from the template before any clone is resized.
    /// </summary>
    Vector2 oldrectSize;//老的尺寸
    /// <summary>
    /// Style area height with no row expanded; FillMaterial resets it to the bg height minus 90.
    /// </summary>
    Vector2 oldStyleAreRect;//老的样式区尺寸
    /// <summary>
    /// Either 0 or height, depending on whether a row is expanded; added into every bg height
    /// computed for the style tab.
    /// </summary>
    float styleHeight;//样式区额外高度

    private Tween htween;
    /// <summary>
    /// Brick rows in creation order, so a row's list index equals its name and its diffuse slot.
    /// </summary>
    List<Toggle> toggleList;
    /// <summary>
    /// Area renderer material that FillMaterial reads diffuse textures from.
    /// </summary>
    private Material material;

    GameObject m_AlignStylePanel;
    Button m_CustomAlignButton;
    Button m_Button1;
    Button m_Button2;
    Button m_Button3;
    Button m_Button4;
    Button m_Button5;
    Button m_Button6;
    Button m_Button7;
    Button m_Button8;
    Button m_Button9;
    Text m_AlignTypeText;

    //普通按钮颜色
    Color32 toggleNormalColor = new Color32(32, 32, 32, 130);
    //按钮选择颜色
    Color32 toggleSelectColor = new Color32(50, 50, 50, 130);

    //汀步对齐方式Toggle
    List<Toggle> pavingToggleList;
    /// <summary>
    /// Duration, in seconds, of every DOTween move and resize of the row layout.
    /// </summary>
    float moveflo = 0.3f;
    public void Open(params object[] args)
    {
        // Both lists are created first because FillMaterial, called further down, appends rows to
        // toggleList.
        toggleList = new List<Toggle>();
        pavingToggleList = new List<Toggle>();

        // Collapsed row size taken from the template before any clone is resized.
        oldrectSize = (Item.transform as RectTransform).sizeDelta;
        styleHeight = 0;
        quad = transform.Find("StyleArea/RawImageBg/Quad").GetComponent<MeshRenderer>();
        // Direct cast: a first argument that is not a PavingArea throws here. The second argument
        // becomes null through "as" if it is not a Material.
        pavingArea = (Lanvafen.MelvoVio.Models.PavingArea)args[0];
        quad.material = args[1] as Material;

        // Stored before ChangeQuadRect because that method derives the new scale from it; taking
        // it afterwards would carry the changed scale forward.
        startQuadV2 = quad.transform.localScale;

        ChangeQuadRect(quad);

        styleArea = transform.Find("StyleArea");
        oldStyleAreRect = (styleArea as RectTransform).sizeDelta;
        alignArea = transform.Find("AlignArea");
        m_AlignStylePanel = alignArea.transform.Find("AlignStylePanel").gameObject;
        pavingType = alignArea.Find("PavingType");
        seamArea = transform.Find("SeamArea");

        groovePanel = seamArea.transform.Find("GroovePanel");
        // Hidden until the groove toggle is clicked or SeambackChanged finds an existing groove.
        groovePanel.gameObject.SetActive(false);
        groovePanel.transform.Find("ValueViewPanel/GrooveWidth/Unit").GetComponent<Text>().text = Unit.Unit;

        openGroovePanelToggle = seamArea.transform.Find("GrooveToggle").GetComponent<Toggle>();
        UIClickListener.Get(openGroovePanelToggle.gameObject).ClickHandler = SetGroovePanelActive;

        vTypeGrooveToggle = groovePanel.Find("GrooveTypePanel/VTypeGrooveToggle").GetComponent<Toggle>();
        UIClickListener.Get(vTypeGrooveToggle.gameObject).ClickHandler = OnGrooveTypeToggleClick;
        uTypeGrooveToggle = groovePanel.Find("GrooveTypePanel/UTypeGrooveToggle").GetComponent<Toggle>();
        UIClickListener.Get(uTypeGrooveToggle.gameObject).ClickHandler = OnGrooveTypeToggleClick;
        normalTypeGrooveToggle = groovePanel.Find("GrooveTypePanel/NormalTypeGrooveToggle").GetComponent<Toggle>();
        UIClickListener.Get(normalTypeGrooveToggle.gameObject).ClickHandler = OnGrooveTypeToggleClick;

        // Runs the V-type handler once, so groove type 0 is sent as the starting choice each time
        // the panel opens.
        OnGrooveTypeToggleClick(vTypeGrooveToggle.gameObject);

        content = transform.Find("StyleArea/ScrollView/Viewport/Content").GetComponent<RectTransform>();
        palette = transform.Find("SeamArea/Palette").GetComponent<PaletteSubView>();
        rotation = transform.Find("SecondToggle/Rotaback").GetComponent<Button>();
        delete = transform.Find("SecondToggle/Deleteback").GetComponent<Button>();
        save = transform.Find("StyleArea/Save_Button").GetComponent<Button>();

        valueView = transform.Find("StyleArea/ValueView").gameObject;
        // Height recorded while valueView still has its designed size and parent.
        height = (valueView.transform as RectTransform).sizeDelta.y;

        rotation.onClick.AddListener(RotationClick);
        delete.onClick.AddListener(DeleteClick);
        save.onClick.AddListener(SaveClick);

        bg = transform.Find("bg").GetComponent<RectTransform>();

        // Toggle order follows the hierarchy order returned by GetComponentsInChildren;
        // ShowPavingMethod relies on this order when it indexes the list.
        pavingToggleList = new List<Toggle>(pavingType.GetComponentsInChildren<Toggle>());

        foreach (var item in pavingToggleList)
        {
            // Every paving-type toggle shares one handler, which sends the toggle's GameObject
            // name as the new paving way.
            UIClickListener.Get(item.gameObject).ClickHandler = HerringBoneChanged;
        }
        // Must come after content, bg and toggleList are ready. It also sets startItemV2, which
        // ChangeTexture2D later uses.
        FillMaterial();
        // Runs after pavingToggleList is filled because it switches one of those toggles on.
        ShowPavingMethod();

        //文理变化的
        EventDispatcher.AddListener<int, RawImage, Lanvafen.MelvoVio.Models.GoodsItem>(MyEventType.ReplaceOneBrick, ChangeTexture2D);

        m_Button7 = m_AlignStylePanel.transform.Find("GroupPanel/7_Button").GetComponent<Button>();
        m_Button8 = m_AlignStylePanel.transform.Find("GroupPanel/8_Button").GetComponent<Button>();
        m_Button9 = m_AlignStylePanel.transform.Find("GroupPanel/9_Button").GetComponent<Button>();
        m_Button4 = m_AlignStylePanel.transform.Find("GroupPanel/4_Button").GetComponent<Button>();
        m_Button5 = m_AlignStylePanel.transform.Find("GroupPanel/5_Button").GetComponent<Button>();
        m_Button6 = m_AlignStylePanel.transform.Find("GroupPanel/6_Button").GetComponent<Button>();
        m_Button1 = m_AlignStylePanel.transform.Find("GroupPanel/1_Button").GetComponent<Button>();
        m_Button2 = m_AlignStylePanel.transform.Find("GroupPanel/2_Button").GetComponent<Button>();
        m_Button3 = m_AlignStylePanel.transform.Find("GroupPanel/3_Button").GetComponent<Button>();
        m_CustomAlignButton = m_AlignStylePanel.transform.Find("CustomAlign_Button").GetComponent<Button>();
        // Listeners are attached only when all nine numbered buttons were found. Each passes its
        // own GameObject name, and AlignStyleItemButtonClick parses the first character of that
        // name.
        if (m_Button7 != null && m_Button8 != null && m_Button9 != null && m_Button1 != null && m_Button2 != null && m_Button3 != null && m_Button4 != null && m_Button5 != null && m_Button6 != null)
        {
            m_Button1.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button1.name));
            m_Button2.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button2.name));
            m_Button3.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button3.name));
            m_Button4.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button4.name));
            m_Button5.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button5.name));
            m_Button6.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button6.name));
            m_Button7.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button7.name));
            m_Button8.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button8.name));
            m_Button9.onClick.AddListener(() => AlignStyleItemButtonClick(m_Button9.name));
            m_CustomAlignButton.onClick.AddListener(() => AlignStyleItemButtonClick(m_CustomAlignButton.name));
        }

        // Label that AlignStyleItemButtonClick rewrites; it is assigned here, before any click can
        // reach the handler.
        m_AlignTypeText = m_AlignStylePanel.transform.Find("title_Text").GetComponent<Text>();
    }

    /// <summary>
    /// For wave ways, the quad keeps its stored width and its height becomes width × texture height
    /// ÷ texture width. For example, x = 2 with a 512×256 texture gives y = 1, and z is forced to
    /// 1. Other ways get the stored scale back. The wave branch needs the material's _MainTex to be
    /// set.
    /// </summary>
    private void ChangeQuadRect(MeshRenderer quad)
    {
        var tex = quad.sharedMaterial.GetTexture("_MainTex");
        if (!PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            quad.transform.localScale = startQuadV2;
        }
        else
        {
            quad.transform.localScale = new Vector3(startQuadV2.x, startQuadV2.x / tex.width * tex.height, 1);
        }
    }

    /// <summary>
    /// 汀步方式变化点击回调
    /// </summary>
    /// <param name="obj"></param>
    private void HerringBoneChanged(GameObject obj)
    {
        //切换方式时,
        foreach (var item in toggleList)
        {
            if (item.isOn)
            {
                item.isOn = false;
                // isOn is cleared before OnClick, so whatever click handling the row has sees the
                // row as deselected.
                UIClickListener.Get(item.gameObject).OnClick();
            }
        }

        ViewHelper.Execute("PavingWay", obj.name);
    }

    /// <summary>
    /// 设置凹槽设置面板的展开与关闭
    /// </summary>
    /// <param name="obj">打开面板的按钮</param>
    private void SetGroovePanelActive(GameObject obj)
    {
        // Panel visibility mirrors the toggle's state, and the same flag is sent as GrooveActive.
        bool isOn = obj.GetComponent<Toggle>().isOn;
        groovePanel.gameObject.SetActive(isOn);
        ViewHelper.Execute("GrooveActive", isOn);
    }

    /// <summary>
    /// 显示对应的汀步
    /// </summary>
    private void ShowPavingMethod()
    {
        bool isTing = false;
        int index = 0;
        for (int i = 0; i < PavingWayType.singleBrick.Count; i++)
        {
            if (pavingArea.PavingWay == PavingWayType.singleBrick[i])
            {
                // index is the 1-based position in singleBrick; it stays 0 when the way is not
                // found.
                index = i + 1;
                isTing = true;
                break;
            }
        }
        if (!isTing)
        {
            //隐藏
            pavingType.gameObject.SetActive(false);
            (alignArea as RectTransform).sizeDelta = new Vector2((alignArea as RectTransform).sizeDelta.x, 240);
        }
        else
        {
            pavingType.gameObject.SetActive(true);
            (alignArea as RectTransform).sizeDelta = new Vector2((alignArea as RectTransform).sizeDelta.x, 350);
            // Two consecutive singleBrick entries share one toggle: positions 1 and 2 map to
            // toggle 0, 3 and 4 to toggle 1, and 5 to toggle 2. For position 3 the result is 3/2 +
            // 3%2 − 1 = 1. The list must therefore hold at least half as many toggles as
            // singleBrick has entries, rounded up.
            index = index / 2 + index % 2 - 1;
            pavingToggleList[index].isOn = true;
        }
    }
    /// <summary>
    /// 变换样式
    /// </summary>
    /// <param name="s">砖的叠加顺序</param>
    /// <param name="raw">样式的纹理</param>
    /// <param name="g">砖的物体</param>
    private void ChangeTexture2D(int s, RawImage raw, Lanvafen.MelvoVio.Models.GoodsItem g)
    {
        if (curSelectToggle != null)
        {
            curSelectToggle.transform.Find("RawImage").GetComponent<RawImage>().texture = raw.texture;
            (curSelectToggle.transform.Find("RawImage") as RectTransform).sizeDelta = startItemV2;
            var nameT = curSelectToggle.transform.Find("NameText").GetComponent<Text>();
            nameT.text = g.Name;
            var sizeNameT = curSelectToggle.transform.Find("SizeName").GetComponent<Text>();
            // Sizes are multiplied by 10 for display: Size 60×30 shows as 600*300mm.
            sizeNameT.text = "尺寸:" + (g.Size.X * 10) + "*" + (g.Size.Y * 10) + "mm";
            ViewHelper.Execute("ChangeBrick", s, g);
        }
    }

    private void DeleteClick()
    {
        ViewHelper.Execute("Delete");
    }
    private void RotationClick()
    {
        ViewHelper.Execute("Rotate");
    }

    private void SaveClick()
    {
        ViewHelper.Execute("Save");
    }

    /// <summary>
    /// Builds one SliderGroup per numeric setting, each with a start value, a range and a callback
    /// that forwards changes as a named command. The groove sliders start at 0 whatever the model
    /// holds; SeambackChanged later writes the stored groove values into them.
    /// </summary>
    private void Start()
    {
        new SliderGroup(transform.Find("AlignArea/Xaxle"), pavingArea.Panner.X, 0, 2, (value) =>
         {
             ViewHelper.Execute("XPanner", value);
         });
        new SliderGroup(transform.Find("AlignArea/Yaxle"), pavingArea.Panner.Y, 0, 2, (value) =>
        {
            ViewHelper.Execute("YPanner", value);
        });
        new SliderGroup(transform.Find("AlignArea/Angle"), pavingArea.Angle, 0, 360, (value) =>
        {
            ViewHelper.Execute("Angle", value);
        });
        new SliderGroup(transform.Find("AlignArea/Raise"), pavingArea.Height, 0, 0.5f, (value) =>
        {
            ViewHelper.Execute("Raise", value);
        });
        new SliderGroup(transform.Find("SeamArea/Seam"), pavingArea.SeamSize, 0, 1, (value) =>
        {
            ViewHelper.Execute("SeamSize", value);
        });
        new SliderGroup(groovePanel.Find("ValueViewPanel/HorizontalSubsection"), 0, 0, 5, (value) =>
        {
            ViewHelper.Execute("GrooveHorizontalSubsection", value);
        });
        new SliderGroup(groovePanel.Find("ValueViewPanel/VerticalSubsection"), 0, 0, 5, (value) =>
        {
            ViewHelper.Execute("GrooveVerticalSubsection", value);
        });
        new SliderGroup(groovePanel.Find("ValueViewPanel/GrooveWidth"), 0f, 0f, 5f, (value) =>
        {
            ViewHelper.Execute("GrooveWidth", value);
        });

        // The three-argument Color constructor sets alpha to 1, so the model's seam colour
        // supplies only R, G and B.
        palette.color = new Color(pavingArea.SeamColor.R, pavingArea.SeamColor.G, pavingArea.SeamColor.B);
        palette.OnValueChange += (color) =>
        {
            ViewHelper.Execute("SeamColor", color);
        };


        // The tab toggles are looked up here rather than in Open, so they exist only once Start
        // has run.
        styleback = transform.Find("SecondToggle/Styleback").GetComponent<Toggle>();
        alignback = transform.Find("SecondToggle/Alignback").GetComponent<Toggle>();
        seamback = transform.Find("SecondToggle/Seamback").GetComponent<Toggle>();

        styleback.onValueChanged.AddListener(StylebackChanged);
        alignback.onValueChanged.AddListener(AlignBackChanged);
        seamback.onValueChanged.AddListener(SeambackChanged);


        // Called directly so the style tab is shown and bg is sized from the first frame, whatever
        // the toggle's own state is.
        StylebackChanged(true);
    }

    /// <summary>
    /// Seam tab switch. On: bg becomes 380 high, the seam area is shown, the other two areas are
    /// hidden, and groove controls are offered only for StackBond. Off: only the seam area is
    /// hidden, and bg shrinks to the 88-high header.
    /// </summary>
    private void SeambackChanged(bool arg0)
    {
        if (arg0)
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 380);

            seamArea.gameObject.SetActive(arg0);
            seamback.GetComponent<Image>().color = toggleSelectColor;
            //如果是凹缝,打开
            if (pavingArea.PavingWay == "StackBond")
            {
                openGroovePanelToggle.gameObject.SetActive(true);

                // An existing groove opens the panel and loads its horizontal and vertical counts
                // and its width into each slider and input field. The panel is shown explicitly
                // alongside the toggle.
                if (pavingArea.Groove != null)
                {
                    openGroovePanelToggle.isOn = true;
                    groovePanel.gameObject.SetActive(true);

                    int horizontalSubsection = pavingArea.Groove.Horizontal;
                    int verticalSubsection = pavingArea.Groove.Vertical;
                    float grooveWidth = pavingArea.Groove.Interval;

                    GameObject _horizontalSubsection = seamArea.transform.Find("GroovePanel/ValueViewPanel/HorizontalSubsection").gameObject;
                    _horizontalSubsection.GetComponentInChildren<Slider>().value = horizontalSubsection;
                    _horizontalSubsection.GetComponentInChildren<InputField>().text = horizontalSubsection.ToString();

                    GameObject _verticalSubsection = seamArea.transform.Find("GroovePanel/ValueViewPanel/VerticalSubsection").gameObject;
                    _verticalSubsection.GetComponentInChildren<Slider>().value = verticalSubsection;
                    _verticalSubsection.GetComponentInChildren<InputField>().text = verticalSubsection.ToString();

                    GameObject _grooveWidth = seamArea.transform.Find("GroovePanel/ValueViewPanel/GrooveWidth").gameObject;
                    _grooveWidth.GetComponentInChildren<Slider>().value = grooveWidth;
                    _grooveWidth.GetComponentInChildren<InputField>().text = grooveWidth.ToString();
                }
                else
                {
                    // With no groove, the toggle is turned off, while the panel keeps whatever
                    // visibility it already had.
                    openGroovePanelToggle.isOn = false;
                }
            }
            else
            {
                openGroovePanelToggle.gameObject.SetActive(false);
            }

            styleArea.gameObject.SetActive(!arg0);
            alignArea.gameObject.SetActive(!arg0);

        }
        else
        {
            seamArea.gameObject.SetActive(arg0);
            seamback.GetComponent<Image>().color = toggleNormalColor;
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }
    }

    /// <summary>
    /// Align tab switch. The bg height is 385 plus the paving-type row's height when that row is
    /// visible, so with a 110-high row it becomes 495.
    /// </summary>
    private void AlignBackChanged(bool arg0)
    {
        if (arg0)
        {
            // The local name hides the pavingType field, so the field is reached through this.
            float pavingType = 0;
            if (this.pavingType.gameObject.activeSelf)
            {
                pavingType = (this.pavingType as RectTransform).sizeDelta.y;
            }

            bg.sizeDelta = new Vector2(bg.sizeDelta.x, pavingType + 385);

            alignArea.gameObject.SetActive(arg0);
            alignback.GetComponent<Image>().color = toggleSelectColor;
            styleArea.gameObject.SetActive(!arg0);
            seamArea.gameObject.SetActive(!arg0);

            // Wave ways keep the tab selected and bg resized, but the align area is hidden again
            // right after being shown.
            if (PavingGenerator.IfWave(pavingArea.PavingWay))
            {
                alignArea.gameObject.SetActive(false);
            }
        }
        else
        {
            alignArea.gameObject.SetActive(arg0);
            alignback.GetComponent<Image>().color = toggleNormalColor;
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }

    }

    /// <summary>
    /// Style tab switch. bg height = 355 + content height + styleHeight, and the style area is 90
    /// less. For example, content 350 with no expanded row gives bg 705 and style area 615.
    /// </summary>
    private void StylebackChanged(bool arg0)
    {
        if (arg0)
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y + styleHeight);
            (styleArea).GetComponent<RectTransform>().sizeDelta = new Vector2(bg.sizeDelta.x, bg.sizeDelta.y - 90);
            styleback.GetComponent<Image>().color = toggleSelectColor;
            styleArea.gameObject.SetActive(arg0);
            alignArea.gameObject.SetActive(!arg0);
            seamArea.gameObject.SetActive(!arg0);

        }
        else
        {
            styleArea.gameObject.SetActive(arg0);
            styleback.GetComponent<Image>().color = toggleNormalColor;
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }

    }

    /// <summary>
    /// Destroying the GameObject triggers OnDestroy, which removes the event listener and the goods
    /// view.
    /// </summary>
    public void Close()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Per-frame keyboard handling. It is an else-if chain, so at most one branch runs in a frame,
    /// and earlier keys take precedence.
    /// </summary>
    private void Update()
    {
        //删除
        if (Input.GetKeyUp(KeyCode.Delete))
        {
            // Delete acts on key release, so one press sends one Delete command.
            ViewHelper.Execute("Delete");
        }
        else if (Input.GetKey(KeyCode.UpArrow))
        {
            // Arrow keys use GetKey, so Tuning is sent every frame the key is held, with a unit
            // direction and whether the align area is visible.
            ViewHelper.Execute("Tuning", new Vector2(0, 1), alignArea.gameObject.activeSelf);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            ViewHelper.Execute("Tuning", new Vector2(0, -1), alignArea.gameObject.activeSelf);
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            ViewHelper.Execute("Tuning", new Vector2(1, 0), alignArea.gameObject.activeSelf);
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            ViewHelper.Execute("Tuning", new Vector2(-1, 0), alignArea.gameObject.activeSelf);
        }
        else if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Holding Left Shift puts area drawing into tile-drag mode; releasing it returns to
            // none.
            AreaDraw.State = DrawAreaState.dragTile;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            AreaDraw.State = DrawAreaState.none;
        }

    }

    public void Refresh()
    {

    }

    /// <summary>
    /// 样式区添加刚铺贴的瓷砖和汀步
    /// </summary>
    public void FillMaterial()
    {
        if (PavingWayType.floorWay.Contains(pavingArea.PavingWay))
        {
            // DB for floor ways and CZ otherwise; the code is built into each switch button's name
            // and reaches JoinGoodsView through that name.
            bricktype = "DB";
        }
        else
        {
            bricktype = "CZ";
        }
        // Renderer.material gives this renderer its own material instance. The area object is
        // found by its Id under AreasParent.
        material = Singleton<DataController>.Instance.AreasParent.Find(pavingArea.Id).gameObject.GetComponent<Renderer>().material;
        Texture tex;
        int howBrickExist = 0;
        int i = 0;
        int type = 0;
        if (PavingWayType.singleBrick.Contains(pavingArea.PavingWay))
        {
            // Single-brick ways use only the first diffuse slot; every other way tries each name
            // in PavingWayType.diffuse in order.
            type = 1;
        }
        else
        {
            type = PavingWayType.diffuse.Count;//材料贴图类型为diffuse+index
        }
        for (i = 0; i < type; i++)
        {
            bool isHasKeyProperty = material.HasProperty(PavingWayType.diffuse[i]);

            if (isHasKeyProperty && pavingArea.Bricks.Count != 0)
            {
                howBrickExist++;
                tex = material.GetTexture(PavingWayType.diffuse[i]);
                GameObject item = GameObject.Instantiate(Item, content.transform);
                item.SetActive(true);
                RectTransform itemTransform = item.GetComponent<RectTransform>();
                // Each clone is shifted down by i row heights from the template position, so rows
                // stack without overlapping.
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(itemTransform.anchoredPosition.x, itemTransform.anchoredPosition.y - itemTransform.sizeDelta.y * i);
                var icon = item.transform.Find("RawImage").GetComponent<RawImage>();

                // Overwritten on every row, but all rows are clones of the same template, so the
                // value stays the template icon size.
                startItemV2 = (icon.transform as RectTransform).sizeDelta;

                icon.texture = tex;
                (icon.transform as RectTransform).sizeDelta = new Vector2(startItemV2.x, startItemV2.x / tex.width * tex.height);

                GameObject switchButton = item.transform.Find("SwitchButton").gameObject;

                // Named like "0|CZ", combining slot index and brick type; SwitchButtonClick
                // forwards this name to JoinGoodsView.
                switchButton.name = i + "|" + bricktype;
                // The row name is its index, which the click handlers parse back with int.Parse.
                item.name = i.ToString();
                // Wave and Waist rows use the handler that does not send SelectBrick.
                if (PavingWayType.Wave.Contains(pavingArea.PavingWay) || PavingWayType.Waist == pavingArea.PavingWay)
                {
                    UIClickListener.Get(item).ClickHandler = WaveToggleItemClick;

                }
                else
                {
                    UIClickListener.Get(item).ClickHandler = ToggleItemClick;

                }
                toggleList.Add(item.GetComponent<Toggle>());
                UIClickListener.Get(switchButton).ClickHandler = SwitchButtonClick;
                UIClickListener.Get(switchButton).MouseEnterHandler = SwitchButtonMouseEnter;
                UIClickListener.Get(switchButton).MouseExitHandler = SwitchButtonMouseExit;
                var nameT = item.transform.Find("NameText").GetComponent<Text>();
                // Bricks must have an entry for every diffuse slot found; a shorter list throws
                // here.
                nameT.text = pavingArea.Bricks[i].Name;

                var sizeNameT = item.transform.Find("SizeName").GetComponent<Text>();
                sizeNameT.text = "尺寸:" + (pavingArea.Bricks[i].Size.X * 10) + "*" + (pavingArea.Bricks[i].Size.Y * 10) + "mm";
                UIClickListener.Get(item).MouseEnterHandler = ShowEditImg;
                UIClickListener.Get(item).MouseExitHandler = HideEditImg;
            }
            else
            {
                break;
            }
        }
        // New height = rows × template height + half a template height. For example, a template
        // height of 100 with 3 rows gives 350, and 0 rows gives 50.
        content.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y * howBrickExist + content.sizeDelta.y / 2);
        bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y);
        // Recomputed with the same minus-90 rule as StylebackChanged, so collapsing a row later
        // returns to this height.
        oldStyleAreRect = new Vector2(bg.sizeDelta.x, bg.sizeDelta.y - 90);
    }

    private void ShowEditImg(GameObject obj)
    {
        obj.transform.Find("EditImg").gameObject.SetActive(true);
    }

    private void HideEditImg(GameObject obj)
    {
        obj.transform.Find("EditImg").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the selected brick as index + 1, or 0 when the row was deselected. It then rebuilds
    /// the size sliders for that row and re-lays all rows from the top, expanding the selected one
    /// to hold valueView.
    /// </summary>
    private void ToggleItemClick(GameObject obj)
    {
        if (obj.GetComponent<Toggle>().isOn == false)
        {
            ViewHelper.Execute("SelectBrick", 0);
        }
        else
        {
            ViewHelper.Execute("SelectBrick", int.Parse(obj.name) + 1);

        }
        // Runs even when the row was deselected, so the sliders always reflect the last clicked
        // row.
        ChangeSizeSlider(int.Parse(obj.name));
        //打开动画
        RectTransform rt = obj.transform as RectTransform;
        // Running y position. Each row moves to it, and it then drops by that row's final height.
        // With rows 80 high, a valueView height of 120, the top at 0 and row 1 selected, the rows
        // land at 0, −80 and −280.
        lastPo = (toggleList[0].transform as RectTransform).anchoredPosition.y;
        bool isClose = true;
        for (int i = 0; i < toggleList.Count; i++)
        {
            RectTransform itemrt = toggleList[i].transform as RectTransform;
            itemrt.DOAnchorPos(new Vector2(itemrt.anchoredPosition.x, lastPo), moveflo).Play();
            if (toggleList[i].GetComponent<Toggle>().isOn == true)
            {
                //动画
                valueView.gameObject.SetActive(true);
                // Reparenting makes valueView move with the selected row; it sits just below the
                // row's collapsed height.
                valueView.transform.SetParent(obj.transform);
                (valueView.transform as RectTransform).anchoredPosition = new Vector2(rt.anchoredPosition.x, -oldrectSize.y);

                itemrt.DOSizeDelta(new Vector2(oldrectSize.x, oldrectSize.y + height), moveflo).Play();
                isClose = false;
                //样式区增加整体高度 相应的 其他区域下移
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y + height), moveflo).Play();
                styleHeight = height;
                lastPo -= (oldrectSize.y + height);
            }
            else
            {
                // Unselected rows return to collapsed height, using the clicked row's width.
                itemrt.DOSizeDelta(new Vector2(rt.sizeDelta.x, oldrectSize.y), moveflo).Play();
                lastPo -= oldrectSize.y;
            }

            // Only on the last row with nothing selected: valueView is hidden, and the style area
            // animates back to its stored collapsed height.
            if (i == toggleList.Count - 1 && isClose == true)
            {
                styleHeight = 0;
                valueView.gameObject.SetActive(false);
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y), moveflo).Play();
            }
            // bg is set instantly on each pass, so the last pass decides it, while rows and the
            // style area animate over moveflo seconds.
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y + styleHeight);
        }
    }

    /// <summary>
    /// 凹槽类型Toggle点击事件
    /// </summary>
    /// <param name="obj">凹槽类型的某一Toggle</param>
    private void OnGrooveTypeToggleClick(GameObject obj)
    {
        // Maps toggle names to groove types 0, 1 and 2; any other name sends nothing.
        switch (obj.name)
        {
            case "VTypeGrooveToggle":
                ViewHelper.Execute("GrooveType", 0);
                break;
            case "UTypeGrooveToggle":
                ViewHelper.Execute("GrooveType", 1);
                break;
            case "NormalTypeGrooveToggle":
                ViewHelper.Execute("GrooveType", 2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 对齐样式按钮的点击事件
    /// </summary>
    /// <param name="buttonName">按钮名称</param>
    private void AlignStyleItemButtonClick(string buttonName)
    {
        //自定义对齐
        if (buttonName == "CustomAlign_Button")
        {
            AreaDraw.State = DrawAreaState.dragTile;
            return;
        }

        // Only the first character counts, so "7_Button" yields 7.
        buttonName = buttonName.Substring(0, 1);
        int buttonIndex;
        int rotateAmount = 0;
        if (int.TryParse(buttonName, out buttonIndex))
        {
            // Three images cover all nine cases. Corners use AlignLeftUp, edges AlignLeft and the
            // centre AlignDefault, each rotated to point the right way: for example, 3 (bottom
            // right) is AlignLeftUp turned 180 degrees.
            switch (buttonIndex)
            {
                case 7:
                    buttonName = "AlignLeftUp";
                    rotateAmount = 0;
                    m_AlignTypeText.text = "对齐方式：左上对齐";
                    break;
                case 8:
                    buttonName = "AlignLeft";
                    rotateAmount = 270;
                    m_AlignTypeText.text = "对齐方式：上对齐";
                    break;
                case 9:
                    buttonName = "AlignLeftUp";
                    rotateAmount = 270;
                    m_AlignTypeText.text = "对齐方式：右上对齐";
                    break;
                case 4:
                    buttonName = "AlignLeft";
                    rotateAmount = 0;
                    m_AlignTypeText.text = "对齐方式：左对齐";
                    break;
                case 5:
                    buttonName = "AlignDefault";
                    rotateAmount = 0;
                    m_AlignTypeText.text = "对齐方式：居中对齐";
                    break;
                case 6:
                    buttonName = "AlignLeft";
                    rotateAmount = 180;
                    m_AlignTypeText.text = "对齐方式：右对齐";
                    break;
                case 1:
                    buttonName = "AlignLeftUp";
                    rotateAmount = 90;
                    m_AlignTypeText.text = "对齐方式：左下对齐";
                    break;
                case 2:
                    buttonName = "AlignLeft";
                    rotateAmount = 90;
                    m_AlignTypeText.text = "对齐方式：下对齐";
                    break;
                case 3:
                    buttonName = "AlignLeftUp";
                    rotateAmount = 180;
                    m_AlignTypeText.text = "对齐方式：右下对齐";
                    break;
                default:
                    break;
            }

            Sprite sprite = Resources.Load<Sprite>("Textures/Align/" + buttonName);
            // A missing sprite returns early, so Alignment is sent only when the image could be
            // updated; the label has already been changed by then.
            if (sprite == null) { return; }
            m_AlignStylePanel.transform.Find("bg_Image").GetComponent<Image>().sprite = sprite;
            m_AlignStylePanel.transform.Find("bg_Image").GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, rotateAmount);

            // The keypad digit itself is sent, not the sprite name.
            ViewHelper.Execute("Alignment", buttonIndex);
        }
    }

    /// <summary>
    /// Wave and Waist version of the row click. It has the same slider rebuild and top-down layout
    /// as ToggleItemClick but sends no SelectBrick command.
    /// </summary>
    private void WaveToggleItemClick(GameObject obj)
    {
        ChangeSizeSlider(int.Parse(obj.name));
        //打开动画
        RectTransform rt = obj.transform as RectTransform;
        lastPo = (toggleList[0].transform as RectTransform).anchoredPosition.y;
        bool isClose = true;
        for (int i = 0; i < toggleList.Count; i++)
        {
            RectTransform itemrt = toggleList[i].transform as RectTransform;
            itemrt.DOAnchorPos(new Vector2(itemrt.anchoredPosition.x, lastPo), moveflo).Play();
            if (toggleList[i].GetComponent<Toggle>().isOn == true)
            {
                //动画
                valueView.gameObject.SetActive(true);
                valueView.transform.SetParent(obj.transform);
                (valueView.transform as RectTransform).anchoredPosition = new Vector2(rt.anchoredPosition.x, -oldrectSize.y);

                itemrt.DOSizeDelta(new Vector2(oldrectSize.x, oldrectSize.y + height), moveflo).Play();
                isClose = false;
                //样式区增加整体高度 相应的 其他区域下移
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y + height), moveflo).Play();
                styleHeight = height;
                lastPo -= (oldrectSize.y + height);
            }
            else
            {
                itemrt.DOSizeDelta(new Vector2(rt.sizeDelta.x, oldrectSize.y), moveflo).Play();
                lastPo -= oldrectSize.y;
            }

            if (i == toggleList.Count - 1 && isClose == true)
            {
                styleHeight = 0;
                valueView.gameObject.SetActive(false);
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y), moveflo).Play();
            }
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y + styleHeight);
        }
    }

    /// <summary>
    /// Ways whose length and width sliders change independently instead of staying equal.
    /// </summary>
    List<string> noLinkage = new List<string>() {"Wave", "Wave2", "Waist" ,
    "StackBond","StretcherBond","IncreaseBond",
    "StackBondFloor","StretcherBondFloor","IncreaseBondFloor" };
    /// <summary>
    /// Template icon size from FillMaterial, used to undo aspect scaling when a brick is replaced.
    /// </summary>
    Vector2 startItemV2;
    /// <summary>
    /// Quad scale as first found, the base for ChangeQuadRect.
    /// </summary>
    Vector3 startQuadV2;
    string bricktype;
    /// <summary>
    /// Running y position shared by the row layout loops.
    /// </summary>
    float lastPo;
    //切换组件改变的尺寸数值
    private void ChangeSizeSlider(int index)
    {
        //斜铺砖才会出现
        if (index == toggleList.Count - 1 && PavingWayType.angleBrick.Contains(pavingArea.PavingWay))
        {
            var length = valueView.transform.Find("Length");
            length.gameObject.SetActive(true);
            new SliderGroup(length, pavingArea.AngleBrickSize.X, pavingArea.CellSize.X * 0.05f, pavingArea.CellSize.X * 0.5f, 0.01f, (value) =>
            {
                valueView.transform.Find("Width/Slider").GetComponent<Slider>().value = valueView.transform.Find("Length/Slider").GetComponent<Slider>().value;
                ViewHelper.Execute("AngleBrickSize", new Vector2(value, value));
            });
            var width = valueView.transform.Find("Width");
            width.gameObject.SetActive(true);
            new SliderGroup(width, pavingArea.AngleBrickSize.Y, pavingArea.CellSize.Y * 0.05f, pavingArea.CellSize.Y * 0.5f, 0.01f, (value) =>
            {
                valueView.transform.Find("Length/Slider").GetComponent<Slider>().value = valueView.transform.Find("Width/Slider").GetComponent<Slider>().value;
                ViewHelper.Execute("AngleBrickSize", new Vector2(value, value));
            });
        }
        else
        {
            //跟随还是自由变化 
            bool linkage = true;

            var filt = noLinkage.Contains(pavingArea.PavingWay);
            if (filt)
            {
                linkage = false;
            }
            // A missing cell size defaults to 300×300 and is stored back on the model.
            if (pavingArea.CellSize == null)
            {
                pavingArea.CellSize = new Vector2(300, 300);
            }
            // The minimum is half the cell size, capped at 20: a width of 300 gives 20, and a
            // width of 30 gives 15. The maximum is the brick's own size.
            float min = pavingArea.CellSize.X / 2 > 20 ? 20 : pavingArea.CellSize.X / 2;
            var length = valueView.transform.Find("Length");
            length.gameObject.SetActive(true);

            // With linkage, a change mirrors onto the other slider and sends a square size.
            // Without linkage, it sends the changed axis and keeps the other axis from CellSize.
            new SliderGroup(length, pavingArea.CellSize.X, min, (pavingArea.Bricks[index].Size.X), 0.01f, (value) =>
            {
                if (linkage)
                {
                    valueView.transform.Find("Width/Slider").GetComponent<Slider>().value = valueView.transform.Find("Length/Slider").GetComponent<Slider>().value;
                    ViewHelper.Execute("BrickSize", new Vector2(value, value));
                }
                else
                {
                    ViewHelper.Execute("BrickSize", new Vector2(value, pavingArea.CellSize.Y));
                }
            });

            if (pavingArea.PavingWay == PavingWayType.Waist || PavingWayType.Wave.Contains(pavingArea.PavingWay))
            {
                // Wave and Waist allow widths down to 1; other ways use the same capped-half rule
                // as length.
                min = 1;
            }
            else
            {
                min = pavingArea.CellSize.Y / 2 > 20 ? 20 : pavingArea.CellSize.Y / 2;
            }
            var width = valueView.transform.Find("Width");
            width.gameObject.SetActive(true);

            new SliderGroup(width, pavingArea.CellSize.Y, min, (pavingArea.Bricks[index].Size.Y), 0.01f, (value) =>
            {
                if (linkage)
                {
                    valueView.transform.Find("Length/Slider").GetComponent<Slider>().value = valueView.transform.Find("Width/Slider").GetComponent<Slider>().value;
                    ViewHelper.Execute("BrickSize", new Vector2(value, value));
                }
                else
                {
                    ViewHelper.Execute("BrickSize", new Vector2(pavingArea.CellSize.X, value));
                }
            });
        }
    }

    private void SwitchButtonMouseExit(GameObject obj)
    {
        // Hover feedback that keeps the same grey and switches alpha between 0 and 1.
        obj.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0);
    }

    private void SwitchButtonMouseEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1);
    }

    /// <summary>
    /// Undoes the event subscription made in Open, releases the goods textures, and closes the
    /// goods picker if it is still loaded.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<int, RawImage, Lanvafen.MelvoVio.Models.GoodsItem>(MyEventType.ReplaceOneBrick, ChangeTexture2D);
        Singleton<JoinGoodsModel>.Instance.ReleaseTexture();
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.JoinGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView);
        }
    }

    private void SwitchButtonClick(GameObject obj)
    {
        // The switch button sits directly under its row, so the row is remembered for
        // ChangeTexture2D to update when a brick is picked.
        curSelectToggle = obj.transform.parent.gameObject;
        // Opens the goods picker with the button's "index|type" name and the current paving way.
        Singleton<UIManager>.Instance.ShowUI(UIType.JoinGoodsView, null, obj.name, pavingArea.PavingWay);
    }
}
