using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of the model style editor (ModelStyleEditView, MatSettingView, MatEditView): the styles of
/// the asset being edited (materialDto, keyed by style id), the style shown (idStyle), the live
/// materials of the model (materialList, by material name), the material being edited (selected),
/// and the textures the materials can use. The views write here and the model writes the
/// materials back into the style's configs (GetMaterial) and onto the model (MatToModel).
/// </summary>
public class ModelEditModel : Singleton<ModelEditModel>
{
    /// <summary>
    /// Version written into the style configs this editor saves; the editor treats configs below 3
    /// as legacy.
    /// </summary>
    public const string StyleVersion = "3.0";

    /// <summary>
    /// Which colour of a material a colour button edits.
    /// </summary>
    public enum ColorType
    {
        MainColor,
        SpecularColor,
        EmissionColor,
    }

    /// <summary>
    /// A colour button of the material panel: its swatch, its hex input and the colour it edits.
    /// </summary>
    public class ColorBtnInfo
    {
        public Image colorImage;
        public InputField colorInput;
        public ColorType colorType;
    }

    /// <summary>
    /// What the material panel keeps for a texture slot button (the panel holds them by button;
    /// nothing is stored yet).
    /// </summary>
    public class UploadTextureInfo
    {
    }

    #region State
    /// <summary>Material being edited (clicked on the model or in the material list).</summary>
    public Material selected;
    /// <summary>Style currently shown on the model.</summary>
    public string idStyle;
    /// <summary>Styles of the asset, keyed by style id; shared with UploadModelManager.</summary>
    public MaterialDto materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
    /// <summary>Row of the style list that is selected.</summary>
    public ModelStyleItem oldModelStyleItem;
    /// <summary>Thumbnail of each style; IsUpdata marks a new capture still to upload.</summary>
    public Dictionary<string, Texture2DInfo> styleTexList = new Dictionary<string, Texture2DInfo>();
    public EditType editType = EditType.Edit;
    /// <summary>Name of the material chosen in the material list ("" before the first choice).</summary>
    public string initMat = string.Empty;
    public PersonalAssetDetail personalGoodsDetail;
    /// <summary>True while the selected material is highlighted on the model.</summary>
    public bool isSelect;
    /// <summary>For each style, the model's materials with the renderers that use them.</summary>
    public Dictionary<string, Dictionary<string, AssignMaterial.MeshMatInfo>> moldMatList = new Dictionary<string, Dictionary<string, AssignMaterial.MeshMatInfo>>();
    /// <summary>True when the editor was opened from the goods list (not from a placed item).</summary>
    public bool isOpenView = true;
    /// <summary>Live materials of the model by name.</summary>
    public Dictionary<string, Material> materialList = new Dictionary<string, Material>();
    /// <summary>Colour before a palette edit, to tell whether a redo step is due.</summary>
    public Color oldColor;
    public CameraView cameraType = CameraView.ModelEditorView;
    /// <summary>Styles removed while saving as a copy; they are left out of the copy.</summary>
    public List<string> deleteStyleList = new List<string>();
    /// <summary>True once a style was queued for saving, so the goods list reloads on return.</summary>
    public bool isUpdateInfo;
    public Dictionary<string, Texture2D> listNorTex = new Dictionary<string, Texture2D>();
    public Dictionary<string, Texture2D> listTex = new Dictionary<string, Texture2D>();
    public bool isEditModel;
    /// <summary>Style that was shown before the last style change.</summary>
    public string oldID;
    /// <summary>Name given to a first style of an asset that had none.</summary>
    public string strModel = string.Empty;
    #endregion

    private GameObject Model
    {
        get { return Singleton<UploadModelManager>.Instance.model; }
    }

    /// <summary>
    /// Forgets everything of the asset edited before.
    /// </summary>
    public void InitInfo()
    {
        selected = null;
        idStyle = null;
        oldID = null;
        materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
        oldModelStyleItem = null;
        styleTexList = new Dictionary<string, Texture2DInfo>();
        editType = EditType.Edit;
        initMat = string.Empty;
        personalGoodsDetail = null;
        isSelect = false;
        moldMatList = new Dictionary<string, Dictionary<string, AssignMaterial.MeshMatInfo>>();
        materialList = new Dictionary<string, Material>();
        deleteStyleList = new List<string>();
        isUpdateInfo = false;
        listTex = new Dictionary<string, Texture2D>();
        listNorTex = new Dictionary<string, Texture2D>();
        strModel = string.Empty;
        cameraType = CameraView.ModelEditorView;
    }

