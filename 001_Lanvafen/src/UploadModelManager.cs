using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of a user's own model while it is uploaded or edited (UploadModelView, EditModelView,
/// AdjustOrientationView, NewSetSize, ModelStyleEditView, ModelDisplayView): the model object, its
/// asset record, its textures and styles, and the scene pieces the editor shows around it.
/// </summary>
public class UploadModelManager : Singleton<UploadModelManager>
{
    /// <summary>
    /// The uploaded file: the asset id it was saved under and whether it is an OBJ model.
    /// </summary>
    public class ModelFileInfo
    {
        public string guid;
        public bool isObj;
    }

    /// <summary>
    /// Name of the child that draws the whole model as one merged mesh.
    /// </summary>
    public const string MergeMeshName = "MergeMeshRender";

    #region Model and record
    /// <summary>The model being uploaded or edited (a GoodsFloor plane for a texture).</summary>
    public GameObject model;
    public PersonalAssetDetail personalAssetDetail = NewDetail();
    public RenderType renderType = RenderType.Model;
    public ModelFileInfo FbxInfo = new ModelFileInfo();
    /// <summary>Local path of the model file chosen for upload (LoadModel sets it).</summary>
    public string ModelPath;
    /// <summary>Centre of the model's bounds in the model's own space (RegulateCenter).</summary>
    public Vector3 Center;
    /// <summary>Metres per unit of the size inputs (1/1000 mm, 1/100 cm, 1 m).</summary>
    public float IntSize = 1f / 100;
    /// <summary>Attachment layer code of the chosen category (DM, QM, DD, ...).</summary>
    public string mouldType = string.Empty;
    public AssistPlaneType assistPlaneType = AssistPlaneType.Floor;
    public int SecondId;
    public string selectedTx;
    /// <summary>Category attribute ids joined with "_".</summary>
    public string AddAttributes = string.Empty;
    /// <summary>True once the model was saved, so closing needs no prompt.</summary>
    public bool isClose;
    /// <summary>True when an existing asset is edited rather than a new one uploaded.</summary>
    public bool isEdit;
    /// <summary>1 when the editor was entered to copy the asset, 0 for a plain edit.</summary>
    public int EditEntry;
    #endregion

    #region Styles and textures
    /// <summary>Styles of the model, keyed by style id (the style editor works on this object).</summary>
    public MaterialDto materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
    /// <summary>Thumbnail of each style (the style editor shares this dictionary).</summary>
    public Dictionary<string, Texture2DInfo> styleTexList = new Dictionary<string, Texture2DInfo>();
    public Dictionary<string, Texture2D> Tex = new Dictionary<string, Texture2D>();
    public Dictionary<string, Texture2D> norTex = new Dictionary<string, Texture2D>();
    /// <summary>Textures loaded from local files, by the MD5 of their path.</summary>
    public Dictionary<string, Texture2D> TexCache = new Dictionary<string, Texture2D>();
    public List<Material> myMats = new List<Material>();
    public string StyleId;
    public string editStyleId;
    public string oldStyleId;
    #endregion

    #region Placed item being edited
    public string assetId;
    public PersonalAssetDetail personal;
    public string PlanId;
    public string ModelId;
    #endregion

    #region Scene pieces
    public GameObject RulerParent;
    public GameObject attachPlane;
    public GameObject curSelectScene;
    public GameObject HouseBox_Booth1;
    public GameObject HouseBox_Booth2;
    public GameObject HouseBox_Booth3;
    public GameObject Roamming_Floor;
    private GameObject sizeObj;
    private GameObject mergeObj;

    /// <summary>
    /// Rotations (whole degrees) of parts that AssetHelper leaves out of a merged mesh.
    /// </summary>
    public List<int> specialAngle = new List<int> { 0, 90, 180, 270, 360 };

    /// <summary>
    /// The axis gizmo of the orientation tool (EditModelManager's), when there is one.
    /// </summary>
    public GameObject positiveObj
    {
        get { return EditModelManager.instance == null ? null : EditModelManager.instance.positiveObj; }
    }

    /// <summary>
    /// Parent the model is put under to scale it to typed sizes (made on first use).
    /// </summary>
    public GameObject changeSizeObj
    {
        get
        {
            if (sizeObj == null)
            {
                sizeObj = new GameObject("ChangeSizeObj");
            }
            return sizeObj;
        }
    }
    #endregion

    private static PersonalAssetDetail NewDetail()
    {
        return new PersonalAssetDetail
        {
            Id = string.Empty,
            Tags = string.Empty,
            Size = string.Empty,
            Angle = string.Empty,
            Attributes = new List<int>(),
            File = new BundleInfo(),
            Styles = new List<PersonalAssetStyleDetail>(),
        };
    }

