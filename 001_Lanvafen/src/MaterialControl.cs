/*
 * Pairs a Unity Material with its saved IMaterial record and keeps the two in step: each action
 * method writes the new value to the record and then to the matching shader properties. The static
 * helpers switch the editor into its model editor, paving, asset edit, modeling and
 * water/electricity views by framing a CameraControl behaviour and swapping panels through
 * UIManager. Other helpers load asset bundles and build materials from downloaded textures and a
 * fetched config, or gather an object's lights under one child node. InitCustomMaterials
 * re-applies a goods item's saved shader, metallic and smoothness values to its renderer
 * materials, and CopyMaterials reuses it after copying one item's list onto another.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System.IO;
using LitJson;

public class MaterialControl : ISelect
{
    /// <summary>
    /// The live Unity material that the action methods change; Model holds the values that are
    /// saved.
    /// </summary>
    Material material;
    public IMaterial Model { get; private set; }

    /// <summary>
    /// Neither argument is checked, and every action method dereferences both, so a null here fails
    /// on the first action.
    /// </summary>
    public MaterialControl(Material material, IMaterial model)
    {
        this.material = material;
        Model = model;
    }

    [ActionName("Metallic")]
    public void Metallic(float metallic)
    {
        Model.Metallic = metallic;
        // Written whatever the current shader is; InitCustomMaterials, by contrast, sets _Metallic
        // only when Standard is true.
        material.SetFloat("_Metallic", metallic);
    }

    [ActionName("Smoothness")]
    public void Smoothness(float smoothness)
    {
        Model.Smoothness = smoothness;
        // Both gloss properties are set because Unity's Standard shaders read _Glossiness, or
        // _GlossMapScale when smoothness comes from a texture map.
        material.SetFloat("_GlossMapScale", smoothness);
        material.SetFloat("_Glossiness", smoothness);
    }

    [ActionName("Standard")]
    public void Standard(bool standard)
    {
        Model.Standard = standard;
        // Swaps between the metallic and specular Standard shaders and re-applies the blend mode
        // the material already had.
        LoadShader(material, standard);
    }

    [ActionName("Close")]
    public void Close()
    {

    }

    public void Select() { }
    public void UnSelect() { }

    /// <summary>
    /// Created lazily by the first EnterModelEditorView call and then shared as the parent of every
    /// goods object shown in that view.
    /// </summary>
    static public GameObject Environment { get; private set; }

    /// <summary> 进入模型编辑预览视角，从商品库中添加动模型 </summary>
    static public void EnterModelEditorView(GameObject goodsObj)
    {
        // Unity's overloaded bool check also treats a destroyed object as missing, so the
        // environment is rebuilt after being destroyed.
        if (!Environment)
        {
            Environment = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("EditModel/Environment"));
            Environment.name = "EditModelEnvironment";
        }

        goodsObj.transform.parent = Environment.transform;

        CameraControl.Instance.EnableModelEditorView = true;
        // Only objects that carry a MeshRenderer are moved to the Goods layer; their parents and
        // other renderer types keep their layers.
        int layer = LayerMask.NameToLayer("Goods");
        foreach (MeshRenderer render in goodsObj.GetComponentsInChildren<MeshRenderer>())
        {
            render.gameObject.layer = layer;
        }
        // The combined bounds of the goods object are used to centre the camera and fit its size.
        Bounds bounds = CombineMeshes.GetBounds(goodsObj);
        var ctrl = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        ctrl.CorrectPosition(bounds.center, bounds.size);
        // The angle pair goes in (y, x) order, the same order EnterModelingView builds from a
        // camera's euler angles.
        ctrl.EulerAnglesNonDamping(new Vector2(145, 28));
    }

    static public void EnterPavingView(GameObject goodsObj, string goodsId)
    {
        //墙面铺贴添加 斜面墙 处理判断
        if (goodsObj.transform.parent.parent == DataController.Instance.WallSurfacesParent)
        {
            // The wall surface is looked up by plan id and then by the name of the goods object's
            // parent.
            var wallobj = WallManager.Instance.wallSurfaces[HousePlanHelper.Plan.Id][goodsObj.transform.parent.name];
            // Paving is refused on sloped walls. For example, an angle of 45 gives 45 % 90 = 45,
            // so a tip is shown and the method returns. Angles of 0, 90, 180 or -90 all give 0 and
            // pass.
            if (wallobj.Model.Angle % 90 != 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.Sloping_Pavingarea_);
                return;
            }
        }

        CameraControl.Instance.SwitchCameraView(CameraView.PavingView);
        UIManager.Instance.HideUI(UIType.DecorateView);

        // The tool view receives the goods object and id. The paving tools then lay the first
        // paving area that the next lines frame.
        UIManager.Instance.ShowUI(UIType.JoinToolView, null, goodsObj, goodsId);
        // The paving view looks straight down, in parallel projection, on the surface's base area
        // that the paving tools have just laid (a wall's lies unfolded beside it).
        Bounds bounds = DataController.Instance.AreasParent.Find(PavingAreaManager.Instance.firstArea.Id).GetComponent<MeshRenderer>().bounds;
        var ctrl = CameraControl.Instance.GetCameraBehaviour(CameraView.PavingView) as BirdViewBehaviour;
        ctrl.CorrectPosition(bounds.center, bounds.size);
        ctrl.EulerAnglesNonDamping(new Vector2(0, 90));
        // Orthographic projection is switched on after the angles are set, giving a flat top-down
        // view of the area.
        ctrl.Orthographic = true;
    }

    static public void EnterGoodsView(GameObject goodsObj, string planId, DecoData decoData, bool hasExplodedView = false)
    {
        // A waiting indicator is shown before the request. The method body works only inside the
        // response callback.
        Lanvafen.HouseBox.APIHelper.DoWaiting();

        // The asset id comes from UploadModelManager, not from the parameters.
        Lanvafen.HouseBox.APIHelper.GetPersonalAssetDetail(UploadModelManager.Instance.assetId, (person, status) =>
        {
            // Reset on every response, including a failed one, before the status is checked.
            ModelEditModel.Instance.isOpenView = false;
            // On failure or a null result, nothing else happens and no tip is shown.
            if (status != HTTPStatus.Success || person == null) { return; }
            var pasd = person;
            UploadModelManager.Instance.personal = person;
            // Plan, model and old style ids are stored on UploadModelManager for the later edit or
            // copy steps to read.
            UploadModelManager.Instance.PlanId = HousePlanHelper.Plan.Id;
            UploadModelManager.Instance.ModelId = decoData.id;
            UploadModelManager.Instance.oldStyleId = decoData.styleid;

            EditType edittype = EditType.Edit;
            // AuthType 2 opens the asset itself for editing and 3 opens a copy of it as EditCopy.
            // Any other value stops after the manager state is stored.
            if (pasd.AuthType == 2)
            {
                edittype = EditType.Edit;
                ModelEditModel.Instance.editType = edittype;
                AssetEditorHelper.Open(pasd.Id, (sta, progress) =>
                {

                }, (y) =>
                {
                    (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
                    ((UIManager.Instance.GetController(UIType.MyGoodView) as GoodsController).View as MyGoodView).EnterModleEdit(decoData.styleid, edittype);
                });
            }
            else if (pasd.AuthType == 3)
            {
                // Both branches finish the same way, opening the personal model list and entering
                // model edit with the chosen edit type.
                edittype = EditType.EditCopy;
                ModelEditModel.Instance.editType = edittype;
                AssetEditorHelper.Copy(pasd.Id, (sta, progress) =>
                {

                }, (y) =>
                {
                    (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
                    ((UIManager.Instance.GetController(UIType.MyGoodView) as GoodsController).View as MyGoodView).EnterModleEdit(decoData.styleid, edittype);
                });
            }

        });
    }

    static public void EnterModelingView(GameObject goodsObj, string goodsId)
    {
        // With no goodsId, the object is a built shape: the tool opens again on the surface the
        // shape is attached to, with its attach id.
        if (string.IsNullOrEmpty(goodsId))
        {
            goodsId = BuiderModelManager.Instance.models[goodsObj.name].attachId;
            goodsObj = BuiderModelManager.Instance.FindCeiling(goodsObj.name);
        }

        // Kept as a delegate so it can run either at once or only after the plan has been saved.
        Action NextStep = () =>
        {
            var goodBounds = CombineMeshes.GetBounds(goodsObj);
            var ctrl = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
            // The camera is switched and re-centred on the object's bounds before the branch picks
            // angles and a tool.
            CameraControl.Instance.SwitchCameraView(CameraView.GoodsView);
            ctrl.CorrectPosition(goodBounds.center, goodBounds.size);

            //造型编辑
            if (goodsObj.layer == GlobalValue.layerToDD)
            {
                ctrl.EulerAnglesNonDamping(new Vector2(90, -90));
                GlobalValue._2DParent.GetComponent<PolyLofting>().enabled = true;

                UIManager.Instance.HideUI(UIType.DecorateView);
                UIManager.Instance.ShowUI(UIType.CeilingOperationView);
            }
            else
            {
                // The camera is placed 100 units along the mesh's first normal from the
                // world-space centre of the mesh bounds, then made to look back at it. For
                // example, a normal (0,0,1) and a centre (2,1,0) put it at (2,1,100). The mesh
                // needs at least one normal.
                Vector3[] p = goodsObj.GetComponent<MeshFilter>().mesh.normals;
                Vector3 c = goodsObj.transform.TransformPoint(goodsObj.GetComponent<MeshFilter>().mesh.bounds.center);
                Camera cameraGood = CameraControl.Instance.GetCamera(CameraView.GoodsView);

                cameraGood.orthographic = true;
                cameraGood.transform.position = p[0] * 100 + c;
                cameraGood.transform.LookAt(c);
                Vector3 cameraGoodAngle = cameraGood.transform.eulerAngles;
                // The placed camera's angles are passed back to the behaviour in (y, x) order, so
                // its own orbit starts from where LookAt left the camera.
                Vector2 euler12 = new Vector2(cameraGoodAngle.y, cameraGoodAngle.x);
                ctrl.EulerAnglesNonDamping(euler12);
                GlobalValue._2DParent.GetComponent<PolyBuildering>().enabled = true;

                UIManager.Instance.HideUI(UIType.DecorateView);
                UIManager.Instance.ShowUI(UIType.ModelToolView);
            }

            //用事件进行Poly造型加载通知
            EventDispatcher.TriggerEvent<GameObject, string>(MyEventType.StartBuilderPro, goodsObj, goodsId);
        };

        // A plan not yet in the design list, or a list that is null, is saved first. NextStep runs
        // only if the save succeeds, so a failed save leaves the view unchanged.
        if (PersonalModel.Instance.designList == null || !PersonalModel.Instance.designList.Exists(m => m.Id == HousePlanHelper.Plan.Id))
        {
            MenuBarBehaviour.Save(-1, (success) =>
           {
               if (success) { NextStep.Invoke(); }
           });
        }
        else
        {
            NextStep.Invoke();
        }
    }

    /// <summary>
    /// Closes the material library, hides the other side panels and disables the navigation camera
    /// before opening the two water and electricity views.
    /// </summary>
    public static void EnterElectricView()
    {
        (UIManager.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();
        UIManager.Instance.HideUI(UIType.MiniView);
        UIManager.Instance.HideUI(UIType.ToolsView);
        UIManager.Instance.DestroyUI(UIType.ReplaceGoodsView);
        CameraControl.Instance.NavViewCamera.enabled = false;

        UIManager.Instance.HideUI(UIType.DecorateView);
        // FurnitureEditView is hidden only when it has been loaded.
        if (UIManager.Instance.LoadedUI(UIType.FurnitureEditView))
        {
            UIManager.Instance.HideUI(UIType.FurnitureEditView);
        }

        UIManager.Instance.ShowUI(UIType.WaterElectricityLibraryView);
        UIManager.Instance.ShowUI(UIType.WaterAndElectricityView);
    }




    /// <summary>
    /// Builds a Standard material from texture assets. The first asset object must be a Texture2D.
    /// Textures are keyed by name, and Dictionary.Add throws on a repeated name.
    /// </summary>
    static void MaterailHandle(AssetStyleDetail personalAssetStyleDetail, UnityEngine.Object[] assetObjects, Dictionary<string, Texture2D> textures, Action<UnityEngine.Object> instanceObject)
    {
        Material material = new Material(Shader.Find("Standard"));
        Texture2D tex = assetObjects[0] as Texture2D;
        textures.Add(tex.name, tex as Texture2D);
        // With no extra files listed, the config is fetched at once using only the first texture.
        if (personalAssetStyleDetail.Files == null || personalAssetStyleDetail.Files.Count.Equals(0))
        {
            GetMaterailConfig(personalAssetStyleDetail.Id, textures, material, instanceObject);
        }
        else
        {
            // Counts completed bundle loads, so the config is fetched once, on the last callback,
            // whatever order they finish in. For example, with 3 files it runs on the third
            // callback.
            int number = 0;
            for (int i = 0; i < personalAssetStyleDetail.Files.Count; i++)
            {
                AssetBundleManager.LoadAllAsset(personalAssetStyleDetail.Files[i].Path, "Goods", (objList) =>
                {
                    number++;
                    foreach (UnityEngine.Object obj in objList)
                    {
                        // Only objects whose exact type is Texture2D are collected.
                        if (obj.GetType() == typeof(Texture2D))
                        {
                            textures.Add(obj.name, obj as Texture2D);
                        }
                    }
                    if (number.Equals(personalAssetStyleDetail.Files.Count))
                    {
                        GetMaterailConfig(personalAssetStyleDetail.Id, textures, material, instanceObject);
                    }
                }, false, false);
            }
        }
    }



    /// <summary>
    /// On success the config is applied to the material and the material is handed to the callback.
    /// On any other status the callback is never invoked.
    /// </summary>
    static void GetMaterailConfig(string guid, Dictionary<string, Texture2D> textures, Material mat, Action<UnityEngine.Object> instanceObject)
    {
        Lanvafen.HouseBox.APIHelper.GetAssetConfig<MaterialConfig>(guid, (result, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                var mc = result;
                AssignMaterial.GetInfoToMat(mat, mc, textures);
                instanceObject(mat);
            }
        });
    }


    /// <summary>
    /// Moves every Light under obj into a child named lightpoint, and returns early when there are
    /// none.
    /// </summary>
    static void LightingHandle(GameObject obj)
    {
        Light[] lits = obj.GetComponentsInChildren<Light>();
        if (lits == null || lits.Length.Equals(0))
        {
            return;
        }
        // If a lightpoint child exists but itself carries a Light, it is renamed and a fresh empty
        // lightpoint is created, so the lights end up under a node that has no Light.
        Transform lightParent = obj.transform.Find("lightpoint");
        if (lightParent == null)
        {
            GameObject gg = new GameObject();

            gg.transform.SetParent(obj.transform);
            gg.transform.localPosition = Vector3.zero;
            gg.transform.localScale = Vector3.one;
            gg.transform.localEulerAngles = Vector3.zero;
            gg.name = "lightpoint";
            lightParent = gg.transform;
        }
        else if (lightParent.GetComponent<Light>())
        {
            lightParent.name = "light123";
            GameObject gg = new GameObject();
            gg.transform.SetParent(obj.transform);
            gg.transform.localPosition = Vector3.zero;
            gg.transform.localScale = Vector3.one;
            gg.transform.localEulerAngles = Vector3.zero;
            gg.name = "lightpoint";
            lightParent = gg.transform;
        }
        // The lights array was collected before the new node existed, so that node is never among
        // the lights being moved.
        foreach (var item in lits)
        {
            item.transform.SetParent(lightParent.transform);
        }
    }


    /// <summary> 造型替换 </summary>
    static public void ChangeModelStyle(string planId, GameObject target, DecoData decoData)
    {

        // The plan id is passed as LoadAllAsset's second argument.
        string assetGuid = planId;
        string bundle = decoData.itempath;
        string modelConfig = decoData.itemconfig;
        string styleId = decoData.styleid;
        int resType = decoData.itemobjtype;

        AssetBundleManager.LoadAllAsset(bundle, assetGuid, (assetObjects) =>
        {
            // When the decoration has no config name, the loaded assets are not used any further.
            if (!string.IsNullOrEmpty(modelConfig))//获取到造型配置文件
            {
                string path = ConfigHelper.WebConfig.BundlePath + bundle;
                ModelConfig config = StorageHelper.Read<ModelConfig>(modelConfig, true);
                // If no config is cached locally, it is fetched and cached. InitModelStyle does not
                // run when the fetch gives null.
                if (config == null)
                {
                    Lanvafen.MelvoVio.APIHelper.GetGoodsModelConfig(modelConfig, (result, status) =>
                    {
                        if (result != null)
                        {
                            config = result;
                            StorageHelper.Save(result, modelConfig);
                            // The fetched config is cached under its config name before the style
                            // is set up, so the next call reads it from storage.
                            InitModelStyle(target, assetObjects, config, styleId, resType, path);
                        }
                    });
                }
                else
                {
                    InitModelStyle(target, assetObjects, config, styleId, resType, path);
                }
            }
        }, true, false);
    }

    /// <summary>
    /// 初始化造型
    /// </summary>
    static void InitModelStyle(GameObject target, UnityEngine.Object[] assetObjects, ModelConfig modelConfig, string styleId, int resType, string path)
    {
        // Sorts the loaded assets by exact type. Each GameObject replaces initMat rather than
        // adding to it, so only the last GameObject's default materials are kept.
        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        List<Material> materials = new List<Material>();
        Dictionary<string, Material> initMat = new Dictionary<string, Material>();
        foreach (var item in assetObjects)
        {
            if (item.GetType() == typeof(Texture2D))
            {
                textures.Add(item.name, item as Texture2D);
            }
            else if (item.GetType() == typeof(Material))
            {
                materials.Add(item as Material);
            }
            else if (item.GetType() == typeof(GameObject))
            {
                initMat = GetInitMat(item as GameObject);
            }
        }
        foreach (var item in initMat.Values)
        {
            materials.Add(item);
        }
        // Find returns null when no style has the given id.
        var styleModel = modelConfig.Styles.Find(m => m.Id == styleId);
    }

    /// <summary>
    /// 获取初始默认材质
    /// </summary>
    /// <param name="model">物品</param>
    static Dictionary<string, Material> GetInitMat(GameObject model)
    {
        // Keyed by the original shared material name, and the first occurrence wins. For example,
        // two renderers sharing "Wood" give one entry "Wood" holding a copy named "Wood_init". The
        // shared materials themselves are not changed.
        Dictionary<string, Material> initMat = new Dictionary<string, Material>();

        if (model == null)
        {
            return initMat;
        }

        Renderer[] renders = model.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renders)
        {
            Material[] materials = render.sharedMaterials;
            if (materials == null)
            {
                continue;
            }
            else if (materials.Length.Equals(0))
            {
                continue;
            }
            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i] == null)
                {
                    continue;
                }
                string matName = materials[i].name;
                if (initMat.ContainsKey(matName))
                {
                    continue;
                }
                Material mat = new Material(materials[i]);
                mat.name += "_init";
                initMat.Add(matName, mat);
            }
        }
        return initMat;
    }


    static private void LoadShader(Material material, bool standard)
    {
        BlendMode blendMode;
        // The RenderType tag is read before the shader changes, so the blend mode applied
        // afterwards is the one the material had. An unknown or empty tag falls to Opaque.
        string tag = material.GetTag("RenderType", true);

        material.shader = Shader.Find(standard ? "Standard" : "Standard (Specular setup)");
        switch (tag)
        {
            case "Opaque":
                blendMode = BlendMode.Opaque;
                break;
            case "TransparentCutout":
                blendMode = BlendMode.Cutout;
                break;
            case "TransparentFade":
                blendMode = BlendMode.Fade;
                break;
            case "Transparent":
                blendMode = BlendMode.Transparent;
                break;
            default:
                blendMode = BlendMode.Opaque;
                break;
        }
        Common.SetupMaterialWithBlendMode(material, blendMode);
    }


    /// <summary>  初始装配商品中自定义材质 </summary>
    static void InitCustomMaterials(GameObject obj, string goodsId)
    {
        // Returns without change when the goods item is unknown or has no saved materials.
        Goods good = HousePlanHelper.GetDecorateItem(goodsId);
        if (good == null) { return; }

        List<IMaterial> mats = good.Materials;
        if (mats == null || mats.Count == 0) { return; }


        List<Material> sourceMats = new List<Material>();
        foreach (MeshRenderer render in obj.GetComponentsInChildren<MeshRenderer>())
        {
            // The renderers' materials property is used rather than sharedMaterials, so the values
            // set below land on per-renderer material instances.
            sourceMats.AddRange(render.materials);
        }

        // Iterates backwards so that removing an entry does not skip the one after it.
        for (int i = mats.Count - 1; i >= 0; i--)
        {
            IMaterial material = mats[i];
            // The first renderer material whose name equals the saved name is the one changed.
            Material mat = sourceMats.Find(m => m.name == material.Name);
            if (mat == null)
            {
                // A saved entry with no matching material is removed from the goods item's own
                // list, so the stored data is pruned as well.
                mats.Remove(material);
                continue;
            }

            // Metallic is applied only under the metallic Standard shader; smoothness below is
            // applied under both shaders.
            if (material.Standard)
            {
                mat.shader = Shader.Find("Standard");
                mat.SetFloat("_Metallic", material.Metallic);
            }
            else
            {
                mat.shader = Shader.Find("Standard (Specular setup)");
            }

            mat.SetFloat("_GlossMapScale", material.Smoothness);
            mat.SetFloat("_Glossiness", material.Smoothness);

        }
    }

    /// <summary> 复制商品材质 </summary>
    public static void CopyMaterials(GameObject obj, string sourceGoodsId, string targetGoodsId)
    {
        Goods sourceGood = HousePlanHelper.GetDecorateItem(sourceGoodsId);
        Goods targetGood = HousePlanHelper.GetDecorateItem(targetGoodsId);

        if (sourceGood == null || targetGood == null || sourceGood.Materials == null) { return; }

        // The JSON round trip gives the target its own copies of the entries, so later edits and
        // pruning do not touch the source list.
        targetGood.Materials = JsonMapper.ToObject<List<IMaterial>>(JsonMapper.ToJson(sourceGood.Materials));

        // Applies the copied settings to obj's renderers and may drop entries that obj has no
        // material for.
        InitCustomMaterials(obj, targetGoodsId);
    }


    public static void InitMaterials(GameObject itemgameobj, string itemid, string itempath, string planname, string modelconfig, string styleid, int itemobjtype)
    {
    }

}
