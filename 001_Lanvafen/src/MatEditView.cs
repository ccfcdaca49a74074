/*
 * Binds the material editor's UI. On awake it looks up the controls of the material panel, the
 * advanced panel, the palette and the texture panel by fixed child paths and stores them in public
 * fields, then hides the palette and advanced panels. Other code reads these fields to show and
 * edit material values. MatEditController is reached through UIManager only from Update: each left
 * mouse press is handed to UIUtility.IsHitUI, whose callback records the colour while the palette
 * is open and then closes the palette.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// WhenAwake overwrites each field it assigns, so any value set on those fields before awake is
/// replaced.
/// </summary>
public class MatEditView : ViewPresenter
{
    #region 属性声明
    // 左侧素材面板
    public Transform materialPanel;
    #region 基本材质参数

    public InputField baseColorInput;//基本颜色
    public Image baseColorBtn;
    public Transform uploadBaseTexture;//上传基本贴图
    public RawImage uploadRawimage;


    /// <summary>
    /// Tiling and offset of the first texture channel each use one NewSliderGroups, found under
    /// BaseTilling/X, BaseTilling/Y, BaseDisplacement/X and BaseDisplacement/Y.
    /// </summary>
    public NewSliderGroups baseTillXSliderGroups;//基本平铺X
    public NewSliderGroups baseTillYSliderGroups;//基本平铺Y
    public NewSliderGroups displaceXSliderGroups;//位移X
    public NewSliderGroups displaceYSliderGroups;//位移Y
    #endregion

    #region 光泽度

    /// <summary>
    /// metalCheck and specularCheck are stored as GameObjects rather than components, so callers
    /// can switch them with SetActive.
    /// </summary>
    public GameObject metalCheck;//金属度面板
    public GameObject specularCheck;//高光面板
    public GameObject roughCheck;//粗糙度面板

    public InputField specularColorInput;
    public Image specularColorBtn;
    public Text specularColor;


    public NewSliderGroups metallicSliderGroups;//金属度-光滑度
    public Text metallicity;//金属度-光滑度
    public Text smooth;//光滑度

    public NewSliderGroups smoothSliderGroups;//光滑度
    public Image uploadSpecularOrMetallicityTexture;//高光或金属度贴图
    public Image uploadRoughnessTexture;//粗糙度贴图
    #endregion

    #region 法线
    public NewSliderGroups normalGroups;
    public Image uploadNormalTexture;//上传法线贴图
    #endregion

    #region 高级切换
    /// <summary>
    /// The controls in the following regions are found under Advanced, which WhenAwake hides only
    /// after these lookups.
    /// </summary>
    public Transform advanced;
    public Transform uploadAOTexture;//上传灰度图（AO）
    public NewSliderGroups aoSliderGroups;                  
    #endregion

    #region 渲染面板
    public Transform renderingPanel;//渲染面板
    public NewSliderGroups alphaSliderGroups;//alpha剔除
    public NewSliderGroups heightSliderGroups;//视差强度
    public Transform uploadHeightTexture;//上传高度图

    #endregion

    #region 自发光

    public InputField selfLuminusInput;
    public Image selfLuminusColorBtn;
    public Transform uploadSelfLuminusTexture;
    public NewSliderGroups emissionGroups;
    #endregion

    #region 贴图通道二
    public NewSliderGroups secTillingXGroups;//基本平铺X
    public NewSliderGroups secTillingYGroups;//基本平铺Y
    public NewSliderGroups secDisplaceXGroups;//位移X
    public NewSliderGroups secDisplaceYGroups;//位移Y
    public Transform uploadSecondaryBaseTexture;//上传基本贴图
    public NewSliderGroups secondaryNormalGroups;
    public Transform uploadSecondaryNormalTexture;//上传法线贴图
    #endregion
    // 调色版
    public Transform palettePanel;
    /// <summary>
    /// The palette view is taken from the PalettePanel object itself, and Update closes that same
    /// panel on a click.
    /// </summary>
    public PaletteSubView paletteSubView;
    // 纹理面板
    public TexturesPanel texturesPanel;
    #region 材质上传临时显示
    /// <summary>
    /// Category transforms are found by name under MaterialPanel/MaterilContent; these lookups have
    /// no GetComponent, so a missing child leaves its field null instead of throwing.
    /// </summary>
    public Transform tile;//瓷砖
    public Transform woodFloor;//木地板
    public Transform metal;//金属
    public Transform glass;//玻璃
    public Transform plastic;//塑料
    public Transform cloth;//布料
    public Transform leatherwear;//皮革
    public Transform botany;//自然
    #endregion
    #endregion
    /// <summary>
    /// The prefab must contain each path used below, because a null from Transform.Find followed by
    /// GetComponent throws NullReferenceException and stops the remaining lookups. materialPanel
    /// and advanced must be assigned before their children are searched, which is why each comes
    /// first in its group.
    /// </summary>
    protected override void WhenAwake()
    {
        //获取组件
        materialPanel = transform.Find("MaterialPanel");
        baseColorInput = materialPanel.Find("BaseColorInput").GetComponent<InputField>();
        baseColorBtn = materialPanel.Find("BaseColorBtn").GetComponent<Image>();
        uploadBaseTexture = materialPanel.Find("UploadBaseTexture");
        uploadRawimage = materialPanel.Find("UploadBaseTexture/RawImage").GetComponent<RawImage>();
        baseTillXSliderGroups = materialPanel.Find("BaseTilling/X").GetComponent<NewSliderGroups>();
        baseTillYSliderGroups = materialPanel.Find("BaseTilling/Y").GetComponent<NewSliderGroups>();
        displaceXSliderGroups = materialPanel.Find("BaseDisplacement/X").GetComponent<NewSliderGroups>();
        displaceYSliderGroups = materialPanel.Find("BaseDisplacement/Y").GetComponent<NewSliderGroups>();
        metalCheck = materialPanel.Find("MetalCheck").gameObject;
        specularCheck = materialPanel.Find("SpecularCheck").gameObject;
        uploadSpecularOrMetallicityTexture = materialPanel.Find("UploadSpecularOrMetallicityTexture").GetComponent<Image>();
        specularColorInput = materialPanel.Find("SpecularColorInput").GetComponent<InputField>();
        specularColorBtn = materialPanel.Find("SpecularColorBtn").GetComponent<Image>();
        specularColor = materialPanel.Find("LabelText/SpecularColor").GetComponent<Text>();
        metallicSliderGroups = materialPanel.Find("MetalicSliderGroups").GetComponent<NewSliderGroups>();
        smoothSliderGroups = materialPanel.Find("SmoothSliderGroups").GetComponent<NewSliderGroups>();
        smooth = materialPanel.Find("LabelText/Smooth").GetComponent<Text>();  //光滑
        uploadRoughnessTexture = materialPanel.Find("UploadRoughnessTexture").GetComponent<Image>();
        normalGroups = materialPanel.Find("NormalGroups").GetComponent<NewSliderGroups>();
        uploadNormalTexture = materialPanel.Find("UploadNormalTexture").GetComponent<Image>();
        // Advanced is a sibling of MaterialPanel, so it is found from this view's transform;
        // RenderingPanel and the other advanced controls are searched under it.
        advanced = transform.Find("Advanced");
        uploadAOTexture = advanced.Find("UploadAOTexture");
        renderingPanel = advanced.Find("RenderingPanel");
        alphaSliderGroups = advanced.Find("AlphaSliderGroups").GetComponent<NewSliderGroups>();
        heightSliderGroups = advanced.Find("HeightSliderGroups").GetComponent<NewSliderGroups>();
        uploadHeightTexture = advanced.Find("UploadHeightTexture");
        selfLuminusInput = advanced.Find("SelfLuminusInput").GetComponent<InputField>();
        selfLuminusColorBtn = advanced.Find("SelfLuminusColorBtn").GetComponent<Image>();
        uploadSelfLuminusTexture = advanced.Find("UploadSelfLuminusTexture");
        emissionGroups = advanced.Find("EmissionSliderGroups").GetComponent<NewSliderGroups>();
        secTillingXGroups = advanced.Find("SecondaryTilling/X").GetComponent<NewSliderGroups>();
        secTillingYGroups = advanced.Find("SecondaryTilling/Y").GetComponent<NewSliderGroups>();
        secDisplaceXGroups = advanced.Find("SecondaryDisplacement/X").GetComponent<NewSliderGroups>();
        secDisplaceYGroups = advanced.Find("SecondaryDisplacement/Y").GetComponent<NewSliderGroups>();
        uploadSecondaryBaseTexture = advanced.Find("UploadSecondaryBaseTexture");
        secondaryNormalGroups = advanced.Find("SecondaryNormalGroups").GetComponent<NewSliderGroups>();
        aoSliderGroups = advanced.Find("AoSliderGroups").GetComponent<NewSliderGroups>();
        uploadSecondaryNormalTexture = advanced.Find("UploadSecondaryNormalTexture");
        //4.调色板面板
        texturesPanel = transform.Find("TexturesPanel").GetComponent<TexturesPanel>();
        // The palette is looked up before it is deactivated, and paletteSubView is read from it
        // afterwards; GetComponent also works on inactive objects.
        palettePanel = transform.Find("PalettePanel");
        palettePanel.gameObject.SetActive(false);
        paletteSubView = palettePanel.GetComponent<PaletteSubView>();
        // Advanced is hidden only after all of its children have been looked up.
        advanced.gameObject.SetActive(false);
        tile = transform.Find("MaterialPanel/MaterilContent/Tile");
        woodFloor = transform.Find("MaterialPanel/MaterilContent/WoodFloor");
        metal = transform.Find("MaterialPanel/MaterilContent/Metal");
        glass = transform.Find("MaterialPanel/MaterilContent/Glass");
        plastic = transform.Find("MaterialPanel/MaterilContent/Plastic");
        cloth = transform.Find("MaterialPanel/MaterilContent/Cloth");
        leatherwear = transform.Find("MaterialPanel/MaterilContent/Leatherwear");
        botany = transform.Find("MaterialPanel/MaterilContent/Botany");
    }

    /// <summary>
    /// Runs every frame but only does work on the frame the left mouse button goes down.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // When IsHitUI invokes this callback, the palette is closed; what IsHitUI tests
            // against this transform is decided inside UIUtility.
            UIUtility.IsHitUI(transform, null, delegate ()
            {          
                // The colour is recorded only if the palette was open. This check must come before
                // SetActive(false) below; otherwise activeSelf would already be false and nothing
                // would be recorded.
                if (palettePanel.gameObject.activeSelf)
                {
                    (UIManager.Instance.GetController(UIType.MatEditView) as MatEditController).RecordColor();
                }
                palettePanel.gameObject.SetActive(false);
            });
        }
    }
}
