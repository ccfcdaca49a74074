/*
 * Sets up and runs a Unity panel for adjusting an uploaded model or texture (scale unit, rotation,
 * attach layer, category, tags, attributes and access level) before switching to the model editor.
 * Awake reads the model and asset detail from UploadModelManager, finds the UI children and wires
 * their handlers, then Start branches on the render type: Model gets a rotation gizmo, a booth
 * scene, rulers and the model panel, while other types get the properties panel with length and
 * width sliders. Unit toggles write a factor into the custom input, and its change handler pushes
 * that into ModelEditHelper.proPro and rescales the model. RecordInfo snapshots the editable state
 * into oldSetSizeInfo at setup and enable, and into newSetSizeInfo when leaving. GoEditBtnClick
 * compares the two snapshots as JSON to decide whether to call AddAsset, then hands control to the
 * model edit view.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using IVector3 = Lanvafen.MelvoVio.Models.IVector3;

/// <summary>
/// Must sit on a GameObject whose children include "bg/...", "SelectAttributes", "SelectTag",
/// "SelectClass" and the other paths used below, because every element is looked up by
/// transform.Find and a missing path makes the following .gameObject or GetComponent call throw
/// NullReferenceException.
/// </summary>
public class NewSetSize : MonoBehaviour
{
    /// <summary>
    /// Snapshot of the values the user can change on this panel; its public fields are what LitJson
    /// serializes, so a difference in any of them between the old and new snapshot triggers a save
    /// in GoEditBtnClick.
    /// </summary>
    [Serializable]
    public class NewSetSizeInfo
    {
        /// <summary>
        /// Copy of ModelEditHelper.proPro, which the unit toggles set to 1, 0.01 or 0.001 and the
        /// custom input can set to any parsed float.
        /// </summary>
        public float proPro;
        public AttachLayer attachLayer;
        /// <summary>
        /// Stored as the text of Vector3.ToString, so the comparison is on the formatted string
        /// rather than on float values.
        /// </summary>
        public string angle;
        public string classifyTxt;
        public string labelTxt;
        public string otherInfoTxt;
        public int accessLevel;
        public int allowCopying;
        public string size;      
    }
    GameObject goEditBtn;
    Transform model;
    float intSize = 1;
    PersonalAssetDetail personalAssetDetail;
    GameObject scene;
    Slider rotationSlide;
    GameObject classify;
    GameObject label;
    Text otherInfoTx;
    GameObject otherInfoBtn;
    GameObject classifyBtn;
    GameObject labelBtn;
    GameObject fastUpBtn;
    Text widthInfo;
    Text lengthInfo;
    Text hightInfo;
    GameObject modelPanel;
    GameObject properties;
    RectTransform bg;
    SelectStyleAttributes selectStyleAttributes;
    GameObject RulerParent;
    SliderGroup angle;
    Button rotate90btn;
    Button reset;
    Toggle mmBtn;
    Toggle cmBtn;
    Toggle mBtn;
    InputField customInput;
    Toggle qmBtn;
    Toggle dmBtn;
    Toggle dmmBtn;
    Toggle mdBtn;
    Toggle ckBtn;
    Toggle otherBtn;
    SliderGroup lengthSlider;
    SliderGroup widthSlider;
    Toggle constraint;
    int layerId;
    /// <summary>
    /// All toggles under DocumentUnit/Content; ChangeToggleColor repaints their labels after a unit
    /// change.
    /// </summary>
    Toggle[] multList;
    /// <summary>
    /// All toggles under PlacePosition/Content; repainted after an attach layer change.
    /// </summary>
    Toggle[] layerList;
    /// <summary>
    /// Label colour of whichever toggle is on; the labels of all others get normalColor.
    /// </summary>
    private Color selectColor = new Color(0.99607843f, 0.5529412f, 0.07450981f);
    private Color normalColor = Color.white;
    AddTagSelect addTagSelect;
    NewSliderGroups lengthSliderGroups;
    NewSliderGroups widthSliderGroups;
    /// <summary>
    /// Current attach layer, seeded in Awake from the asset's AttachLayerId, replaced by the layer
    /// toggle handlers and copied into each snapshot.
    /// </summary>
    AttachLayer attchLayer;
    /// <summary>
    /// Orientations cycled by FastUpBtnClick, with index naming the next entry: the first click
    /// applies (0,0,90), the seventh (270,0,0) and the eighth wraps back to (0,0,90).
    /// </summary>
    List<Vector3> v3list = new List<Vector3>() {
                new Vector3(0,0,90),new Vector3(0,0,180),new Vector3(0,0,270),new Vector3(0,0,0),
                new Vector3(90,0,0),new Vector3(180,0,0),new Vector3(270,0,0),
            };
    int index;
    SelectAuthority selectAuthority;
    /// <summary>
    /// Baseline taken at setup, on enable and once tags have loaded; public so other code can read
    /// or refresh it.
    /// </summary>
    public NewSetSizeInfo oldSetSizeInfo = new NewSetSizeInfo();
    /// <summary>
    /// Taken only in GoEditBtnClick, right after the asset detail has been updated with the current
    /// size, angle and layer.
    /// </summary>
    NewSetSizeInfo newSetSizeInfo = new NewSetSizeInfo();
    /// <summary>
    /// Order matters: model must be read before GetElement because the angle SliderGroup built
    /// there reads model.eulerAngles, and SelectAttachLayer must follow GetElement because it sets
    /// toggles that GetElement finds and hooks.
    /// </summary>
    void Awake()
    {
        model = Singleton<UploadModelManager>.Instance.model.transform;
        personalAssetDetail = Singleton<UploadModelManager>.Instance.personalAssetDetail;
        GetElement();
        attchLayer = WebConfigHelper.GetAttachLayer(personalAssetDetail.AttachLayerId);//初始化吸附层
        SelectAttachLayer();
    }
    
    /// <summary>
    /// 获取界面元素并绑定事件
    /// </summary>
    void GetElement()
    {
        // Paths are relative to this component's transform; the panel hierarchy must match them
        // exactly.
        classify = transform.Find("bg/Classify").gameObject;
        label = transform.Find("bg/Label").gameObject;
        goEditBtn = transform.Find("bg/goEditBtn").gameObject;
        otherInfoBtn = transform.Find("bg/OtherInfoBtn").gameObject;
        classifyBtn = transform.Find("bg/ClassifyBtn").gameObject;
        labelBtn = transform.Find("bg/LabelBtn").gameObject;
        fastUpBtn = transform.Find("bg/ModelPanel/FastUpBtn").gameObject;
        otherInfoTx = transform.Find("bg/OtherInfoTx").GetComponent<Text>();
        modelPanel = transform.Find("bg/ModelPanel").gameObject;
        bg = transform.Find("bg").GetComponent<RectTransform>();
        selectStyleAttributes = transform.Find("SelectAttributes").GetComponent<SelectStyleAttributes>();
        rotate90btn = transform.Find("bg/ModelPanel/Angle/Rotate90btn").GetComponent<Button>();
        rotate90btn.onClick.AddListener(Rotate90btnClick);
        widthInfo = transform.Find("bg/ModelPanel/DocumentUnit/WidthInfo").GetComponent<Text>();
        lengthInfo = transform.Find("bg/ModelPanel/DocumentUnit/LengthInfo").GetComponent<Text>();
        hightInfo = transform.Find("bg/ModelPanel/DocumentUnit/HightInfo").GetComponent<Text>();
        // Starts from the model's current yaw truncated to int, on a 0 to 360 range; the callback
        // changes only the y angle, keeping x and z, and then refreshes the dimension labels.
        angle = new SliderGroup(transform.Find("bg/ModelPanel/Angle"), (int)model.eulerAngles.y, 0, 360, value =>
        {
            model.eulerAngles = new Vector3(model.eulerAngles.x, value, model.eulerAngles.z);
            ChangeSize();
            Debug.Log("设置角度");
        });
        multList = transform.Find("bg/ModelPanel/DocumentUnit/Content").GetComponentsInChildren<Toggle>();
        layerList = transform.Find("bg/ModelPanel/PlacePosition/Content").GetComponentsInChildren<Toggle>();
        mmBtn = transform.Find("bg/ModelPanel/DocumentUnit/Content/mmBtn").GetComponent<Toggle>();
        cmBtn = transform.Find("bg/ModelPanel/DocumentUnit/Content/cmBtn").GetComponent<Toggle>();
        mBtn = transform.Find("bg/ModelPanel/DocumentUnit/Content/mBtn").GetComponent<Toggle>();
        customInput = transform.Find("bg/ModelPanel/DocumentUnit/CustomInput").GetComponent<InputField>();
        qmBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/QMBtn").GetComponent<Toggle>();
        dmBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/DMBtn").GetComponent<Toggle>();
        dmmBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/DMMBtn").GetComponent<Toggle>();
        mdBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/MDBtn").GetComponent<Toggle>();
        ckBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/CKBtn").GetComponent<Toggle>();
        otherBtn = transform.Find("bg/ModelPanel/PlacePosition/Content/OtherBtn").GetComponent<Toggle>();
        qmBtn.onValueChanged.AddListener(QMBtnChanged);
        dmBtn.onValueChanged.AddListener(DMBtnChanged);
        dmmBtn.onValueChanged.AddListener(DMMBtnChanged);
        mdBtn.onValueChanged.AddListener(MDBtnChanged);
        ckBtn.onValueChanged.AddListener(CKBtnChanged);
        otherBtn.onValueChanged.AddListener(OtherBtnChanged);
        mmBtn.onValueChanged.AddListener(MMBtnChanged);
        cmBtn.onValueChanged.AddListener(CMBtnChanged);
        mBtn.onValueChanged.AddListener(MBtnChanged);
        customInput.onValueChanged.AddListener(CustomInputChanged);
        properties = transform.Find("bg/Properties").gameObject;
        constraint = transform.Find("bg/Properties/Constraint").GetComponent<Toggle>();
        selectAuthority = transform.Find("bg/SelectAuthority").GetComponent<SelectAuthority>();
        lengthSliderGroups = transform.Find("bg/Properties/LengthSliderGroups").GetComponent<NewSliderGroups>();
        widthSliderGroups = transform.Find("bg/Properties/WidthSliderGroups").GetComponent<NewSliderGroups>();
        // Eight decimals keep the stored factor readable back by float.TryParse, e.g. 0.01 shows
        // as "0.01000000".
        customInput.text = ModelEditHelper.proPro.ToString("F8");
        addTagSelect = transform.Find("SelectTag").GetComponent<AddTagSelect>();
    }
    /// <summary>
    /// 吸附层选择
    /// </summary>
    private void SelectAttachLayer()
    {
        // Setting isOn to true raises the toggle's onValueChanged when the value changes, so the
        // matching handler below then records attchLayer, layerId and the label colours; a layer
        // without a toggle, such as PT, falls to default and only gets its id looked up.
        switch (attchLayer)
        {
            case AttachLayer.DM:
                dmBtn.isOn = true;
                break;
            case AttachLayer.QM:
                qmBtn.isOn = true;
                break;
            case AttachLayer.DD:
                dmmBtn.isOn = true;
                break;
            case AttachLayer.MD:
                mdBtn.isOn = true;
                break;
            case AttachLayer.CK:
                ckBtn.isOn = true;
                break;
            case AttachLayer.Other:
                otherBtn.isOn = true;
                break;
            default:
                layerId = WebConfigHelper.GetAttachLayerId(attchLayer);
                break;
        }
    }
    /// <summary>
    /// 长度与宽度滑动条
    /// </summary>
    private void SetTextureSlider()
    {
        // Seeds both sliders from the current ModelEditHelper dimensions with a lower bound of 0;
        // the endValue callbacks write the new value back and reapply the scale through
        // SettingScale.
        float tmpLength = ModelEditHelper.length;//当前长度
        float tmpWidth = ModelEditHelper.width;//当前宽度
        #region 长度滑动条
        lengthSliderGroups.InitValue = tmpLength;
        lengthSliderGroups.MinValue = 0;
        // With the ratio lock on, the other dimension is scaled in proportion, so 2 by 1 becomes
        // 3 by 1.5 when length is set to 3.
        lengthSliderGroups.endValue = x =>
        {
            float oldLength = ModelEditHelper.length;
            ModelEditHelper.length = x;
            if (constraint.isOn)//等比例锁开启时，同步宽度
            {
                // A previous length of 0 gives no ratio, so width is set equal to the new length:
                // old 0 by 5, new length 2, gives 2 by 2.
                ModelEditHelper.width = oldLength != 0 ? ModelEditHelper.width * x / oldLength : x;
                // The other slider is refreshed so it shows the width that was just derived.
                widthSliderGroups.InitValue = ModelEditHelper.width;
            }
            ModelEditHelper.SettingScale();
        };
        #endregion
        #region 宽度滑动条
        widthSliderGroups.InitValue = tmpWidth;
        widthSliderGroups.MinValue = 0;
        widthSliderGroups.endValue = x =>
        {
            float oldWidth = ModelEditHelper.width;
            ModelEditHelper.width = x;
            if (constraint.isOn)//等比例锁开启时，同步长度
            {
                // Mirror of the length case: width 4 changed to 2 with length 6 gives length 6 * 2
                // / 4 = 3.
                ModelEditHelper.length = oldWidth != 0 ? ModelEditHelper.length * x / oldWidth : x;
                lengthSliderGroups.InitValue = ModelEditHelper.length;
            }
            ModelEditHelper.SettingScale();
        };
        #endregion
    }
    /// <summary>
    /// Each layer handler records its layer in attchLayer and the id WebConfigHelper maps it to in
    /// layerId; GoEditBtnClick writes layerId into AttachLayerId only for the Model render type.
    /// </summary>
    private void OtherBtnChanged(bool arg0)
    {
        attchLayer = AttachLayer.Other;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.Other);
        ChangeToggleColor(layerList);
    }

    private void CKBtnChanged(bool arg0)
    {
        attchLayer = AttachLayer.CK;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.CK);
        ChangeToggleColor(layerList);
    }

    private void MDBtnChanged(bool arg0)
    {
        attchLayer = AttachLayer.MD;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.MD);
        ChangeToggleColor(layerList);
    }

    private void DMMBtnChanged(bool arg0)
    {
        // The DMM toggle stands for AttachLayer.DD, matching the DD case in SelectAttachLayer.
        attchLayer = AttachLayer.DD;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.DD);
        ChangeToggleColor(layerList);
    }

    private void DMBtnChanged(bool arg0)
    {
        attchLayer = AttachLayer.DM;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.DM);
        ChangeToggleColor(layerList);
    }

    private void QMBtnChanged(bool arg0)
    {
        attchLayer = AttachLayer.QM;
        layerId = WebConfigHelper.GetAttachLayerId(AttachLayer.QM);
        ChangeToggleColor(layerList);
    }

    /// <summary>
    /// Text that does not parse as a float, such as an empty field or a lone "-" while typing, is
    /// ignored and leaves the previous factor; otherwise the factor is applied, the model rescaled,
    /// the labels refreshed and the camera refitted. For example "0.01" sets proPro to 0.01.
    /// </summary>
    private void CustomInputChanged(string arg0)
    {
        float value;
        if (!float.TryParse(arg0, out value))
        {
            return;
        }
        ModelEditHelper.proPro = value;
        ModelEditHelper.SettingScale();
        ChangeSize();
        SetCamera();
    }

    /// <summary>
    /// Acts only when the toggle turns on; writing the text raises customInput.onValueChanged, so
    /// the factor is applied through CustomInputChanged rather than here.
    /// </summary>
    private void MBtnChanged(bool isTrue)
    {
        if (isTrue)
        {
            customInput.text = "1";
            ChangeToggleColor(multList);
        }
    }

    private void CMBtnChanged(bool isTrue)
    {
        if (isTrue)
        {
            customInput.text = "0.01";
            ChangeToggleColor(multList);
        }
    }

    private void MMBtnChanged(bool isTrue)
    {
        if (isTrue)
        {
            customInput.text = "0.001";
            ChangeToggleColor(multList);
        }
    }
    /// <summary>
    /// Each toggle needs a child named "Label" carrying a Text component, or the lookup throws.
    /// </summary>
    private void ChangeToggleColor(Toggle[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].isOn)
            {
                list[i].transform.Find("Label").GetComponent<Text>().color = selectColor;
            }
            else
            {
                list[i].transform.Find("Label").GetComponent<Text>().color = normalColor;
            }
        }
    }

    /// <summary>
    /// The booth scene is instantiated on each Start and parented under
    /// MaterialControl.Environment; GoEditBtnClick hides it and OnEnable shows it again.
    /// </summary>
    void Start()
    {
        if (Singleton<UploadModelManager>.Instance.renderType == RenderType.Model)
        {
            Singleton<UploadModelManager>.Instance.positiveObj.SetActive(false);
        }
        else
        {
            Singleton<UploadModelManager>.Instance.positiveObj.SetActive(true);
        }
        scene = Instantiate(Resources.Load<GameObject>("HouseBox_home/HouseBox_Booth"));
        scene.transform.SetParent(MaterialControl.Environment.transform);

        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            SetTrans();
            HideModelPanel(false);
            RulerEstablish();
        }
        else
        {
            HideModelPanel(true);
            // For non-Model types the model is placed at a fixed height before ModelEditHelper
            // reads the texture size and applies the scale.
            Singleton<UploadModelManager>.Instance.model.transform.position = new Vector3(0, 0.4f, 0);
            ModelEditHelper.GetTexture2DSize();
            ModelEditHelper.SettingScale();
            MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
        }
        // Runs after both branches so the sliders start from the dimensions ModelEditHelper holds
        // once GetTexture2DSize and SettingScale have run.
        SetTextureSlider();
        AddLisenter();
        InitData();
        ChangeSize();
        // Runs last so the unit toggle matching the stored factor is switched on; its handler
        // rewrites the input text, e.g. "1.00000000" becomes "1", which applies the same factor
        // again.
        SetDecouUnit();
    }

    /// <summary>
    /// Exact float comparison: only factors equal to 0.001f, 0.01f or 1f select a toggle, and any
    /// other custom factor leaves the unit toggles as they are.
    /// </summary>
    private void SetDecouUnit()
    {
        float currnet = ModelEditHelper.proPro;//当前选择的度量单位
        if (currnet == 0.001f)
        {
            mmBtn.isOn = true;
        }
        else if (currnet == 0.01f)
        {
            cmBtn.isOn = true;
        }
        else if (currnet == 1f)
        {
            mBtn.isOn = true;
        }
    }

    /// <summary>
    /// 放大模型时， 摄像机同步放大，以适应模型大小
    /// </summary>
    private void SetCamera()
    {
        // Lifts the model by half its bounds height plus 0.5 for Map or 0.35 otherwise, e.g.
        // height 2 gives y = 1.5 for Map, then sets fixed orbit angles and lets CorrectPosition
        // frame the bounds.
        Transform combinedObject = Singleton<UploadModelManager>.Instance.model.transform;
        Bounds bounds = CombineMeshes.GetBounds(combinedObject.gameObject);
        BirdViewBehaviour birdView = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            combinedObject.position = new Vector3(0f, bounds.size.y / 2 + 0.5f, 0);
            birdView.EulerAnglesNonDamping(new Vector2(50, 50));
        }
        else
        {
            combinedObject.position = new Vector3(0f, bounds.size.y / 2 + 0.35f, 0);
            birdView.EulerAnglesNonDamping(new Vector2(220, 26));
        }
        birdView.CorrectPosition(combinedObject.transform.position, bounds.size);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        //初始化标签数据
        if (!string.IsNullOrEmpty(personalAssetDetail.Tags))
        {
            // Tags are ids joined by "_", the same format AddTagAction writes; each part must be
            // numeric, since int.Parse in the lookup below throws FormatException otherwise.
            string[] split = personalAssetDetail.Tags.Split('_');
            Lanvafen.MelvoVio.APIHelper.GetTags(0, (r, s) =>
            {
                string tag = string.Empty;
                for (int i = 0; i < split.Length; i++)
                {
                    // Ids with no matching tag in the fetched list are skipped, so "3_7" with only
                    // 7 known shows just the name of tag 7.
                    var tagItem = r.Find(x => x.Id.Equals(int.Parse(split[i])));
                    if (tagItem != null)
                    {
                        if (string.IsNullOrEmpty(tag))
                        {
                            tag = tagItem.Name;
                        }
                        else
                        {
                            tag = tag + "_" + tagItem.Name;
                        }
                    }
                }
                label.transform.GetChild(0).GetComponent<Text>().text = tag;
                // The baseline is taken again inside the callback so that it includes the tag
                // label once the tag names have arrived.
                RecordInfo(oldSetSizeInfo);
            });
        }
        //初始化分类数据
        ThirdLevelDto thirdDto = WebConfigHelper.GetCategoryById(personalAssetDetail.Category);
        if (thirdDto != null)
        {
            classify.transform.GetChild(0).GetComponent<Text>().text = thirdDto.Seletx;
        }
        //初始化权限
        ShowJurisdiction();
        //初始化属性参数数据
        if (Singleton<ModelEditModel>.Instance.idStyle != null)
        {
            string txt = selectStyleAttributes.GetOtherSelectTx(Singleton<ModelEditModel>.Instance.personalGoodsDetail.Attributes);
            // An empty attribute text leaves whatever otherInfoTx already shows.
            if (txt != string.Empty)
            {
                otherInfoTx.text = txt;
            }
        }
        // Baseline for the change check in GoEditBtnClick; the tag callback above may replace it
        // later.
        RecordInfo(oldSetSizeInfo);
    }
    /// <summary>
    /// 显示权限
    /// </summary>
    private void ShowJurisdiction()
    {
        // Access levels 0 and 1 map to the private button; otherwise AllowCopying 0 maps to public
        // and any other value to everybody, e.g. AccessLevel 2 with AllowCopying 1 selects
        // everybody. The first child of the chosen button is switched on as its marker.
        if (personalAssetDetail.AccessLevel.Equals(1) || personalAssetDetail.AccessLevel.Equals(0))
        {
            selectAuthority.PrivateBtnClick(null);    //仅自已
            transform.Find("bg/SelectAuthority/PrivateBtn").GetChild(0).gameObject.SetActive(true);
        }
        else if (personalAssetDetail.AllowCopying.Equals(0))
        {
            selectAuthority.PublicBtnClick(null);  //公开
            transform.Find("bg/SelectAuthority/PublicBtn").GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            selectAuthority.EverybodyBtnClick(null);//共享
            transform.Find("bg/SelectAuthority/EverybodyBtn").GetChild(0).gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// 【】标尺建立
    /// </summary>
    void RulerEstablish()
    {
        // The ruler root is on the "Goods" layer, shares the model's parent and is registered on
        // UploadModelManager so other code can reach it.
        RulerParent = new GameObject();
        RulerParent.name = "RulerParent";
        RulerParent.layer = LayerMask.NameToLayer("Goods");
        Singleton<UploadModelManager>.Instance.RulerParent = RulerParent;
        RulerParent.transform.SetParent(model.transform.parent);
        // Ten labels along z at 0.05 + i * 0.5 reading i * 50 cm, so half a unit is labelled 50
        // cm; for i = 3 the label sits at z = 1.55 and reads "150cm".
        for (int i = 1; i < 11; i++)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Model/3DZRuler"));
            obj.transform.SetParent(RulerParent.transform);
            obj.layer = LayerMask.NameToLayer("Goods");
            obj.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
            obj.transform.localPosition = new Vector3(-0.25f, 0.01f, 0.05f + i * 0.5f);
            obj.GetComponent<TextMesh>().text = (i * 50).ToString() + "cm";
        }

        // The same ten labels along x, offset 0.25 on z instead of x.
        for (int i = 1; i < 11; i++)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Model/3DXRuler"));
            obj.transform.SetParent(RulerParent.transform);
            obj.layer = LayerMask.NameToLayer("Goods");
            obj.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
            obj.transform.localPosition = new Vector3(0.05f + i * 0.5f, 0.01f, 0.25f);
            obj.GetComponent<TextMesh>().text = (i * 50).ToString() + "cm";
        }
        Bounds bounds = CombineMeshes.GetBounds(model.gameObject);
        // Raised to 0.35, the same offset SetCamera uses for non-Map models.
        Singleton<UploadModelManager>.Instance.RulerParent.transform.localPosition = new Vector3(0, 0.35f, 0);
    }     
    /// <summary>
    /// Runs after Awake and before Start on first enable, when scene and RulerParent are still
    /// null, so at first only the baseline is taken; on later enables it also shows the scene and
    /// rulers that GoEditBtnClick hid.
    /// </summary>
    private void OnEnable()
    {
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            if (scene != null)
            {
                scene.gameObject.SetActive(true);
            }
            if (RulerParent != null)
            {
                RulerParent.gameObject.SetActive(true);
            }

            RecordInfo(oldSetSizeInfo);
        }       
    }
    void SetSize(float v)
    {
        model.transform.localScale = Vector3.one * v;
        Bounds bounds = CombineMeshes.GetBounds(model.gameObject);
        model.position = new Vector3(0, bounds.size.y / 2 + 0.35f, 0);
        Singleton<UploadModelManager>.Instance.IntSize = intSize;
    }
    /// <summary>
    /// 配置旋转UI
    /// </summary>
    void SetTrans()
    {
        // Prefers a gizmo on the model editor camera and adds one to Camera.main if none is found,
        // then sets it to rotate the uploaded model.
        TransformGizmo transformGizmo = CameraControl.Instance.GetCamera(CameraView.ModelEditorView).GetComponent<TransformGizmo>();
        if (transformGizmo == null)
        {
            transformGizmo = Camera.main.gameObject.AddComponent<TransformGizmo>();
        }
        transformGizmo.isModelOperation = true;
        transformGizmo.type = TransformType.Rotate;
        transformGizmo.enabled = true;
        transformGizmo.target = Singleton<UploadModelManager>.Instance.model.transform;
    }

    /// <summary>
    /// 更换单位时更新UI
    /// </summary>
    void ChangeSize()
    {
        // Decimal places follow the configured unit: m uses 3, cm 1 and mm 0, so a length of
        // 1.23456 in m reads "1.235m"; any other unit leaves the format empty and uses the default
        // float text.
        ModelEditHelper.ChangeSizeText();
        string unit = string.Empty;
        switch (ConfigHelper.Unit.Unit)
        {
            case "m":
                unit = "F3";
                break;
            case "cm":
                unit = "F1";
                break;
            case "mm":
                unit = "F0";
                break;
        }
        lengthInfo.text = ModelEditHelper.length.ToString(unit) + ConfigHelper.Unit.Unit;
        widthInfo.text = ModelEditHelper.width.ToString(unit) + ConfigHelper.Unit.Unit;
        hightInfo.text = ModelEditHelper.height.ToString(unit) + ConfigHelper.Unit.Unit;
    }
    void Update()
    {
        // Each frame copies the model's yaw into the angle slider, for instance after gizmo
        // rotation, except while its input field has focus so typing is not overwritten.
        if (!transform.Find("bg/ModelPanel/Angle").GetComponentInChildren<InputField>().isFocused)
        {
            angle.SetValue(model.eulerAngles.y);
        }
    }
    private void Rotate90btnClick()
    {
        // Adds 90 degrees to the current yaw, e.g. 300 becomes 390, and hands the result to the
        // angle slider group.
        angle.SetValue(model.eulerAngles.y + 90);
    }
    /// <summary>
    /// 切换编辑面板
    /// </summary>
    /// <param name="isTrue">true属性编辑面板，false建模编辑面板</param>
    void HideModelPanel(bool isTrue)
    {
        Debug.Log("TODO............视图大小");
        modelPanel.gameObject.SetActive(!isTrue);
        properties.gameObject.SetActive(isTrue);
        if (isTrue)
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 627);

        }
        else
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 811);
        }
    }

    void AddLisenter()
    {
        UIClickListener.Get(goEditBtn).ClickHandler += GoEditBtnClick;
        UIClickListener.Get(classifyBtn).ClickHandler += ClassifyClick;
        UIClickListener.Get(otherInfoBtn).ClickHandler = OtherClick;
        UIClickListener.Get(labelBtn).ClickHandler += LabelClick;
        UIClickListener.Get(fastUpBtn).ClickHandler += FastUpBtnClick;
        addTagSelect.OnSureBtnClickAction = AddTagAction;
        // These dispatcher listeners are removed in OnDestroy with the same delegates.
        EventDispatcher.AddListener<int, string>(ModelEventType.ClassSelect, ClassSelect);
        EventDispatcher.AddListener<int, int>(ModelEventType.JurisdictionSelect, JurisdictionSelect);
    }
    /// <summary>
    /// 其他属性选择
    /// </summary>
    /// <param name="obj"></param>
    private void OtherClick(GameObject obj)
    {
        // Category 0 means none chosen yet, and attribute choices depend on the category, so an
        // error is shown instead of opening the selector.
        if (personalAssetDetail.Category == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Select_The_Current_Classification);
            return;
        }
        selectStyleAttributes.gameObject.SetActive(true);
        selectStyleAttributes.FillInfo(2, GetOtherAttriHandler, otherInfoTx.text, Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
    }
    /// <summary>
    /// Ids are joined by "_" and names by ".", e.g. ids 4 and 9 named A and B give "4_9" and "A.B";
    /// an empty selection gives two empty strings. The id string is what AddAsset later sends as
    /// attributes.
    /// </summary>
    private void GetOtherAttriHandler(Dictionary<int, GameObject> atriButeInfos)
    {
        string idResult = string.Empty;
        string name = string.Empty;
        foreach (var tmp in atriButeInfos.Values)
        {
            AttriButeInfo model = tmp.GetComponent<AttriButeInfo>();
            if (string.IsNullOrEmpty(name))
            {
                idResult = model.Id.ToString();
                name = model.Name;
            }
            else
            {
                idResult = idResult + "_" + model.Id.ToString();
                name = name + "." + model.Name;
            }
        }
        Singleton<UploadModelManager>.Instance.AddAttributes = idResult;
        otherInfoTx.text = name;
    }
    /// <summary>
    /// Unhooks the dispatcher handlers so events raised after this panel is destroyed do not reach
    /// it.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<int, string>(ModelEventType.ClassSelect, ClassSelect);
        EventDispatcher.RemoveListener<int, int>(ModelEventType.JurisdictionSelect, JurisdictionSelect);
    }

    /// <summary>
    /// Stores the choice on the asset detail, where RecordInfo and AddAsset read it.
    /// </summary>
    private void JurisdictionSelect(int accessLevel, int allowCopying)
    {
        personalAssetDetail.AccessLevel = accessLevel;
        personalAssetDetail.AllowCopying = allowCopying;
    }

    /// <summary>
    /// Receives the category id and its display text from the class selector.
    /// </summary>
    private void ClassSelect(int arg1, string arg2)
    {
        classify.transform.GetChild(0).GetComponent<Text>().text = arg2;
        personalAssetDetail.Category = arg1;
    }

    /// <summary>
    /// Writes ids joined by "_" in the format InitData parses back; an empty selection clears Tags
    /// and shows the placeholder text.
    /// </summary>
    private void AddTagAction(Dictionary<int, Lanvafen.MelvoVio.Models.TagItem> items)
    {
        string code = string.Empty;
        string names = string.Empty;
        foreach (var data in items.Values)
        {
            if (string.IsNullOrEmpty(code))
            {
                code = data.Id.ToString();
                names = data.Name;
            }
            else
            {
                code = code + "_" + data.Id.ToString();
                names = names + "_" + data.Name;
            }
        }
        personalAssetDetail.Tags = code;
        if (!string.IsNullOrEmpty(names))
        {
            label.transform.GetChild(0).GetComponent<Text>().text = names;
        }
        else
        {
            label.transform.GetChild(0).GetComponent<Text>().text = "请选择标签";
        }
    }

    /// <summary>
    /// The SelectTag object holds the AddTagSelect whose confirm action is AddTagAction.
    /// </summary>
    private void LabelClick(GameObject obj)
    {
        transform.Find("SelectTag").gameObject.SetActive(true);
    }

    private void FastUpBtnClick(GameObject obj)
    {
        Debug.Log("快速摆正操作");
        // Applies the rotation at index, then advances index and wraps to 0 after the last of the
        // seven entries.
        Singleton<UploadModelManager>.Instance.model.transform.localRotation = Quaternion.Euler(v3list[index]);
        index++;
        if (index > v3list.Count - 1)
        {
            index = 0;
        }
    }

    private void ClassifyClick(GameObject obj)
    {
        transform.Find("SelectClass").gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves the current setup if anything changed, then switches from this orientation view to the
    /// model edit view.
    /// </summary>
    private void GoEditBtnClick(GameObject obj)
    {
        string oldSize = Singleton<UploadModelManager>.Instance.personalAssetDetail.Size;
        // Parsed before Size is overwritten below, so a zero vector marks an asset that has no
        // stored size yet.
        Vector3 oldVectze3 = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);
        personalAssetDetail.Angle = model.eulerAngles.ToString();
        // Bounds are scaled by 100 and stored with y and z swapped: bounds (1.2, 0.5, 0.8) give
        // "(120.000, 80.000, 50.000)".
        Vector3 size = CombineMeshes.GetBounds(model.gameObject).size * 100;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            Vector3 newSize = new Vector3(size.x, size.z,size.y);
            personalAssetDetail.Size = newSize.ToString("F3");
        }
        else
        {
            Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id.Equals(personalAssetDetail.Category));
            string attachLayer = WebConfigHelper.GetAttachLayer(category);
            personalAssetDetail.Size = new Vector3(size.x, size.z, size.y).ToString("F3");
        }
        // Only the Model type uses the layer chosen on the toggles; every other type is stored
        // with the PT layer.
        if (Singleton<UploadModelManager>.Instance.renderType == RenderType.Model)
        {
            personalAssetDetail.AttachLayerId = layerId;
        }
        else
        {
            personalAssetDetail.AttachLayerId = WebConfigHelper.GetAttachLayerId(AttachLayer.PT);
        }
        RecordInfo(newSetSizeInfo);
        bool isV3 = false;

        // isV3 is set when the asset has styles and the first style's short version is below 3,
        // which also happens when StyleConfigs is empty because v then stays 0.
        if (Singleton<UploadModelManager>.Instance.personalAssetDetail.Styles.Count != 0)
        {
            float v = 0f;
            if (AssetEditorHelper.StyleConfigs.Count != 0)
            {
                string version = (AssetEditorHelper.StyleConfigs[Singleton<UploadModelManager>.Instance.personalAssetDetail.Styles[0].Id] as StyleConfig).Version;
                v = HousePlanHelper.ShortVersion(version);
            }
            if (v < 3f)
            {
                isV3 = true;
            }
        }

        // Saves when the snapshots' JSON differs, the previous size was zero, the style is old or
        // the size text changed; on an OK response the asset id is replaced by the returned Guid.
        if (JsonMapper.ToJson(oldSetSizeInfo) != JsonMapper.ToJson(newSetSizeInfo) || 
            oldVectze3 == Vector3.zero ||
            isV3 || personalAssetDetail.Size != oldSize
            )//数据比较，调用更新保存接口。
        {
            Lanvafen.HouseBox.APIHelper.DoWaiting();

            Lanvafen.HouseBox.APIHelper.AddAsset(personalAssetDetail.Id, personalAssetDetail.Category, personalAssetDetail.Tags, personalAssetDetail.AccessLevel,
                Singleton<UploadModelManager>.Instance.AddAttributes, personalAssetDetail.Size, personalAssetDetail.Angle,
                personalAssetDetail.File.Guid, personalAssetDetail.AllowCopying, personalAssetDetail.AttachLayerId, string.Empty, 0,
                (r, s) =>
                {
                    if (s == HTTPStatus.OK)
                    {
                        personalAssetDetail.Id = r.Guid;
                    }
                });
        }

        // Navigation runs right after the request is sent, without waiting for its response.
        Singleton<UIManager>.Instance.ShowUI(UIType.ModelEditView, null, 1);
        Singleton<UIManager>.Instance.HideUI(UIType.AdjustOrientationView);
        EditModelManager.instance.positiveObj.gameObject.SetActive(false);
        scene.gameObject.SetActive(false);
        if (RulerParent != null)
        {
            RulerParent.gameObject.SetActive(false);
        }
        // The rotation gizmo is disabled and camera behaviour re-enabled so the editor view has
        // normal camera control.
        TransformGizmo rotate = Camera.main.gameObject.GetComponent<TransformGizmo>();
        if (rotate != null)
        {
            rotate.enabled = false;
        }
        CameraControl.Instance.EnableBehaviour = true;
        EditModelManager.instance.OnTypeViewOpen();
    }

    /// <summary>
    /// Label, category and attribute values are read from the UI text, so a change in the displayed
    /// text alone counts as a change.
    /// </summary>
    public void RecordInfo(NewSetSizeInfo setSizeInfo)
    {
        setSizeInfo.proPro = ModelEditHelper.proPro;
        setSizeInfo.attachLayer = attchLayer;
        setSizeInfo.angle = Singleton<UploadModelManager>.Instance.model.transform.localEulerAngles.ToString();
        setSizeInfo.classifyTxt = classify.transform.GetChild(0).GetComponent<Text>().text;
        setSizeInfo.labelTxt = label.transform.GetChild(0).GetComponent<Text>().text;
        setSizeInfo.otherInfoTxt = otherInfoTx.text;
        setSizeInfo.accessLevel = personalAssetDetail.AccessLevel;
        setSizeInfo.allowCopying = personalAssetDetail.AllowCopying;
        setSizeInfo.size = ModelEditHelper.length.ToString() + ModelEditHelper.length.ToString();
    }
}
