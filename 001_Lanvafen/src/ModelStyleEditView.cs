/*
 * Binds the style-editing screen's widgets by child path and hides some buttons according to the
 * shared upload and edit state. It also turns a left-click on a mesh in the "Goods" layer into a
 * material selection. Selection state lives in the ModelEditModel singleton: selected, isSelect,
 * idStyle and initMat. Update reads and writes that state, then hands the clicked material to the
 * MatEditView and MatSettingView controllers. Start uses button fields that WhenAwake fills, so
 * WhenAwake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModelStyleEditView : ViewPresenter
{
    public Transform grid;
    public Button addBtn;//添加风格按钮
    public Button addRenderingBtn;

    //编辑新添加风格需要初始化的控件
    public GameObject localUpload;

    public RawImage addRenderingImage;

    //样式属性
    public Text brandInput;
    public InputField explainInput;
    public Text otherInfoBtn;
    public Text size;
    public Text sizeTx;
    public GameObject sizeBtn;
    public GameObject properties;
    public SelectStyleAttributes selectStyleAttributes;
    public Text styleAttributesTx;
    public SelectBrand selectBrand;

    public RenderingPanel renderPanel;

    public Transform item;

    //展示效果图
    public GameObject renderingImage;

    public Button revoke;//撤销
    public Button recovery;//恢复
    public Button submit;
    public Button saveAs;
    public GameObject renderingPanel;
    public Button submitAndExit;

    //选择颜色
    public Toggle grayTg;
    public Toggle greenTg;
    public Toggle yellowTg;
    public Toggle orangeTg;
    public Toggle pinkTg;
    public Toggle redTg;
    public Toggle NoneColorTg;

    //漫游视图与正视图
    public Button bridViewBtn;
    public Button roamViewBtn;
    public Button visualAngleBtn;//视角转正

    /// <summary>
    /// Every lookup is a path relative to this object. If a child is renamed, Find returns null and
    /// the chained GetComponent call throws a NullReferenceException.
    /// </summary>
    protected override void WhenAwake()
    {
        grid = transform.Find("Styles/Grid");
        addBtn = transform.Find("AddBtn").GetComponent<Button>();
        addRenderingBtn = transform.Find("AddRenderingBtn").GetComponent<Button>();
        addRenderingImage = transform.Find("AddRenderingImage").GetComponent<RawImage>();
        localUpload = transform.Find("LocalUpload").gameObject;

        explainInput = transform.Find("InfoEditor/ExplainInput").GetComponent<InputField>();
        otherInfoBtn = transform.Find("InfoEditor/OtherInfoBtn").GetComponent<Text>();
        item = transform.Find("Item");
        selectStyleAttributes = transform.Find("SelectStyleAttributes").GetComponent<SelectStyleAttributes>();
        selectStyleAttributes.gameObject.SetActive(false);

        selectBrand = transform.Find("SelectBrand").GetComponent<SelectBrand>();
        selectStyleAttributes.gameObject.SetActive(false);

        styleAttributesTx = transform.Find("InfoEditor/StyleAttributesTx").GetComponent<Text>();
        // This panel is switched off right after it is found. The panel is looked up again below
        // as a plain GameObject, so renderPanel and renderingPanel point at the same object.
        renderPanel = transform.Find("RenderingPanel").GetComponent<RenderingPanel>();
        renderPanel.gameObject.SetActive(false);

        revoke = transform.Find("Revoke").GetComponent<Button>();
        recovery = transform.Find("Recovery").GetComponent<Button>();
        submit = transform.Find("Submit").GetComponent<Button>();
        saveAs = transform.Find("SaveAs").GetComponent<Button>();
        submitAndExit = transform.Find("SubmitAndExit").GetComponent<Button>();
        renderingImage = transform.Find("RenderingImage").gameObject;
        renderingPanel = transform.Find("RenderingPanel").gameObject;

        size = transform.Find("InfoEditor/SizeTx").GetComponent<Text>();
        sizeBtn = transform.Find("InfoEditor/SizeBtn").gameObject;
        properties = transform.Find("InfoEditor/Properties").gameObject;

        // Transform.Find also reaches inactive children, so these toggles under the hidden
        // RenderingPanel are still found.
        grayTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/GrayTg").GetComponent<Toggle>();
        greenTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/GreenTg").GetComponent<Toggle>();
        yellowTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/YellowTg").GetComponent<Toggle>();
        orangeTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/OrangeTg").GetComponent<Toggle>();
        pinkTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/PinkTg").GetComponent<Toggle>();
        redTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/RedTg").GetComponent<Toggle>();
        NoneColorTg = transform.Find("RenderingPanel/ChangeColorBg/ColorToggleGroup/NoneColorTg").GetComponent<Toggle>();
        bridViewBtn = transform.Find("BridViewBtn").GetComponent<Button>();
        roamViewBtn = transform.Find("RoamViewBtn").GetComponent<Button>();
        visualAngleBtn= transform.Find("VisualAngleBtn").GetComponent<Button>();
    }


    //先看下什么类型
    void Start()
    {

        // A renderType of 0 hides all three view buttons (bird view, roam view and straighten
        // view), leaving only the rendering display.
        if (Singleton<UploadModelManager>.Instance.renderType == 0)//展示效果图只支持圈定区域的模型编辑
        {
            bridViewBtn.gameObject.SetActive(false);
            roamViewBtn.gameObject.SetActive(false);
            visualAngleBtn.gameObject.SetActive(false);
        }

        // In EditCopy mode the save-as button is hidden, while submit and submit-and-exit stay
        // visible.
        if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy) {
            saveAs.gameObject.SetActive(false);//单品质箱的时候要去掉另存为
        }
    }


    void Update()
    {
        // While DynamicElementView is loaded, clicks in the scene must not change the material
        // selection.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DynamicElementView))
            return;

        // Only a release of the left button counts, and only when the pointer is not over UI.
        // DragOffset must also be below 10, so a camera drag is not read as a click.
        if (Input.GetMouseButtonUp(0) && !MJInput.AlreadyHitUI && MJInput.DragOffset < 10)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            // The first, unrestricted cast only checks that something was hit. The second cast is
            // limited to 100 units and the "Goods" layer, and it overwrites hit.
            Physics.Raycast(ray, out hit);
            if (hit.collider != null)
            {
                //发射一条射线，距离为 100，射线通过 hit 变量反馈击中点的信息
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, 1 << LayerMask.NameToLayer("Goods")))
                {
                    //获取材料被点击材料
                    Material mat = hit.collider.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
                    // A renderer with no shared material ends handling for this click.
                    if (mat == null)
                    {
                        return;
                    }
                    //判断是否选中的是同一个材料
                    if (Singleton<ModelEditModel>.Instance.selected != mat)
                    {
                        // SetHighlight receives the clicked name first and the previous
                        // selection's name second. The second argument is empty when nothing was
                        // selected before.
                        if (Singleton<ModelEditModel>.Instance.selected == null)
                            Singleton<ModelEditModel>.Instance.SetHighlight(mat.name, string.Empty);
                        else
                            Singleton<ModelEditModel>.Instance.SetHighlight(mat.name, Singleton<ModelEditModel>.Instance.selected.name);
                        // Switching to a new material always marks it selected. The assignment
                        // comes after SetHighlight, because that call still needs the old name.
                        Singleton<ModelEditModel>.Instance.isSelect = true;
                        Singleton<ModelEditModel>.Instance.selected = mat;
                        (Singleton<UIManager>.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);
                    }
                    else if (Singleton<ModelEditModel>.Instance.selected == mat)//相同材料的情况下取消高亮或者是高亮显示
                    {
                        // Clicking the same material again toggles it. Starting from nothing,
                        // clicking A calls SetHighlight("A", "") and sets isSelect to true.
                        // Clicking A again calls SetHighlight("", "A") and sets it to false. A
                        // third click repeats the first call.
                        if (Singleton<ModelEditModel>.Instance.isSelect)
                            Singleton<ModelEditModel>.Instance.SetHighlight(string.Empty, Singleton<ModelEditModel>.Instance.selected.name);
                        else
                            Singleton<ModelEditModel>.Instance.SetHighlight(Singleton<ModelEditModel>.Instance.selected.name, string.Empty);
                        Singleton<ModelEditModel>.Instance.isSelect = !Singleton<ModelEditModel>.Instance.isSelect;
                    }

                    // This runs after either branch, including a deselect. It reloads the
                    // materials of the current style and passes initMat and the selected name to
                    // MatSettingController.
                    Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle);
                    (Singleton<UIManager>.Instance.GetController(UIType.MatSettingView) as MatSettingController).MatClick(
                        Singleton<ModelEditModel>.Instance.initMat, Singleton<ModelEditModel>.Instance.selected.name, true);
                }

            }

        }
    }
}