    #region Styles
    /// <summary>
    /// Adds a new, empty style and makes it the current one. Its name starts as strModel (the
    /// style list gives it the model's name when it has one).
    /// </summary>
    public void AddStyle()
    {
        if (materialDto == null)
        {
            materialDto = new MaterialDto();
        }
        if (materialDto.Styles == null)
        {
            materialDto.Styles = new Dictionary<string, MaterialList>();
        }
        string key = GUIDUtility.GUID;
        var style = new MaterialList
        {
            Name = strModel ?? string.Empty,
            Available = true,
            Attributes = new List<int>(),
            Materials = new List<MaterialConfig>(),
            addFiles = new List<string>(),
            oldFiles = new List<BundleInfo>(),
            delectFiles = new List<string>(),
        };
        materialDto.Styles.Add(key, style);
        oldID = idStyle;
        idStyle = key;
    }

    /// <summary>
    /// Saves one style to the server: its materials go into an encrypted style config, and the
    /// style is added (no Id yet, or saving as a copy) or updated under its Id. The Id the server
    /// returns is kept; callback runs after a successful save. A failed save stops the queue.
    /// </summary>
    public void AddStyle(MaterialList style, Queue<MaterialDtoModel> queue, Action callback)
    {
        var config = style.styleConfig ?? new StyleConfig();
        config.Materials = style.Materials ?? new List<MaterialConfig>();
        config.Version = StyleVersion;
        style.styleConfig = config;
        string text = XXTEA.NetEncrypt(JsonMapper.ToJson(config), StorageHelper.Key);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);

        var detail = personalGoodsDetail ?? Singleton<UploadModelManager>.Instance.personalAssetDetail;
        string guid = editType == EditType.EditCopy ? string.Empty : (style.Id ?? string.Empty);
        string addFiles = style.addFiles == null ? string.Empty : string.Join("_", style.addFiles.ToArray());
        string deleteFiles = style.delectFiles == null ? string.Empty : string.Join("_", style.delectFiles.ToArray());
        string attributes = style.Attributes == null ? string.Empty : string.Join("_", style.Attributes.ConvertAll(a => a.ToString()).ToArray());
        int assetType = WebConfigHelper.GetAssetTypeId(Singleton<UploadModelManager>.Instance.renderType == RenderType.Map ? AssetType.Texture : AssetType.Model);

