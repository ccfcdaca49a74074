/*
 * Applies a style configuration, which is a list of material settings, to the renderers under a
 * model. DataConversion is the entry point. It either clones the model's materials per name and
 * fills them (ResTypeJudge, then InitMaterials), or edits the model's existing shared materials
 * (MatToModel). Configs are matched to materials by material name first, and by mesh name through
 * each config's MeshInfo as a fallback. InfoToMaterial copies a base material in with MatToMat,
 * then overlays config values with GetInfoToMat; callers count its callbacks and invoke matAction
 * once a target count is reached. The static masList is shared state that MatToModel or the
 * InitMaterials fallback must fill before ComparisonMat or MehsToMaterial read it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Linq;
using Models = Lanvafen.HouseBox.Models;
public class AssignMaterial
{
    /// <summary>
    /// Builds a new mipmapped ARGB32 texture of the same size, setting RGB to the source green and
    /// alpha to the source red. For example, the pixel (0.2, 0.7, 0.1, 1) becomes (0.7, 0.7, 0.7,
    /// 0.2). Null input returns null, and the source must be CPU-readable for GetPixel.
    /// </summary>
    public static Texture2D ToNormalMap(Texture2D oldTx)
    {
        if(oldTx == null) {
            return null; 
        }
        Texture2D texture = new Texture2D(oldTx.width, oldTx.height, TextureFormat.ARGB32, true);
        Color oldColor = new Color();
        Color newMapColor = new Color();

        for (int h = 0; h < oldTx.width; h++)
        {
            for (int h1 = 0; h1 < oldTx.height; h1++)
            {
                oldColor = oldTx.GetPixel(h, h1);
                newMapColor.r = oldColor.g;
                newMapColor.b = oldColor.g;
                newMapColor.g = oldColor.g;
                newMapColor.a = oldColor.r;
                texture.SetPixel(h, h1, newMapColor);

            }
        }
        // SetPixel only changes the CPU copy; without Apply the returned texture would render its
        // initial contents.
        texture.Apply();
        return texture;
    }
    /// <summary>
    /// Returns at once for a null style, and in that case matAction is never invoked. isReplace
    /// routes to MatToModel, which edits the renderers' existing shared materials. Otherwise
    /// ResTypeJudge is used, which for resType above 10 works on per-name clones.
    /// </summary>
    public static void DataConversion(Transform model, Models.StyleConfig StyleMas,Dictionary<string, Texture2D> texList, List<Material> myMats, Action matAction , int resType=11,bool isReplace=false)
    {
        
        
        if (StyleMas==null)
        {
            return;
        }
        MaterialList Materials = new MaterialList();
        Materials.Materials = StyleMas.Materials;
        if (isReplace) { 
            MatToModel(model, Materials,texList, myMats, matAction,resType, isReplace);
            return;
        }
        ResTypeJudge(model,Materials, texList, myMats, matAction, resType);
    }

    /// <summary>
    /// For resType above 10, AssociatedMat first swaps mesh-named slots for config-named materials,
    /// so that InitMaterials can then match and clone them by config name.
    /// </summary>
    private static void ResTypeJudge(Transform model, MaterialList StyleMas,
        Dictionary<string, Texture2D> texList, List<Material> myMats, Action matAction,int resType=11)
    {
        if (StyleMas.Materials == null||StyleMas.Materials.Count.Equals(0))
        {
            return;
        }
      
        if(resType>10)
        {
            AssociatedMat(model.gameObject, StyleMas.Materials);
            InitMaterials(model.gameObject, StyleMas.Materials, texList, myMats, matAction);
        }
        else
        {
            // Reads the static masList as left by an earlier MatToModel call; this branch does not
            // refill it. Each entry receives the last config, and matAction runs once per entry's
            // callback.
            foreach(var mas in masList.Values)
            {
                // Materials is non-empty here, so the inner loop body runs exactly once before the
                // break; mes itself is not used.
                foreach(var mes in StyleMas.Materials)
                {
                    InfoToMaterial(mas.mat, StyleMas.Materials.Last(), texList, myMats, matAction: (material) => { matAction(); });
                    break;
                }
            }
            
        }

    }

    /// <summary>
    /// Rebuilds masList from this model's renderers after AssociatedMat has renamed slots, so
    /// lookups see the config-named materials. An empty or null config list returns without calling
    /// matAction.
    /// </summary>
    public static void MatToModel(Transform model, MaterialList StyleMas, 
        Dictionary<string, Texture2D> texList,List<Material> myMats, Action matAction, int resType = 11, bool isReplace = false)
    {
        if (StyleMas.Materials == null || StyleMas.Materials.Count.Equals(0))
        {
            return;
        }
        AssociatedMat(model.gameObject, StyleMas.Materials);
        // A fresh map ensures entries from a previously processed model are not matched against
        // this one.
        masList = new Dictionary<string, MeshMatInfo>();
        GetInitialMat(masList, model);
        if (resType > 10)
        {
            ComparisonMat(StyleMas, texList, myMats, matAction);
        }
        else
        {
            // The break limits this path to the first masList entry, which receives the last
            // config.
            foreach (var mas in masList.Values)
            {
                InfoToMaterial(mas.mat, StyleMas.Materials.Last(), texList, myMats, matAction: (material) => { matAction(); });
                break;
            }
        }
        
    }
    /// <summary>
    /// Groups every non-null material slot of every renderer by material name. Each entry keeps the
    /// first material seen under that name, plus the renderers using it, keyed by renderer name.
    /// For example, renderers Wall and Floor both using Brick give one Brick entry holding both. A
    /// second renderer with an already-listed name is not added.
    /// </summary>
    private static void GetInitialMat(Dictionary<string, MeshMatInfo> mats, Transform model)
    {
        var items = model.GetComponentsInChildren<Renderer>();
        foreach (var item in items)
        {
            var sa = item.sharedMaterials;
            if (sa == null)
            {
                continue; 
            }
            if (sa.Length.Equals(0))
            {
                continue;
            }
            for(int h = 0; h < sa.Length; h++)
            {
                if (sa[h] == null)
                {
                    continue;
                }

                var key = sa[h].name;
                if (mats.ContainsKey(key))
                {
                    if (!mats[key].meshName.ContainsKey(item.name))
                    {
                        mats[key].meshName.Add(item.name, item);
                    }
                }
                else
                {
                    var mesh = new MeshMatInfo();
                    mesh.meshName = new Dictionary<string, Renderer>();
                    mesh.meshName.Add(item.name,item);
                    mesh.mat = sa[h];
                    mats.Add(key, mesh);
                }
            }
            
        }
    }
    /// <summary>
    /// Matches configs to masList entries by config Name. The completion counter is compared with
    /// the total config count, so matAction fires only when every config matched and its callback
    /// ran. With 3 configs and 2 matches, the counter stops at 2.
    /// </summary>
    private static void ComparisonMat(MaterialList StyleMas,Dictionary<string, Texture2D> texList, List<Material> myMats, Action matAction)
    {
        bool isHave = false;
        int actionNumber = 0;
        for (int a = 0; a < StyleMas.Materials.Count; a++)
        {
            string key = StyleMas.Materials[a].Name;
            if (masList.ContainsKey(key))
            {
                InfoToMaterial(masList[key].mat, StyleMas.Materials[a], texList, myMats, matAction: (mat)=> { 
                    actionNumber++;
                    if (actionNumber.Equals(StyleMas.Materials.Count))
                    {
                        matAction();
                    }
                });
                
                isHave = true;
            }
            else if (a.Equals(StyleMas.Materials.Count-1)&& !isHave)
            {
                MehsToMaterial(StyleMas.Materials, texList, myMats, matAction);
            }
        }
    }
    /// <summary>
    /// Maps each mesh name listed in a config's MeshInfo to that config; the first config listing a
    /// name wins. Each masList material then takes the config of its first renderer whose name is
    /// in the map. matAction fires when the counter reaches masList.Count, so every entry must find
    /// a config.
    /// </summary>
    public static void MehsToMaterial(List<Models.MaterialConfig> Materials, Dictionary<string, Texture2D> texList, List<Material> myMats, Action matAction)
    {
        Dictionary<string,Models.MaterialConfig> Material = new Dictionary<string, Models.MaterialConfig>();
        for (int a = 0; a < Materials.Count; a++)
        {
            if (Materials[a].MeshInfo == null)
            {
                // A null MeshInfo on any config ends the whole method, including for configs
                // already mapped, and matAction is not called.
                return; 
            }
            for (int m = 0; m < Materials[a].MeshInfo.Count; m++)
            {
                if (!Material.ContainsKey(Materials[a].MeshInfo[m]))
                {
                    Material.Add(Materials[a].MeshInfo[m], Materials[a]);
                }
            }
        }
        int actionNumber = 0;
        foreach (var meshInfo in masList.Values)
        {
            foreach (var mesh in meshInfo.meshName.Values)
            {
                if (Material.ContainsKey(mesh.name))
                {
                    InfoToMaterial(meshInfo.mat, Material[mesh.name], texList, myMats, matAction: (mat) => {
                        actionNumber++;
                        if (actionNumber.Equals(masList.Count))
                        {
                            matAction();
                        }
                    });
                    // The break gives each material at most one config, even when several of its
                    // renderers are listed.
                    break;
                }
            }
        }
    }
    public static void GetInfoToMat(Material mat, Models.MaterialConfig matInfo, Dictionary<string, Texture2D> texList)
    {
        // The three shader branches are chosen by exact ShaderName; any other string, including
        // unknown ones, selects the Roughness setup.
        if (matInfo.ShaderName.Equals("Standard"))
        {
            mat.shader = Shader.Find("Standard");
            mat.SetFloat("_Metallic", matInfo.Metallic);
            mat.SetFloat("_GlossMapScale", matInfo.Glossiness);

        }
        else if (matInfo.ShaderName.Equals("Standard (Specular setup)"))
        {
            mat.shader = Shader.Find("Standard (Specular setup)");
            mat.SetColor("_SpecColor", matInfo.SpecColor);
            mat.SetFloat("_GlossMapScale", matInfo.Glossiness);


        }
        else
        {
            mat.shader = Shader.Find("Standard (Roughness setup)");
            mat.SetFloat("_Metallic", matInfo.Metallic);
         
        }
        // Past this check every property below assumes the Standard-family property names.
        if (!mat.shader.name.Contains("Standard"))
        {
            return;
        }
        mat.SetFloat("_Glossiness", matInfo.Glossiness);
        // Each ReturnTexture call either assigns a texture and enables its keyword, or clears the
        // slot and its keyword when the config leaves the name empty.
        ReturnTexture("_MainTex", texList, matInfo.MainTex, mat);
        ReturnTexture("_SpecGlossMap", texList, matInfo.SpecGlossMap, mat);
        ReturnTexture("_MetallicGlossMap", texList, matInfo.MetallicGlossMap, mat);
        ReturnTexture("_BumpMap", texList, matInfo.BumpMap, mat);
        mat.SetFloat("_BumpScale", matInfo.BumpScale);
        ReturnTexture("_OcclusionMap", texList, matInfo.OcclusionMap, mat);
        mat.SetFloat("_OcclusionStrength", matInfo.OcclusionStrength);
        ReturnTexture("_EmissionMap", texList, matInfo.EmissionMap, mat);
        ReturnTexture("_ParallaxMap", texList, matInfo.ParallaxMap, mat);
        mat.SetFloat("_Parallax", matInfo.Parallax);
        // Emission turns on only when the config's blue component exceeds 0.4. For example, (1,
        // 0.5, 0.2) has blue 0.2 and yields black emission despite its red.
        if (matInfo.EmissionColor.B > 0.4f)
        {
            mat.EnableKeyword("_EMISSION");
            Color c = matInfo.EmissionColor;
            mat.SetColor("_EmissionColor", c);
        }
        else
        {
            mat.SetColor("_EmissionColor", Color.black);
        }
        ReturnTexture("_DetailAlbedoMap", texList, matInfo.DetailAlbedoMap, mat);
        ReturnTexture("_DetailNormalMap", texList, matInfo.DetailNormalMap, mat);
        mat.SetFloat("_DetailNormalMapScale", matInfo.DetaiNormalMapScale);
        mat.SetTextureScale("_MainTex", matInfo.MainTilling);
        mat.SetTextureOffset("_MainTex", matInfo.MainOffset);
        mat.SetTextureScale("_DetailAlbedoMap", matInfo.DetailTilling);

        mat.SetTextureOffset("_DetailAlbedoMap", matInfo.DetailOffset);  

        // A named Mode maps to a blend mode, with unknown names treated as Opaque. Without a Mode,
        // an Alpha below 1 forces Transparent; otherwise the blend mode copied by MatToMat stays.
        if (!String.IsNullOrEmpty(matInfo.Mode))
        {
            BlendMode mode;
            switch (matInfo.Mode) {
                case "Opaque":
                    mode = BlendMode.Opaque;
                    break;
                case "TransparentCutout":
                    mode = BlendMode.Cutout;
                    break;
                case "TransparentFade":
                    mode = BlendMode.Fade;
                    break;
                case "Transparent":
                    mode = BlendMode.Transparent;
                    break;
                default:
                    mode = BlendMode.Opaque;
                    break;
            }
            Common.SetupMaterialWithBlendMode(mat, mode);
        }
        else if (matInfo.Alpha < 1f)
            Common.SetupMaterialWithBlendMode(mat, BlendMode.Transparent);
        // Written last so the config's Alpha overrides any alpha in BaseColor and in the copied
        // base material.
        Color baseColor = matInfo.BaseColor;
        baseColor.a = matInfo.Alpha;
        mat.SetColor("_Color", baseColor);
    }
    /// <summary>
    /// Clears the five feature keywords first so none survive from an earlier style. The base
    /// material comes from one of three places: a myMats index when MatBundleId is -1, an
    /// asset-bundle load for any other id, or a "&lt;name&gt;_init" entry in myMats when MatBundle
    /// is empty. The config is always applied after the base is copied, and a null matAction is
    /// allowed.
    /// </summary>
    public static void InfoToMaterial(Material mat, Models.MaterialConfig matInfo,
        Dictionary<string, Texture2D> texList, List<Material> myMats, Action<Material> matAction)
    {
        CloseKey(mat);
        if (!string.IsNullOrEmpty(matInfo.MatBundle))
        {
            if (matInfo.MatBundleId.Equals(-1))
            {
                // Int32.Parse throws FormatException on non-numeric text. An out-of-range index
                // only logs and leaves the material with config values alone.
                if (Int32.Parse(matInfo.MatBundle) < myMats.Count)
                {
                    MatToMat(mat, myMats[Int32.Parse(matInfo.MatBundle)], texList);
                }else
                {
                    Debug.Log(Int32.Parse(matInfo.MatBundle) + "       " + myMats.Count+"   ");
                }
                GetInfoToMat(mat, matInfo, texList);
                if(matAction!=null)
                matAction(mat);
            }
            else {
                
                // The copy, config and matAction all run inside the load callback, so callers'
                // completion counters advance when that callback runs.
                AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath+ matInfo.MatBundle, "ModelEditor", material => {
                    AssetBundleManager.UnloadBundle(ConfigHelper.WebConfig.BundlePath+matInfo.MatBundle);
                    MatToMat(mat, material, texList);
                    GetInfoToMat(mat, matInfo, texList);
                    if (matAction != null)
                        matAction(mat);
                }, true,false);
               
            }
        
        }
        else {
            // Looks up the material's own name plus "_init"; for example, material Brick looks for
            // Brick_init.
            var findMat = myMats.Find(matrial => matrial.name== mat.name+"_init");
            if (findMat != null)
            {
                MatToMat(mat, findMat, texList);
            }
            GetInfoToMat(mat, matInfo, texList);
            if (matAction != null)
                matAction(mat);
        }
    }
    /// <summary>
    /// The keyword is enabled before the lookup, so a listed texture missing from texList leaves
    /// the keyword on and the slot unchanged. The lookup key is the text before the first dot, so
    /// both "wood.png" and "wood.v2.png" look up "wood".
    /// </summary>
    private static void ReturnTexture(string type, Dictionary<string, Texture2D> texList, string texName, Material mat)
    {
        if (String.IsNullOrEmpty(texName))
        {
            mat.SetTexture(type, null);
            CloseKey(mat, type);
            return;
        }
        TypeSetKey(type,mat);
        if (texList == null||texList.Count==0)
        {
            return;
        }
        string key = texName.Split('.')[0];
        if (texList.ContainsKey(key))
        {
            TypeSetKey(type, mat);
            mat.SetTexture(type, texList[key]);
        }
    }
    /// <summary>
    /// Turns off the keyword of a single slot. Slots without a case, including _DetailNormalMap,
    /// change nothing, even though TypeSetKey ties _DetailNormalMap to _NORMALMAP.
    /// </summary>
    private static void CloseKey(Material mat,string type)
    {
       switch(type)
        {
            case "_BumpMap":
                mat.DisableKeyword("_NORMALMAP");
                break;
            case "_MetallicGlossMap":
                mat.DisableKeyword("_METALLICGLOSSMAP");
                break;
            case "_DetailAlbedoMap":
                mat.DisableKeyword("_DETAIL_MULX2");
                break;
            case "_SpecGlossMap":
                mat.DisableKeyword("_SPECGLOSSMAP");
                break;
            case "_EmissionMap":
                mat.DisableKeyword("_EMISSION");
                break;
        }
    }
    /// <summary>
    /// Disables every keyword that TypeSetKey can enable.
    /// </summary>
    public static void CloseKey(Material mat)
    {
        mat.DisableKeyword("_NORMALMAP");
        mat.DisableKeyword("_METALLICGLOSSMAP");
        mat.DisableKeyword("_DETAIL_MULX2");
        mat.DisableKeyword("_SPECGLOSSMAP");
        mat.DisableKeyword("_EMISSION");
    }
    /// <summary>
    /// Hashes the whole file with MD5 and appends each byte in base 16, so 10 becomes "a" and 255
    /// becomes "ff". Only FileNotFoundException is caught and turned into an empty string; other IO
    /// errors propagate.
    /// </summary>
    public static string GetMd5(string filePath)
    {
        try
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] buffer = md5.ComputeHash(bytes);
            string swResult = string.Empty;
            foreach (byte b in buffer)
            {
                swResult += Convert.ToString(b, 16);
            }
            return swResult;
        }
        catch (FileNotFoundException e)
        {
            Console.WriteLine(e.Message);
            return string.Empty;
        }
    }
    /// <summary>
    /// Both _BumpMap and _DetailNormalMap enable _NORMALMAP; names not listed have no effect.
    /// </summary>
    public static void TypeSetKey(string name,Material mat)
    {
        if (name.Equals("_BumpMap"))
        {
            mat.EnableKeyword("_NORMALMAP");
        }
        else if (name.Equals("_MetallicGlossMap"))
        {
            mat.EnableKeyword("_METALLICGLOSSMAP");

        }
        else if (name.Equals("_DetailAlbedoMap"))
        {
            mat.EnableKeyword("_DETAIL_MULX2");
        }
        else if (name.Equals("_DetailNormalMap"))
        {
            mat.EnableKeyword("_NORMALMAP");
        }
        else if (name.Equals("_SpecGlossMap"))
        {
            mat.EnableKeyword("_SPECGLOSSMAP");
        }
        else if (name.Equals("_EmissionMap"))
        {
            mat.EnableKeyword("_EMISSION");
        }
    }

    /// <summary>
    /// One material plus the renderers using it, keyed by renderer name.
    /// </summary>
    public class MeshMatInfo
    {
        public Material mat;
        public Dictionary<string, Renderer> meshName;
    }
    /// <summary>
    /// Static and shared by every call, and replaced by MatToModel or by the InitMaterials
    /// fallback, so applying styles to two models in turn leaves only the latest model's map.
    /// </summary>
    public static Dictionary<string, MeshMatInfo> masList = null;
    /// <summary>
    /// Walks the hierarchy depth-first and takes MeshRenderer components only; GetInitialMat
    /// instead takes every Renderer type.
    /// </summary>
    private static void AddMaterialList(Dictionary<string, MeshMatInfo> meshList, Transform mouldMeshItem)
    {
        MeshRenderer thisMeshRenderer = mouldMeshItem.GetComponent<MeshRenderer>();
        if (thisMeshRenderer != null)
        {
            AddMaterial(thisMeshRenderer, meshList);
        }
        for (int i = 0; i < mouldMeshItem.childCount; i++)
        {
            Transform chilItem = mouldMeshItem.GetChild(i);
            AddMaterialList(meshList, chilItem);
        }
    }
    /// <summary>
    /// Reads only the first material slot, sharedMaterial, so materials in further slots are not
    /// recorded.
    /// </summary>
    private static void AddMaterial(MeshRenderer checkItemList, Dictionary<string, MeshMatInfo> modelData)
    {
        if (checkItemList.sharedMaterial == null)
        {
            return;
        }
        string matAssetName = checkItemList.sharedMaterial.name;
        if (modelData.ContainsKey(matAssetName))
        {
            if (!modelData[matAssetName].meshName.ContainsKey(checkItemList.name))
            {
                modelData[matAssetName].meshName.Add(checkItemList.name, checkItemList);
            }
            return;
        }
        MeshMatInfo meshMatInfo = new MeshMatInfo();
        meshMatInfo.meshName = new Dictionary<string, Renderer>();
        meshMatInfo.meshName.Add(checkItemList.name, checkItemList);
        meshMatInfo.mat = checkItemList.sharedMaterial;
        modelData.Add(matAssetName, meshMatInfo);
    }

    /// <summary>
    /// For each slot whose material name equals no config Name, looks for a config whose MeshInfo
    /// holds a mesh name such that the material is named meshName plus "Mat". For example, slot
    /// DoorMat with config Oak listing Door gets a new Standard material named Oak. Within one
    /// call, every such slot mapped to the same config shares one new material.
    /// </summary>
    public static void AssociatedMat(GameObject obj, List<Models.MaterialConfig> materials)
    {
        Dictionary<string, Material> materialList = new Dictionary<string, Material>();
        var items = obj.GetComponentsInChildren<Renderer>();
        foreach (var item in items)
        {
            // A renderer whose first slot is empty is skipped entirely, even if later slots hold
            // materials.
            if (!item.sharedMaterial)
            {
                continue;
            }
            var mats = item.sharedMaterials;
            if (mats == null)
            {
                continue;
            }
            if (mats.Length.Equals(0))
            {
                continue;
            }
            for (int a = 0; a <mats.Length; a++)
            {
                for (int b = 0; b < materials.Count; b++)
                {
                    // Null slots skip every comparison, so they never reach the replacement
                    // branch.
                    if (mats[a]==null)
                    {
                        continue;
                    }
                    if (mats[a].name.Equals(materials[b].Name))
                    {
                        break;
                    }
                    else if (b.Equals(materials.Count - 1))
                    {
                        for (int c = 0; c < materials.Count; c++)
                        {
                            // A config with no MeshInfo names no mesh to match.
                            if (materials[c].MeshInfo == null)
                            {
                                continue;
                            }
                            for (int d = 0; d < materials[c].MeshInfo.Count; d++)
                            {
                                if (mats[a].name.Equals(materials[c].MeshInfo[d] + "Mat"))
                                {
                                    if (materialList.ContainsKey(materials[c].Name))
                                    {
                                        mats[a] = materialList[materials[c].Name];
                                    }
                                    else
                                    {
                                        Material newMat = new Material(Shader.Find("Standard"));
                                        newMat.name = materials[c].Name;
                                        mats[a] = newMat;
                                        materialList.Add(materials[c].Name, newMat);
                                    }
                                    break;
                                }
                            }

                        }
                        break;
                    }
                }
            }
            // Renderer.sharedMaterials returns a copy, so slot replacements only take effect when
            // the array is assigned back.
            item.sharedMaterials = mats;
        }
    }
    /// <summary>
    /// Clones each distinct shared material once by name, so renderers that share a name share one
    /// clone and the source assets stay untouched. Configs are then applied to the clones that bear
    /// their names.
    /// </summary>
    private static void InitMaterials(GameObject obj, List<Models.MaterialConfig> materials,
        Dictionary<string, Texture2D> textures, List<Material> myMats, Action matAction)
    {
      
        Dictionary<string, Material> materialList = new Dictionary<string, Material>();
        var items = obj.GetComponentsInChildren<Renderer>();
        foreach (var unityItem in items)
        {
            // Null slots stay null in the new array.
            Material[] mats = new Material[unityItem.sharedMaterials.Length];
            for (int a = 0; a < unityItem.sharedMaterials.Length; a++)
            {
                if (!unityItem.sharedMaterials[a])
                {
                    continue;
                }
                if (!materialList.ContainsKey(unityItem.sharedMaterials[a].name))
                {
                    materialList.Add(unityItem.sharedMaterials[a].name,new Material(unityItem.sharedMaterials[a])) ;
                }

                mats[a]= materialList[unityItem.sharedMaterials[a].name];

            }
            unityItem.sharedMaterials = mats;
        }
        int actionNubmer = 0;
        bool isColorChage = false;
        // Configs run in reverse, and the counter counts both finished callbacks and unmatched
        // configs. For example, with 3 configs where 2 match, the unmatched one adds 1 at once,
        // each callback adds 1, and the third increment triggers matAction.
        for (int a = materials.Count - 1; a >= 0; a--)
        {
            var matInfo = materials[a];
            if (materialList.ContainsKey(matInfo.Name))
            {
                var material = materialList[matInfo.Name];
                if (material != null)
                {
                    InfoToMaterial(material, matInfo, textures, myMats, matAction: (mat) => {
                        actionNubmer++;
                        if (actionNubmer.Equals(materials.Count))
                        {
                            matAction();
                        }
                    });
                    isColorChage = true;
                }
            }
            else
            {
                // This pre-count can push actionNubmer up to materials.Count before any load
                // callback fires. The fallback runs only when no config matched.
                actionNubmer++;
              
                // Index 0 is the last config processed; if none matched by then, masList is
                // rebuilt and mesh-name matching runs with the caller's matAction passed straight
                // through.
                if (a.Equals(0)&&!isColorChage)
                {
                    masList = new Dictionary<string, MeshMatInfo>();
                    AddMaterialList(masList, obj.transform);
                    MehsToMaterial(materials, textures, myMats, matAction);
                   
                }
            }
        }

    }
    /// <summary>
    /// Copies the slot even when newMat's texture is null, which clears it on oldMat; the keyword
    /// is enabled only for a non-null texture.
    /// </summary>
    private static void GetTexture(string key, Material newMat, Material oldMat, Dictionary<string, Texture2D> textures)
    {
        var tex = newMat.GetTexture(key);
        oldMat.SetTexture(key, tex);
        if (tex != null)
        {
            TypeSetKey(key, oldMat);
        }
    }

    //clone material
    public static void MatToMat(Material oldMat, Material newMat, Dictionary<string, Texture2D> textures)
    {
        // Copies shader choice, textures, scalar settings, emission, tiling and blend mode from
        // newMat into oldMat. It returns unchanged when oldMat's current shader name lacks
        // "Standard".
        if (!oldMat.shader.name.Contains("Standard"))
        {
            return;
        }
        // All keywords are cleared so that only those for slots receiving a texture are turned
        // back on.
        CloseKey(oldMat);
        if (newMat.shader.name.Equals("Standard"))
        {
            oldMat.shader = Shader.Find("Standard");

            GetTexture("_MetallicGlossMap", newMat, oldMat, textures);
            oldMat.SetFloat("_Metallic", newMat.GetFloat("_Metallic"));
        }
        else if (newMat.shader.name.Equals("Standard (Specular setup)"))
        {
            oldMat.shader = Shader.Find("Standard (Specular setup)");
            GetTexture("_SpecGlossMap", newMat, oldMat, textures);


            oldMat.SetColor("_SpecColor", newMat.GetColor("_SpecColor"));

        }
        else
        {
            oldMat.shader = Shader.Find("Standard (Roughness setup)");
            GetTexture("_SpecGlossMap", newMat, oldMat, textures);


        }
        GetTexture("_MainTex", newMat, oldMat, textures);
        GetTexture("_OcclusionMap", newMat, oldMat, textures);
        GetTexture("_BumpMap", newMat, oldMat, textures);
        GetTexture("_EmissionMap", newMat, oldMat, textures);
        GetTexture("_DetailAlbedoMap", newMat, oldMat, textures);
        GetTexture("_DetailNormalMap", newMat, oldMat, textures);
        GetTexture("_ParallaxMap", newMat, oldMat, textures);

        oldMat.SetFloat("_Glossiness", newMat.GetFloat("_Glossiness"));

        oldMat.SetFloat("_BumpScale", newMat.GetFloat("_BumpScale"));

        oldMat.SetFloat("_OcclusionStrength", newMat.GetFloat("_OcclusionStrength"));

        oldMat.SetFloat("_Parallax", newMat.GetFloat("_Parallax"));
        // The emission threshold here is a blue component above 0.5. Below it the old emission
        // color stays, but the keyword remains off after CloseKey.
        if (newMat.GetColor("_EmissionColor").b > 0.5f)
        {
            oldMat.EnableKeyword("_EMISSION");

            oldMat.SetColor("_EmissionColor", newMat.GetColor("_EmissionColor"));
        }


        oldMat.SetFloat("_DetailNormalMapScale", newMat.GetFloat("_DetailNormalMapScale"));
        oldMat.SetTextureScale("_MainTex", newMat.mainTextureScale);
        oldMat.SetTextureOffset("_MainTex", newMat.mainTextureOffset);
        oldMat.SetTextureScale("_DetailAlbedoMap", newMat.GetTextureScale("_DetailAlbedoMap"));
        oldMat.SetTextureOffset("_DetailAlbedoMap", newMat.GetTextureOffset("_DetailAlbedoMap"));
        BlendMode mode;
        // The RenderType tag, searching fallback shaders too, decides the blend mode; unknown tags
        // give Opaque, so a blend mode is always set.
        var tag = newMat.GetTag("RenderType", true);

        switch (tag)
        {
            case "Opaque":
                mode = BlendMode.Opaque;
                break;
            case "TransparentCutout":
                mode = BlendMode.Cutout;
                break;
            case "TransparentFade":
                mode = BlendMode.Fade;
                break;
            case "Transparent":
                mode = BlendMode.Transparent;
                break;
            default:
                mode = BlendMode.Opaque;
                break;
        }
        Common.SetupMaterialWithBlendMode(oldMat, mode);
        // The full color, including alpha, is copied; GetInfoToMat later replaces the alpha with
        // the config's value.
        Color baseColor = newMat.GetColor("_Color");
        oldMat.SetColor("_Color",baseColor);
    }
}