    /// <summary>
    /// The assist plane follows the category's attachment layer: wall layers (QM, MD, CK) stand on
    /// a wall, top layers (DD, DJ, PJ) hang from the ceiling, the rest stand on the floor.
    /// </summary>
    public void SetAssistPlaneType(string layer)
    {
        switch (layer)
        {
            case "QM":
            case "MD":
            case "CK":
                assistPlaneType = AssistPlaneType.Wall;
                break;
            case "DD":
            case "DJ":
            case "PJ":
                assistPlaneType = AssistPlaneType.Celling;
                break;
            default:
                assistPlaneType = AssistPlaneType.Floor;
                break;
        }
        if (EditModelManager.instance != null)
        {
            EditModelManager.instance.modelAttachType = assistPlaneType == AssistPlaneType.Wall ? ModelAttachType.Wall
                : assistPlaneType == AssistPlaneType.Celling ? ModelAttachType.Celling : ModelAttachType.Floor;
        }
    }

    /// <summary>
    /// Puts the object and everything under it on the Goods layer (seen by the goods camera,
    /// picked by the editor).
    /// </summary>
    public void SetAsGoodLayer(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        int layer = LayerMask.NameToLayer("Goods");
        foreach (var t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Removes the colliders of the model's parts, so the model is picked as a whole by its own
    /// box.
    /// </summary>
    public void ClearChildCollider(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        foreach (var collider in go.GetComponentsInChildren<Collider>(true))
        {
            if (collider.gameObject != go)
            {
                Object.DestroyImmediate(collider);
            }
        }
    }

    /// <summary>
    /// Finds the centre of the model's bounds in its own space (Center) and fits the model's box
    /// collider around the whole model.
    /// </summary>
    public void RegulateCenter(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Bounds bounds = CombineMeshes.GetBounds(go);
        Vector3 localCenter = go.transform.InverseTransformPoint(bounds.center);
        Vector3 localSize = go.transform.InverseTransformVector(bounds.size);
        localSize = new Vector3(Mathf.Abs(localSize.x), Mathf.Abs(localSize.y), Mathf.Abs(localSize.z));
        Center = localCenter;
        var box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        box.center = localCenter;
        box.size = localSize;
    }

    /// <summary>
    /// Gives the model its own copies of its materials (one per source material, same names), so
    /// editing never changes the loaded asset; the copies are kept in myMats.
    /// </summary>
    public void InstantiateMat(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        var copies = new Dictionary<Material, Material>();
        foreach (var renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            Material[] mats = renderer.sharedMaterials;
            for (int i = 0; i < mats.Length; i++)
            {
                Material source = mats[i];
                if (source == null)
                {
                    continue;
                }
                if (!copies.ContainsKey(source))
                {
                    var copy = new Material(source);
                    copy.name = source.name.Replace(" (Instance)", string.Empty);
                    copies.Add(source, copy);
                    myMats.Add(copy);
                }
                mats[i] = copies[source];
            }
            renderer.sharedMaterials = mats;
        }
    }

    /// <summary>
    /// A model without styles starts its first style from the materials it came with: they become
    /// the editor's live materials and the style's configs, and are the style's undo baseline.
    /// Materials without a name are named after the asset.
    /// </summary>
    public void GetInitialMat(string assetGuid, Transform root)
    {
        var editModel = Singleton<ModelEditModel>.Instance;
        int index = 0;
        foreach (var renderer in root.GetComponentsInChildren<MeshRenderer>(true))
        {
            foreach (var mat in renderer.sharedMaterials)
            {
                if (mat == null)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(mat.name))
                {
                    mat.name = (string.IsNullOrEmpty(assetGuid) ? "Model" : assetGuid) + "_Mat" + index;
                }
                index++;
                if (!editModel.materialList.ContainsKey(mat.name))
                {
                    editModel.materialList.Add(mat.name, mat);
                }
            }
        }
        string styleId = editModel.idStyle;
        if (string.IsNullOrEmpty(styleId) || editModel.materialDto == null || editModel.materialDto.Styles == null
            || !editModel.materialDto.Styles.ContainsKey(styleId))
        {
            return;
        }
        editModel.GetMaterial(styleId, true);
        if (!ModelRedoHelper.oldListConfigDcit.ContainsKey(styleId))
        {
            ModelRedoHelper.AddStyleConfigToDict(styleId, editModel.materialDto.Styles[styleId].Materials);
        }
    }

    /// <summary>
    /// Reads the styles of the asset being edited into materialDto (one entry per style, keyed by
    /// its id, with the materials of its config). Names, thumbnails and explanations come from the
    /// server's style list when it answers.
    /// </summary>
    public void DataConversion()
    {
        materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
        if (personalAssetDetail == null || personalAssetDetail.Styles == null)
        {
            return;
        }
        foreach (var style in personalAssetDetail.Styles)
        {
            StyleConfig config = null;
            if (AssetEditorHelper.StyleConfigs != null && AssetEditorHelper.StyleConfigs.ContainsKey(style.Id))
            {
                config = AssetEditorHelper.StyleConfigs[style.Id] as StyleConfig;
            }
            var list = new MaterialList
            {
                Id = style.Id,
                StyleId = style.Id,
                Available = true,
                Attributes = personalAssetDetail.Attributes == null ? new List<int>() : new List<int>(personalAssetDetail.Attributes),
                Materials = config != null && config.Materials != null ? config.Materials : new List<MaterialConfig>(),
                addFiles = new List<string>(),
                oldFiles = style.Files == null ? new List<BundleInfo>() : new List<BundleInfo>(style.Files),
                delectFiles = new List<string>(),
                styleConfig = config,
            };
            materialDto.Styles.Add(style.Id, list);
        }
        string assetGuid = personalAssetDetail.Id;
        if (string.IsNullOrEmpty(assetGuid))
        {
            return;
        }
        MaterialDto dto = materialDto;
        APIHelper.GetAssetStyles(assetGuid, (styles, status) =>
        {
            if (status != HTTPStatus.OK || styles == null)
            {
                return;
            }
            foreach (var style in styles)
            {
                if (style == null || style.Id == null || !dto.Styles.ContainsKey(style.Id))
                {
                    continue;
                }
                MaterialList list = dto.Styles[style.Id];
                list.Name = style.Name ?? string.Empty;
                list.Thumb = style.Thumb;
                list.Explain = style.Explain ?? string.Empty;
                if (!string.IsNullOrEmpty(style.Thumb) && !styleTexList.ContainsKey(style.Id))
                {
                    styleTexList.Add(style.Id, new Texture2DInfo { Name = style.Id, Path = style.Thumb, IsUpdata = false });
                }
                if (ModelRedoHelper.styleInfoDict.ContainsKey(style.Id))
                {
                    ModelRedoHelper.styleInfoDict[style.Id] = JsonMapper.ToJson(list);
                }
            }
        });
    }

    /// <summary>
    /// Builds (once) a child that draws the whole model as one merged mesh with the model's
    /// materials; it starts hidden.
    /// </summary>
    public void MergeMeshRender()
    {
        if (model == null)
        {
            return;
        }
        if (mergeObj != null)
        {
            Object.DestroyImmediate(mergeObj);
        }
        var filters = new List<MeshFilter>();
        foreach (var filter in model.GetComponentsInChildren<MeshFilter>(true))
        {
            if (filter.sharedMesh != null)
            {
                filters.Add(filter);
            }
        }
        if (filters.Count == 0)
        {
            mergeObj = null;
            return;
        }
        mergeObj = CombineMeshes.CombineSpecialMesh(filters, model, false);
        mergeObj.name = MergeMeshName;
        mergeObj.SetActive(false);
    }

    /// <summary>
    /// Shows the merged mesh in place of the model's parts, or the parts again.
    /// </summary>
    public void ShowMergeMeshRenderObj(bool show)
    {
        if (model == null)
        {
            return;
        }
        if (mergeObj == null)
        {
            Transform found = model.transform.Find(MergeMeshName);
            if (found == null)
            {
                return;
            }
            mergeObj = found.gameObject;
        }
        mergeObj.SetActive(show);
        foreach (var renderer in model.GetComponentsInChildren<Renderer>(true))
        {
            if (renderer.gameObject != mergeObj)
            {
                renderer.enabled = !show;
            }
        }
    }

    /// <summary>
    /// Ends the upload/edit: the model and the editor's scene pieces go, and the state starts
    /// over for the next model.
    /// </summary>
    public void CleanObj()
    {
        DestroyIfAny(model);
        DestroyIfAny(sizeObj);
        DestroyIfAny(RulerParent);
        DestroyIfAny(attachPlane);
        DestroyIfAny(HouseBox_Booth1);
        DestroyIfAny(HouseBox_Booth2);
        DestroyIfAny(HouseBox_Booth3);
        DestroyIfAny(Roamming_Floor);
        model = null;
        sizeObj = null;
        mergeObj = null;
        RulerParent = null;
        attachPlane = null;
        HouseBox_Booth1 = null;
        HouseBox_Booth2 = null;
        HouseBox_Booth3 = null;
        Roamming_Floor = null;
        curSelectScene = null;
        personalAssetDetail = NewDetail();
        FbxInfo = new ModelFileInfo();
        ModelPath = null;
        Center = Vector3.zero;
        materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
        styleTexList = new Dictionary<string, Texture2DInfo>();
        Tex = new Dictionary<string, Texture2D>();
        norTex = new Dictionary<string, Texture2D>();
        TexCache = new Dictionary<string, Texture2D>();
        myMats = new List<Material>();
        AddAttributes = string.Empty;
        StyleId = null;
        editStyleId = null;
        isClose = false;
        isEdit = false;
        EditEntry = 0;
    }

    private static void DestroyIfAny(GameObject go)
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
    }
}