        APIHelper.DoWaiting();
        APIHelper.AddAssetStyle(guid, addFiles, deleteFiles, attributes, style.Name, style.Thumb, style.Explain, bytes,
            detail == null ? string.Empty : detail.Id, assetType, 0, string.Empty, string.Empty,
            detail == null ? string.Empty : detail.Size, (record, status) =>
            {
                if (status != HTTPStatus.OK)
                {
                    if (queue != null)
                    {
                        queue.Clear();
                    }
                    return;
                }
                if (record != null && !string.IsNullOrEmpty(record.Guid))
                {
                    style.Id = record.Guid;
                    style.StyleId = record.Guid;
                }
                // Files are now part of the style on the server.
                if (style.addFiles != null)
                {
                    style.addFiles.Clear();
                }
                if (style.delectFiles != null)
                {
                    style.delectFiles.Clear();
                }
                if (ModelRedoHelper.styleInfoDict != null)
                {
                    string key = FindStyleKey(style);
                    if (key != null)
                    {
                        ModelRedoHelper.styleInfoDict[key] = JsonMapper.ToJson(style);
                    }
                }
                if (callback != null)
                {
                    callback();
                }
            });
    }

    private string FindStyleKey(MaterialList style)
    {
        foreach (var item in materialDto.Styles)
        {
            if (item.Value == style)
            {
                return item.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// The new current style (just added) starts as a copy of the previous one: materials,
    /// attributes and explanation, with the same material slots.
    /// </summary>
    public void CopyData()
    {
        if (string.IsNullOrEmpty(oldID) || !materialDto.Styles.ContainsKey(oldID) || !materialDto.Styles.ContainsKey(idStyle))
        {
            return;
        }
        MaterialList from = materialDto.Styles[oldID];
        MaterialList to = materialDto.Styles[idStyle];
        to.Materials = ModelRedoHelper.CopyMaterialConfig(from.Materials ?? new List<MaterialConfig>());
        to.Attributes = from.Attributes == null ? new List<int>() : new List<int>(from.Attributes);
        to.Explain = from.Explain;
        to.Type = from.Type;
        if (string.IsNullOrEmpty(to.Name))
        {
            to.Name = from.Name;
        }
        var slots = new Dictionary<string, AssignMaterial.MeshMatInfo>();
        if (moldMatList.ContainsKey(oldID))
        {
            foreach (var item in moldMatList[oldID])
            {
                slots.Add(item.Key, item.Value);
            }
        }
        moldMatList[idStyle] = slots;
        if (!ModelRedoHelper.oldListConfigDcit.ContainsKey(idStyle))
        {
            ModelRedoHelper.AddStyleConfigToDict(idStyle, to.Materials);
        }
    }

    /// <summary>
    /// Removes a style here and on the server (when it was saved there).
    /// </summary>
    public void DeleteStyles(string styleId)
    {
        if (!materialDto.Styles.ContainsKey(styleId))
        {
            return;
        }
        string serverId = materialDto.Styles[styleId].Id;
        materialDto.Styles.Remove(styleId);
        moldMatList.Remove(styleId);
        styleTexList.Remove(styleId);
        if (ModelRedoHelper.redoDict.ContainsKey(styleId))
        {
            ModelRedoHelper.redoDict.Remove(styleId);
        }
        if (ModelRedoHelper.styleInfoDict.ContainsKey(styleId))
        {
            ModelRedoHelper.styleInfoDict.Remove(styleId);
        }
        if (!string.IsNullOrEmpty(serverId))
        {
            APIHelper.DeleteAssetStyle(serverId, (r, s) =>
            {
                if (s == HTTPStatus.OK && personalGoodsDetail != null && personalGoodsDetail.Styles != null)
                {
                    personalGoodsDetail.Styles.RemoveAll(m => m.Id == serverId);
                }
            });
        }
        if (idStyle == styleId)
        {
            idStyle = null;
            foreach (var key in materialDto.Styles.Keys)
            {
                idStyle = key;
                break;
            }
        }
    }

    /// <summary>
    /// Opens an asset that has styles: every style gets its material slots from the model, the
    /// style being edited (UploadModelManager.editStyleId, else the first) becomes current and its
    /// materials are put on the model.
    /// </summary>
    public void EditModelInfo()
    {
        if (materialDto == null || materialDto.Styles == null || materialDto.Styles.Count == 0)
        {
            return;
        }
        string editId = Singleton<UploadModelManager>.Instance.editStyleId;
        idStyle = null;
        foreach (var key in materialDto.Styles.Keys)
        {
            if (idStyle == null || key == editId)
            {
                idStyle = key;
            }
        }
        oldID = idStyle;
        // AddMaterialList also fills materialList with the model's materials.
        foreach (var item in materialDto.Styles)
        {
            if (!moldMatList.ContainsKey(item.Key))
            {
                moldMatList.Add(item.Key, new Dictionary<string, AssignMaterial.MeshMatInfo>());
            }
            if (Model != null)
            {
                AddMaterialList(moldMatList[item.Key], Model.transform);
            }
            if (item.Value.Materials == null)
            {
                item.Value.Materials = new List<MaterialConfig>();
            }
            if (!ModelRedoHelper.oldListConfigDcit.ContainsKey(item.Key))
            {
                ModelRedoHelper.AddStyleConfigToDict(item.Key, item.Value.Materials);
            }
        }
        MatToModel(idStyle);
    }

    /// <summary>
    /// Thumbnails of the asset's saved styles (their Thumb links), not yet loaded and not to
    /// upload. Styles and list are the upload manager's, which the style view takes over when it
    /// opens.
    /// </summary>
    public void GetSaveTextureList()
    {
        var upload = Singleton<UploadModelManager>.Instance;
        styleTexList = upload.styleTexList;
        MaterialDto dto = upload.materialDto ?? materialDto;
        if (dto == null || dto.Styles == null)
        {
            return;
        }
        foreach (var item in dto.Styles)
        {
            if (styleTexList.ContainsKey(item.Key) || string.IsNullOrEmpty(item.Value.Thumb))
            {
                continue;
            }
            styleTexList.Add(item.Key, new Texture2DInfo
            {
                Name = item.Key,
                Path = item.Value.Thumb,
                IsUpdata = false,
            });
        }
    }
    #endregion

    #region Materials
    /// <summary>
    /// The current style gets its own (empty) list of material slots.
    /// </summary>
    public void AddMoldMatList()
    {
        if (idStyle != null && !moldMatList.ContainsKey(idStyle))
        {
            moldMatList.Add(idStyle, new Dictionary<string, AssignMaterial.MeshMatInfo>());
        }
    }

    /// <summary>
    /// Walks the model and records each material (by name) with the renderers that draw with it.
    /// </summary>
    public void AddMaterialList(Dictionary<string, AssignMaterial.MeshMatInfo> slots, Transform model)
    {
        foreach (var renderer in model.GetComponentsInChildren<MeshRenderer>(true))
        {
            foreach (var mat in renderer.sharedMaterials)
            {
                if (mat == null)
                {
                    continue;
                }
                if (!slots.ContainsKey(mat.name))
                {
                    slots.Add(mat.name, new AssignMaterial.MeshMatInfo { mat = mat, meshName = new Dictionary<string, Renderer>() });
                }
                if (!slots[mat.name].meshName.ContainsKey(renderer.name))
                {
                    slots[mat.name].meshName.Add(renderer.name, renderer);
                }
                if (!materialList.ContainsKey(mat.name))
                {
                    materialList.Add(mat.name, mat);
                }
            }
        }
    }

    /// <summary>
    /// Writes the live materials of the model into the style's configs (what is saved). With
    /// refreshMeshInfo the renderers using each material are looked up again on the model;
    /// otherwise the lists the configs already hold are kept.
    /// </summary>
    public void GetMaterial(string styleId, bool refreshMeshInfo = true)
    {
        if (string.IsNullOrEmpty(styleId) || materialDto == null || materialDto.Styles == null || !materialDto.Styles.ContainsKey(styleId))
        {
            return;
        }
        MaterialList style = materialDto.Styles[styleId];
        var old = new Dictionary<string, MaterialConfig>();
        if (style.Materials != null)
        {
            foreach (var config in style.Materials)
            {
                if (config != null && config.Name != null && !old.ContainsKey(config.Name))
                {
                    old.Add(config.Name, config);
                }
            }
        }
        var configs = new List<MaterialConfig>();
        foreach (var item in materialList)
        {
            if (item.Value == null)
            {
                continue;
            }
            MaterialConfig config = ModelEditHelper.GetMaterialInfo(item.Value, item.Value);
            config.Name = item.Key;
            if (refreshMeshInfo || !old.ContainsKey(item.Key) || old[item.Key].MeshInfo == null)
            {
                config.MeshInfo = MeshNames(styleId, item.Key);
            }
            else
            {
                config.MeshInfo = new List<string>(old[item.Key].MeshInfo);
            }
            if (old.ContainsKey(item.Key))
            {
                config.MatBundle = old[item.Key].MatBundle;
                config.MatBundleId = old[item.Key].MatBundleId;
            }
            configs.Add(config);
        }
        style.Materials = configs;
    }

    private List<string> MeshNames(string styleId, string materialName)
    {
        var names = new List<string>();
        if (moldMatList.ContainsKey(styleId) && moldMatList[styleId].ContainsKey(materialName) && moldMatList[styleId][materialName].meshName != null)
        {
            names.AddRange(moldMatList[styleId][materialName].meshName.Keys);
            return names;
        }
        if (Model != null)
        {
            foreach (var renderer in Model.GetComponentsInChildren<MeshRenderer>(true))
            {
                foreach (var mat in renderer.sharedMaterials)
                {
                    if (mat != null && mat.name == materialName && !names.Contains(renderer.name))
                    {
                        names.Add(renderer.name);
                    }
                }
            }
        }
        return names;
    }

    /// <summary>
    /// Puts the style's saved settings onto the live materials of the model.
    /// </summary>
    public void MatToModel(string styleId)
    {
        if (string.IsNullOrEmpty(styleId) || materialDto == null || materialDto.Styles == null || !materialDto.Styles.ContainsKey(styleId))
        {
            return;
        }
        var configs = materialDto.Styles[styleId].Materials;
        if (configs == null)
        {
            return;
        }
        foreach (var config in configs)
        {
            if (config != null && config.Name != null && materialList.ContainsKey(config.Name))
            {
                ModelEditHelper.SetMaterialInfo(materialList[config.Name], config, listTex, listNorTex);
            }
        }
    }

    /// <summary>
    /// Makes the material of that name the one being edited.
    /// </summary>
    public void SetCurSelectMat(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (materialList.ContainsKey(name))
        {
            selected = materialList[name];
        }
        else if (idStyle != null && moldMatList.ContainsKey(idStyle) && moldMatList[idStyle].ContainsKey(name))
        {
            selected = moldMatList[idStyle][name].mat;
        }
    }

    /// <summary>
    /// Highlights the renderers drawing with material newName and clears those drawing with
    /// oldName (either may be empty).
    /// </summary>
    public void SetHighlight(string newName, string oldName)
    {
        if (Model == null)
        {
            return;
        }
        foreach (var renderer in Model.GetComponentsInChildren<MeshRenderer>(true))
        {
            bool isNew = false;
            bool isOld = false;
            foreach (var mat in renderer.sharedMaterials)
            {
                if (mat == null) continue;
                if (!string.IsNullOrEmpty(newName) && mat.name == newName) isNew = true;
                if (!string.IsNullOrEmpty(oldName) && mat.name == oldName) isOld = true;
            }
            var highlight = renderer.GetComponent<HighlightableObject>();
            if (isNew)
            {
                if (highlight == null)
                {
                    highlight = renderer.gameObject.AddComponent<HighlightableObject>();
                }
                highlight.enabled = true;
                highlight.ConstantOn(GlobalValue.selectAreaColor);
            }
            else if (isOld && highlight != null)
            {
                highlight.Off();
            }
        }
    }
    #endregion

    /// <summary>
    /// Uploads a texture picked for a material slot (option 1 = normal map). On success the
    /// texture takes the server's file id as its name, joins the texture list of its kind and the
    /// current style's new files, and callback gets that name.
    /// </summary>
    public void UploadAssetFile(string path, int options, Texture2D texture, Action<string> callback)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            Debug.LogError("Texture file not found: " + path);
            return;
        }
        byte[] bytes = File.ReadAllBytes(path);
        string fileName = Path.GetFileName(path);
        APIHelper.DoWaiting();
        APIHelper.UploadAssetFile(WebConfigHelper.Config.AssetPath, bytes, options, fileName, string.Empty, null, (file, status) =>
        {
            if (status != HTTPStatus.OK || file == null)
            {
                return;
            }
            string name = string.IsNullOrEmpty(file.Guid) ? AssignMaterial.GetMd5(path) : file.Guid;
            if (texture != null)
            {
                texture.name = name;
                var list = options == 1 ? listNorTex : listTex;
                list[name] = texture;
            }
            if (idStyle != null && materialDto.Styles.ContainsKey(idStyle))
            {
                var style = materialDto.Styles[idStyle];
                if (style.addFiles == null)
                {
                    style.addFiles = new List<string>();
                }
                if (!string.IsNullOrEmpty(file.Guid) && !style.addFiles.Contains(file.Guid))
                {
                    style.addFiles.Add(file.Guid);
                }
            }
            if (callback != null)
            {
                callback(name);
            }
        });
    }
}
