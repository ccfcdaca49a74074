/*
 * Sizes, orients and scales the model held by the UploadModelManager singleton, converts Unity
 * Standard-shader material settings to and from MaterialConfig, gathers textures from renderers,
 * and shows and places the display booth, floor and camera angle for the asset's attach layer. The
 * size methods share state through the static fields length, width, height and proPro:
 * SetModelPropSize or GetTexture2DSize fill them, SettingScale and StyleChangedModelSize read them
 * back. SetModelOriginalSize, when the model gets the older re-orientation, moves its first child
 * so that the later bounds-based sizing sees the recentred model. SearchTexture2D, TypeSetKey and
 * CloseKey keep each texture slot and its shader keyword in step; SetMaterialInfo and the setters
 * route through them. GetMaterialInfo saves texture names, and SetMaterialInfo finds textures
 * again by those names in the dictionaries filled by the GetTexture2d overloads.
 */
using System.Collections.Generic;
using System.Linq;
using Lanvafen.HouseBox.Models;
using UnityEngine;


/// <summary>
/// Static class: every field below is one shared copy, so a later call sees the values the last
/// sizing call left, including ones from a different asset.
/// </summary>
public static class ModelEditHelper
{
    //模型比例（只做接口使用）
    public static float proPro;
    /// <summary>
    /// 模型的长
    /// </summary>
    public static float length;

    /// <summary>
    /// 模型的宽
    /// </summary>
    public static float width;

    //模型的高
    public static float height;


    /// <summary>
    /// 设置模型的角度
    /// </summary>
    public static void SetModelOriginalSize()
    {
        // The model root; every transform change in this method goes to it or to its first child.
        var go = Singleton<UploadModelManager>.Instance.model;

        // The default of 2018 is not below 3, so the re-orientation block further down is skipped
        // unless a style gives a smaller version or no style configs are loaded.
        var versionTemp = 2018.0f;
        if (Singleton<UploadModelManager>.Instance.personalAssetDetail.Styles.Count > 0)
        {
            // Styles exist but no style configs are loaded: versionTemp becomes 2, below 3, so the
            // older re-orientation runs.
            if(AssetEditorHelper.StyleConfigs.Count==0)
            {
                versionTemp = 2f;
            }
            else
            {
                // Only the first style decides the version; its config's Version string is turned
                // by ShortVersion into the number compared with 3 below.
                var Version = (AssetEditorHelper.StyleConfigs[Singleton<UploadModelManager>.Instance.personalAssetDetail.Styles[0].Id] as Lanvafen.HouseBox.Models.StyleConfig).Version;
                versionTemp = HousePlanHelper.ShortVersion(Version);

            }

        }
        


        #region 通过保存的角度设置模型的角度(只有模型才预先设置角度)

        // A single space, null and empty all count as no saved angle, and the model keeps its
        // current rotation.
        if (AssetEditorHelper.AssetDetail.Angle != " " && !string.IsNullOrEmpty(AssetEditorHelper.AssetDetail.Angle))
        {
            // This return ends the whole method, so map assets skip both the saved angle and the
            // re-orientation.
            if (Singleton<UploadModelManager>.Instance.renderType == RenderType.Map)
            {
                //贴图不存储角度
                return;
            }
            // The saved text is parsed into Euler angles and applied to the root first; the
            // version check below may then move it elsewhere.
            go.transform.localEulerAngles = (Vector3)IVector3.Parse(AssetEditorHelper.AssetDetail.Angle);

            // For versions below 3 the angle is reapplied in another way and the first child is
            // recentred.
            if (versionTemp < 3.0f)
            {
                // Any renderer count other than one, zero included, moves the rotation from the
                // root to its first child and zeroes the root; GetChild(0) needs the root to have
                // at least one child.
                if (go.GetComponentsInChildren<Renderer>().Length != 1)
                {
                    go.transform.localEulerAngles=new Vector3(0f,0f,0f);
                    go.transform.GetChild(0).localEulerAngles=(Vector3)IVector3.Parse(AssetEditorHelper.AssetDetail.Angle);
                }
                else
                {
                    // With exactly one renderer, 90 degrees about X are added on top of the saved
                    // angle, e.g. saved (0,45,0) ends as (90,45,0).
                    go.transform.localEulerAngles += new Vector3(90f, 0, 0);
                }
                // Bounds of the first child only, taken after the rotation above so they match its
                // new orientation.
                var bounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model.transform.GetChild(0).gameObject);
                // Moves the child by minus its bounds centre, e.g. a centre of (0.2,0.5,0) shifts
                // it by (-0.2,-0.5,0), so the child's content sits around the root's origin.
                Singleton<UploadModelManager>.Instance.model.transform.GetChild(0).position -= bounds.center;
            }

        }

        #endregion
    }



    /// <summary>
    /// 设置模型的尺寸（模型尺寸和等比值放大缩小）
    /// </summary>
    public static void SetModelPropSize()
    {
        var go = Singleton<UploadModelManager>.Instance.model;

        // Combined bounds size of the model at its current scale; it is the reference both for a
        // first-time size and for the ratio against a saved size.
        var size = CombineMeshes.GetBounds(go.gameObject).size;

        // Models take their size from the saved Size or from the bounds; maps go to
        // GetTexture2DSize, which fills only length and width.
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            // Size is text stored on the asset detail holding bounds size times 100; a zero vector
            // means none was saved yet.
            var vector3 = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);

            //如果服务器没有保存尺寸，才使用模型的size
            if (vector3 == Vector3.zero)
            {
                // First-time sizing: the scale comes from the bounds thresholds in
                // GetModelProportion, not from a saved value.
                proPro = GetModelProportion(go.gameObject);
                // Stores the unscaled bounds times 100 to three decimals, e.g. bounds
                // (1.2,0.8,0.5) become the text "(120.000, 80.000, 50.000)".
                var size1 = (size * 100).ToString("F3");
                Singleton<UploadModelManager>.Instance.personalAssetDetail.Size = size1;

                // Reparsed so vector3 carries the same three-decimal rounding as the stored text.
                vector3 = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);
            }
            else
            {
                // Scale so the model's X extent matches the saved one, e.g. saved x 120 and bounds
                // x 2.4 give 1.2 / 2.4 = 0.5; a bounds x of zero makes the float result infinite
                // or NaN.
                proPro = vector3.x / 100f / size.x;
            }

            // Saved hundredths converted by the unit factor, e.g. x 120 with a Factor of 10 gives
            // length 12; length comes from X, width from Z and height from Y, as Y is Unity's up
            // axis.
            length = vector3.x * ConfigHelper.Unit.Factor / 100f;
            width = vector3.z * ConfigHelper.Unit.Factor / 100f;
            height = vector3.y * ConfigHelper.Unit.Factor / 100f;

        }
        else
        {
            // On this path proPro and height keep whatever the previous call left in them.
            GetTexture2DSize();
        }
        // Runs for both render types so the model's scale always matches the fields just computed.
        SettingScale();
    }


    /// <summary>
    /// 设置模型的比例
    /// </summary>
    public static void SettingScale()
    {
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            // Maps use length along X, width along Z and 1 along Y.
            var result = new Vector3(length, 1, width);
            // Divides by Factor and 10, e.g. with the square default length = width = Factor the
            // scale is (0.1, 1/Factor/10, 0.1).
            Singleton<UploadModelManager>.Instance.model.transform.localScale = result / ConfigHelper.Unit.Factor / 10;
        }
        else
        {
            // Models scale uniformly by proPro, so their proportions are never distorted here.
            Singleton<UploadModelManager>.Instance.model.transform.localScale = Vector3.one * proPro;
        }
    }

    /// <summary>
    /// 当样式改变时设置模型的尺寸
    /// </summary>
    public static void StyleChangedModelSize()
    {
        // Saved size in hundredths; each component is a divisor below, so a zero component yields
        // an infinite or NaN axis scale.
        var vector3 = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);

        // length / (Factor/100) undoes the conversion in SetModelPropSize and gives back the saved
        // X, so with length unchanged x = IntSize / 100, e.g. IntSize 100 gives 1; a changed
        // length scales X in proportion.
        float x = (length / (ConfigHelper.Unit.Factor / 100f) * Singleton<UploadModelManager>.Instance.IntSize) / vector3.x / 100f;
        float y = (height / (ConfigHelper.Unit.Factor / 100f) * Singleton<UploadModelManager>.Instance.IntSize) / vector3.y / 100f;
        float z = (width / (ConfigHelper.Unit.Factor / 100f) * Singleton<UploadModelManager>.Instance.IntSize) / vector3.z / 100f;

        // The model's own scale is reset so the whole size change lives on changeSizeObj.
        Singleton<UploadModelManager>.Instance.model.transform.localScale = Vector3.one;

        // The parent is reset before reparenting because setting Transform.parent keeps the
        // child's world scale; with a scaled parent the model's local scale would no longer stay
        // at one.
        Singleton<UploadModelManager>.Instance.changeSizeObj.transform.localScale = Vector3.one;
        Singleton<UploadModelManager>.Instance.model.transform.parent = Singleton<UploadModelManager>.Instance.changeSizeObj.transform;
        // Applied after reparenting so the non-uniform scale reaches the model through its parent.
        Singleton<UploadModelManager>.Instance.changeSizeObj.transform.localScale = new Vector3(x, y, z);
    }

    public static void SettingOldScale()
    {
    }

    /// <summary>
    /// Refreshes length, width and height from the model's current bounds using the same conversion
    /// as SetModelPropSize, without touching Size or proPro.
    /// </summary>
    public static void ChangeSizeText()
    {
        var go = Singleton<UploadModelManager>.Instance.model;

        var size = CombineMeshes.GetBounds(go).size;

        // The round trip through three-decimal text rounds each axis the way a stored Size would
        // be.
        var vector3 = (Vector3)IVector3.Parse((size * 100).ToString("F3"));

        length = vector3.x * ConfigHelper.Unit.Factor / 100f;
        width = vector3.z * ConfigHelper.Unit.Factor / 100f;
        height = vector3.y * ConfigHelper.Unit.Factor / 100f;
    }



    /// <summary>
    /// Picks a scale from bounds size alone: any axis above 100 gives 0.001, else any above 10
    /// gives 0.01, else 1. For example (250,30,5) gives 0.001, (50,2,2) gives 0.01, and exactly 100
    /// on an axis falls in the 0.01 band.
    /// </summary>
    static public float GetModelProportion(GameObject obj)
    {
        //判定模型大小
        float pro = 1;

        // Despite its name this holds the whole Bounds; only its size is used.
        var size = CombineMeshes.GetBounds(obj);
        if (size.size.x > 100 || size.size.y > 100 || size.size.z > 100)
        {
            pro = 0.001f;
        }
        else if (size.size.x > 10 || size.size.y > 10 || size.size.z > 10)
        {
            pro = 0.01f;
        }
        else
        {
            pro = 1;
        }
        return pro;
    }


    /// <summary>
    /// 如果是贴图就要计算贴图的尺寸比例
    /// </summary>
    public static void GetTexture2DSize()
    {
        // Both start at Factor, a square, which an unsaved square texture keeps.
        length = ConfigHelper.Unit.Factor;
        width = ConfigHelper.Unit.Factor;
        var vector3 = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);
        // With no saved size the texture's aspect ratio decides which side shrinks.
        if (vector3 == Vector3.zero)
        {
            //如果新公式没有储存尺寸。就要用旧公式去获取
            Texture2D texture = Singleton<UploadModelManager>.Instance.model.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex") as Texture2D;
            // The texture comes from _MainTex on the model's own Renderer, so the model root needs
            // a Renderer with a Texture2D there.
            var texHeight = texture.height;
            var texWidth = texture.width;

            // Tall textures shrink length, others shrink width, e.g. 512 wide and 1024 tall with a
            // Factor of 100 give length 50 and width 100; the int cast truncates, so 300 by 700
            // gives 42.
            if (texHeight > texWidth)
            {
                length = (int)((float)texWidth / (float)texHeight * ConfigHelper.Unit.Factor);
            }
            else
            {
                width = (int)((float)texHeight / (float)texWidth * ConfigHelper.Unit.Factor);
            }
        }
        else
        {

            // Maps read width from the saved Y, while models use Z for width.
            var size = (Vector3)IVector3.Parse(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);

            length = (size.x * ConfigHelper.Unit.Factor / 100f);
            width = (size.y * ConfigHelper.Unit.Factor / 100f);
        }
    }

    /// <summary>
    /// Reports only whether int.TryParse succeeds; the parsed number is discarded.
    /// </summary>
    static bool IsProbablyInt(string value)
    {
        int dummyResult;
        return int.TryParse(value, out dummyResult);
    }


    #region 设置模型材质参数

    /// <summary>
    /// 设置材质平滑度
    /// </summary>
    public static void SetMatSmooth(Material mat, float value)
    {
        // Both gloss properties get the same value, so the Standard shader's smoothness follows it
        // with or without a gloss map.
        mat.SetFloat("_Glossiness", value);
        mat.SetFloat("_GlossMapScale", value);
    }

    /// <summary>
    /// 设置材质基础颜色
    /// </summary>
    public static void SetMatBase(Material mat, Color color)
    {
        mat.SetColor("_Color", color);
    }

    /// <summary>
    /// 设置材质基础贴图
    /// </summary>
    public static void SetMatBase(Material mat, Texture texture)
    {
        // Goes through SetTexture, so null clears the slot; _MainTex has no keyword to turn off.
        SetTexture(mat, "_MainTex", texture);
    }

    /// <summary>
    /// 设置材质反光颜色
    /// </summary>
    public static void SetMatSpecular(Material mat, Color color)
    {
        mat.SetColor("_SpecColor", color);
    }

    /// <summary>
    /// 设置材质反光贴图
    /// </summary>
    public static void SetMatSpecular(Material mat, Texture texture)
    {
        // The keyword is enabled before SetTexture, so a null texture ends with it disabled again
        // by CloseKey.
        mat.EnableKeyword("_SPECGLOSSMAP");
        SetTexture(mat, "_SpecGlossMap", texture);
    }

    /// <summary>
    /// 设置材质金属度
    /// </summary>
    public static void SetMatMetallicity(Material mat, float value)
    {
        mat.SetFloat("_Metallic", value);
    }

    /// <summary>
    /// 设置材质金属贴图
    /// </summary>
    public static void SetMatMetallicity(Material mat, Texture texture)
    {
        // Same order as the specular setter: a null texture leaves _METALLICGLOSSMAP off.
        mat.EnableKeyword("_METALLICGLOSSMAP");
        SetTexture(mat, "_MetallicGlossMap", texture);
    }

    /// <summary>
    /// 设置材质法线贴图
    /// </summary>
    public static void SetMatNormal(Material mat, Texture2D texture)
    {
        // Unlike the specular and metallic setters, the keyword is enabled after SetTexture, so
        // _NORMALMAP is on when this returns even for a null texture.
        SetTexture(mat, "_BumpMap", texture);
        mat.EnableKeyword("_NORMALMAP");
    }

    /// <summary>
    /// 设置材质法线缩放
    /// </summary>
    public static void SetMatNormal(Material mat, float value)
    {
        mat.SetFloat("_BumpScale", value);
    }

    /// <summary>
    /// 设置材质AO贴图
    /// </summary>
    public static void SetMatAO(Material mat, Texture texture)
    {
        SetTexture(mat, "_OcclusionMap", texture);
    }

    /// <summary>
    /// 设置材质AO缩放
    /// </summary>
    public static void SetMatAO(Material mat, float value)
    {
        mat.SetFloat("_OcclusionStrength", value);
    }

    /// <summary>
    /// 设置材质自发光贴图
    /// </summary>
    public static void SetMatEmissionTexture(Material mat, Texture texture)
    {
        // Enabled first, so a null texture ends with _EMISSION disabled by CloseKey.
        mat.EnableKeyword("_EMISSION");
        SetTexture(mat, "_EmissionMap", texture);
    }

    public static void SetMatEmissionColor(Material mat, Color color, float flo)
    {
        var c = flo;
        // Colour times intensity, alpha included, e.g. (1,0.5,0,1) with flo 2 becomes (2,1,0,2);
        // values above 1 give HDR emission.
        mat.SetColor("_EmissionColor", color * c);
        // The keyword is turned on whatever colour or intensity is passed, zero included.
        mat.EnableKeyword("_EMISSION");
    }

    /// <summary>
    /// 设置材质细节贴图
    /// </summary>
    public static void SetMatDetailMainTexture(Material mat, Texture texture )
    {
        // The keyword is enabled after SetTexture, so it is on even when the texture is null.
        SetTexture(mat, "_DetailAlbedoMap", texture);
        mat.EnableKeyword("_DETAIL_MULX2");
    }

    public static void SetParallaxMapTexture(Material mat, Texture texture)
    {
        // _ParallaxMap has no keyword in CloseKey, so a null texture only clears the slot.
        SetTexture(mat, "_ParallaxMap", texture);
    }


    /// <summary>
    /// 设置材质细节的法线贴图
    /// </summary>
    public static void SetMatDetailNormal(Material mat, Texture2D texture)
    {
        // Sets the texture directly rather than through SetTexture, so null does not disable
        // anything; the detail normal map shares _NORMALMAP with the main normal map.
        mat.SetTexture("_DetailNormalMap", texture);
        mat.EnableKeyword("_NORMALMAP");
    }

    /// <summary>
    /// 设置材质细节的法线的缩放
    /// </summary>
    public static void SetMatDetailNormal(Material mat, float value)
    {
        mat.SetFloat("_DetailNormalMapScale", value);
    }


    /// <summary>
    /// 设置材质主贴图密度
    /// </summary>
    public static void SetMatMainTilling(Material mat, Vector2 tilling)
    {
        // Tiling of _MainTex only; the detail map has its own setter below.
        mat.SetTextureScale("_MainTex", tilling);
    }

    /// <summary>
    /// 设置材质主贴图位移
    /// </summary>
    public static void SetMatMainOffset(Material mat, Vector2 offset)
    {
        mat.SetTextureOffset("_MainTex", offset);
    }

    public static Color GetMainColor(Material mat)
    {
        // Returns the same value as GetMatMainColor.
        return mat.GetColor("_Color");
    }

    public static void SetMatOcclusionStrength(Material mat, float value)
    {
        // Writes the same property as SetMatAO(Material, float).
        mat.SetFloat("_OcclusionStrength", value);
    }

    public static void SetMatParallax(Material mat, float value)
    {
        mat.SetFloat("_Parallax", value);
    }
 

    /// <summary>
    /// 设置材质细节主贴图密度
    /// </summary>
    public static void SetMatDetailTilling(Material mat, Vector2 tilling)
    {
        mat.SetTextureScale("_DetailAlbedoMap", tilling);
    }

    /// <summary>
    /// 设置材质细节主贴图的偏移量
    /// </summary>
    public static void SetMatDetailOffset(Material mat, Vector2 offset)
    {
        mat.SetTextureOffset("_DetailAlbedoMap", offset);
    }


    /// <summary>
    /// 获取材质透明度
    /// </summary>
    public static float GetMatAlpha(Material mat)
    {
        // Transparency is read from the alpha channel of the base colour, which SetMaterialInfo
        // sets from config.Alpha.
        return mat.GetColor("_Color").a;
    }

    /// <summary>
    /// 获取材质平滑
    /// </summary>
    public static float GetMatSmooth(Material mat)
    {
        // Reads only _Glossiness, although SetMatSmooth writes _GlossMapScale too.
        return mat.GetFloat("_Glossiness");
    }

    /// <summary>
    /// 获取材质基础颜色
    /// </summary>
    public static Color GetMatMainColor(Material mat)
    {
        return mat.GetColor("_Color");
    }

    /// <summary>
    /// 获取材质基础贴图
    /// </summary>
    public static Texture GetMatMainTexture(Material mat)
    {
        return mat.GetTexture("_MainTex");
    }


    /// <summary>
    /// 获取材质反光颜色
    /// </summary>
    public static Color GetMatSpecularColor(Material mat)
    {
        return mat.GetColor("_SpecColor");
    }

    /// <summary>
    /// 获取材质反光贴图
    /// </summary>
    public static Texture GetMatSpecularTexture(Material mat)
    {
        return mat.GetTexture("_SpecGlossMap");
    }

    /// <summary>
    /// 获取材质金属度
    /// </summary>
    public static float GetMatMetallicity(Material mat)
    {
        return mat.GetFloat("_Metallic");
    }

    /// <summary>
    /// 获取材质金属贴图
    /// </summary>
    public static Texture GetMatMetallicityTexture(Material mat)
    {
        return mat.GetTexture("_MetallicGlossMap");
    }

    /// <summary>
    /// 获取材质法线贴图
    /// </summary>
    public static Texture GetMatNormalTexture(Material mat)
    {
        return mat.GetTexture("_BumpMap");
    }

    /// <summary>
    /// 获取材质法线缩放
    /// </summary>
    public static float GetMatNormalValue(Material mat)
    {
        return mat.GetFloat("_BumpScale");
    }

    /// <summary>
    /// 获取材质AO贴图
    /// </summary>
    public static Texture GetMatAOTexture(Material mat)
    {
        return mat.GetTexture("_OcclusionMap");
    }


    /// <summary>
    /// 获取材质AO缩放
    /// </summary>
    public static float GetMatAO(Material mat)
    {
        return mat.GetFloat("_OcclusionStrength");
    }


    /// <summary>
    /// 获取材质自发光贴图
    /// </summary>
    public static Texture GetMatEmissionTexture(Material mat)
    {
        return mat.GetTexture("_EmissionMap");
    }

    public static Color GetMatEmissionColor(Material mat)
    {
        return mat.GetColor("_EmissionColor");
    }

    /// <summary>
    /// 获取材质细节主贴图
    /// </summary>
    public static Texture GetDetailMainTexture(Material mat)
    {
        return mat.GetTexture("_DetailAlbedoMap");
    }

    /// <summary>
    /// 获取材质细节法线贴图
    /// </summary>
    public static Texture GetDetailNormalTexture(Material mat)
    {
        return mat.GetTexture("_DetailNormalMap");
    }

    /// <summary>
    /// 获取材质细节法线缩放
    /// </summary>
    public static float GetDetailNormalValue(Material mat)
    {
        return mat.GetFloat("_DetailNormalMapScale");
    }

    /// <summary>
    /// 返回材质主贴图偏移量
    /// </summary>
    public static Vector2 GetMainOffset(Material mat)
    {
        // mainTextureOffset maps to _MainTex on the Standard shaders, the same slot
        // SetMatMainOffset writes.
        return mat.mainTextureOffset;
    }


    /// <summary>
    /// 返回材质主贴图密度缩放
    /// </summary>
    public static Vector2 GetMainTilling(Material mat)
    {
        // Same slot as SetMatMainTilling, read through mainTextureScale.
        return mat.mainTextureScale;
    }

    /// <summary>
    /// 返回材质细节主贴图偏移量
    /// </summary>
    public static Vector2 GetDetailOffset(Material mat)
    {
        return mat.GetTextureOffset("_DetailAlbedoMap"); ;
    }

    /// <summary>
    /// 返回材质细节材质细节主贴图密度缩放数值
    /// </summary>
    public static Vector2 GetDetailTilling(Material mat)
    {
        return mat.GetTextureScale("_DetailAlbedoMap");
    }

    /// <summary>
    /// 检测材质是否是反光球模式
    /// </summary>
    public static bool IsSpecular(Material mat)
    {
        // Exact name match: plain Standard and the Roughness setup both return false.
        return mat.shader.name == "Standard" + " (Specular setup)";
    }

    /// <summary>
    /// Null clears the slot and turns off its keyword through CloseKey; a texture is assigned
    /// without enabling any keyword, so callers that need one enable it themselves.
    /// </summary>
    public static void SetTexture(Material mat, string name, Texture texture)
    {
        if (texture == null)
        {
            mat.SetTexture(name, null);
            CloseKey(mat, name);
        }
        else
        {
            mat.SetTexture(name, texture);
        }

    }



    /// <summary>
    /// 设置材质球信息
    /// </summary>
    /// <param name="material">要设置材质球</param>
    /// <param name="config">保存的材质信息</param>
    /// <param name="texture2ds">保存的贴图信息</param>
    public static void SetMaterialInfo(Material material, MaterialConfig config, Dictionary<string, Texture2D> texture2ds, Dictionary<string, Texture2D> norTexture = null)
    {
        // Picks one of three shaders; any other name, empty included, gets the Roughness setup,
        // and a null ShaderName throws on Equals.
        if (config.ShaderName.Equals("Standard"))
        {
            material.shader = Shader.Find("Standard");
            material.SetFloat("_Metallic", config.Metallic);
            // As in SetMatSmooth, both gloss properties take config.Glossiness.
            material.SetFloat("_GlossMapScale", config.Glossiness);
        }
        else if (config.ShaderName.Equals("Standard (Specular setup)"))
        {
            material.shader = Shader.Find("Standard (Specular setup)");
            material.SetColor("_SpecColor", config.SpecColor);
            material.SetFloat("_GlossMapScale", config.Glossiness);
        }
        else
        {
            // The Roughness setup gets only _Metallic here; the common _Glossiness below still
            // applies.
            material.shader = Shader.Find("Standard (Roughness setup)");
            material.SetFloat("_Metallic", config.Metallic);
        }

        //材质通用参数(除Mode)
        material.SetFloat("_Glossiness", config.Glossiness);
        // Each slot is looked up by its saved texture name; a missing name clears the slot and its
        // keyword.
        SearchTexture2D(material, "_MainTex", config.MainTex, texture2ds);
        SearchTexture2D(material, "_SpecGlossMap", config.SpecGlossMap, texture2ds);
        SearchTexture2D(material, "_MetallicGlossMap", config.MetallicGlossMap, texture2ds);

        // When a separate normal-map dictionary is given, both normal slots look only there,
        // matching how GetTexture2d files normal maps into norTex.
        if (norTexture!=null)
        {
            SearchTexture2D(material, "_BumpMap", config.BumpMap, norTexture);
        }
        else
        {
            SearchTexture2D(material, "_BumpMap", config.BumpMap, texture2ds);
        }
         
      
        material.SetFloat("_BumpScale", config.BumpScale);
        SearchTexture2D(material, "_OcclusionMap", config.OcclusionMap, texture2ds);
        material.SetFloat("_OcclusionStrength", config.OcclusionStrength);
        // This may turn _EMISSION on or off according to the emission map before the colour check
        // below.
        SearchTexture2D(material, "_EmissionMap", config.EmissionMap, texture2ds);
        SearchTexture2D(material, "_ParallaxMap", config.ParallaxMap, texture2ds);
        material.SetFloat("_Parallax", config.Parallax);

        //自发光不存在关键字
        if (config.EmissionColor.B > 0.3f)
        {
            // Emission counts as present only when the saved blue channel exceeds 0.3, e.g. B 0.2
            // is replaced by black even if red is 1.
            material.EnableKeyword("_EMISSION");
            var c = (Color)config.EmissionColor;
            material.SetColor("_EmissionColor", c);
        }
        else
        {
            // Only the colour is cleared; the _EMISSION keyword stays as the emission-map lookup
            // above left it.
            material.SetColor("_EmissionColor", Color.black);
        }

        SearchTexture2D(material, "_DetailAlbedoMap", config.DetailAlbedoMap, texture2ds);
        if (norTexture != null)
        {
            SearchTexture2D(material, "_DetailNormalMap", config.DetailNormalMap, norTexture);
        }
        else
        {
            SearchTexture2D(material, "_DetailNormalMap", config.DetailNormalMap, texture2ds);
        }


        // Spelling of the config member kept as declared.
        material.SetFloat("_DetailNormalMapScale", config.DetaiNormalMapScale);

        // Tiling and offset are applied after the textures, so they do not depend on which slots
        // were found.
        material.SetTextureScale("_MainTex", config.MainTilling);
        material.SetTextureOffset("_MainTex", config.MainOffset);

        material.SetTextureScale("_DetailAlbedoMap", config.DetailTilling);
        material.SetTextureOffset("_DetailAlbedoMap", config.DetailOffset);

        //设置透明模式
        if (!string.IsNullOrEmpty(config.Mode))
        {

            BlendMode mode;
            // Accepts the RenderType tag values GetMaterialInfo saves; unmatched text falls back
            // to Opaque.
            switch (config.Mode)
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

            // The blend mode is set before the colour, and the alpha set below applies under
            // whichever mode was chosen.
            Common.SetupMaterialWithBlendMode(material, mode);
        }
        else
        {
            //设置透明，及不透明误
            if (config.Alpha < 1)
            {
                //设置为透明
                Common.SetupMaterialWithBlendMode(material, BlendMode.Transparent);
            }
            else
            {
                // With no saved mode an alpha of exactly 1 or more means opaque.
                Common.SetupMaterialWithBlendMode(material, BlendMode.Opaque);
            }
        }

        Color color = config.BaseColor;
        // The saved alpha replaces BaseColor's own, e.g. BaseColor alpha 1 with Alpha 0.4 ends as
        // 0.4.
        color.a = config.Alpha;
        material.SetColor("_Color", color);
    }



    /// <summary>
    /// 获取保存材质信息
    /// </summary>
    public static MaterialConfig GetMaterialInfo(Material mat, Material oldatt)
    {
        // Reads from two materials: texture names, Name and detail tiling come from oldatt, while
        // shader, colours, numbers, gloss-map names and main tiling come from mat.
        MaterialConfig config = new MaterialConfig();

        // Each missing texture is saved as an empty string, which SearchTexture2D treats as no
        // texture.
        if (oldatt.GetTexture("_MainTex") != null)
        {
            config.MainTex = oldatt.GetTexture("_MainTex").name;
        }
        else
        {
            config.MainTex = string.Empty;
        }

        if (oldatt.GetTexture("_BumpMap") != null)
        {
            config.BumpMap = oldatt.GetTexture("_BumpMap").name;
        }
        else
        {
            config.BumpMap = string.Empty;
        }

        if (oldatt.GetTexture("_OcclusionMap") != null)
        {
            config.OcclusionMap = oldatt.GetTexture("_OcclusionMap").name;
        }
        else
        {
            config.OcclusionMap = string.Empty;
        }

        if (oldatt.GetTexture("_ParallaxMap") != null)
        {
            config.ParallaxMap = oldatt.GetTexture("_ParallaxMap").name;
        }
        else
        {
            config.ParallaxMap = string.Empty;
        }

        if (oldatt.GetTexture("_EmissionMap") != null)
        {
            config.EmissionMap = oldatt.GetTexture("_EmissionMap").name;
        }
        else
        {
            config.EmissionMap = string.Empty;
        }

        if (oldatt.GetTexture("_DetailAlbedoMap") != null)
        {
            config.DetailAlbedoMap = oldatt.GetTexture("_DetailAlbedoMap").name;
        }
        else
        {
            config.DetailAlbedoMap = string.Empty;
        }

        if (oldatt.GetTexture("_DetailNormalMap") != null)
        {
            config.DetailNormalMap = oldatt.GetTexture("_DetailNormalMap").name;
        }
        else
        {
            config.DetailNormalMap = string.Empty;
        }
      
        config.Name = oldatt.name;

        config.ShaderName = mat.shader.name;
        config.Alpha = mat.GetColor("_Color").a;
        config.Glossiness = mat.GetFloat("_Glossiness");
        config.BaseColor = mat.GetColor("_Color");
        config.BumpScale = mat.GetFloat("_BumpScale");
        config.Parallax = mat.GetFloat("_Parallax");
        // The shader's RenderType tag, with fallback shaders searched, becomes the Mode that
        // SetMaterialInfo switches on.
        config.Mode = mat.GetTag("RenderType", true);

        config.OcclusionStrength = mat.GetFloat("_OcclusionStrength");
        config.DetaiNormalMapScale = mat.GetFloat("_DetailNormalMapScale");

        //计算自发光是否有(colord.B>0.3才算有)
        config.EmissionColor = mat.GetColor("_EmissionColor");


        // Standard saves its metallic map and value; the Specular setup saves its gloss map and
        // colour; any other shader saves the spec gloss map name and metallic value.
        if (mat.shader.name.Equals("Standard"))
        {
            if (mat.GetTexture("_MetallicGlossMap") != null)
            {
                config.MetallicGlossMap = mat.GetTexture("_MetallicGlossMap").name;
            }
            else
            {
                config.MetallicGlossMap = string.Empty;
            }

            config.Metallic = mat.GetFloat("_Metallic");
            config.GlossMapScale = mat.GetFloat("_GlossMapScale");
        }
        else if (mat.shader.name.Equals("Standard (Specular setup)"))
        {
            if (mat.GetTexture("_SpecGlossMap") != null)
            {
                config.SpecGlossMap = mat.GetTexture("_SpecGlossMap").name;
            }
            else
            {
                config.SpecGlossMap = string.Empty;
            }

            config.SpecColor = mat.GetColor("_SpecColor");
            config.GlossMapScale = mat.GetFloat("_GlossMapScale");
        }
        else
        {
            if (mat.GetTexture("_SpecGlossMap") != null)
            {
                config.SpecGlossMap = mat.GetTexture("_SpecGlossMap").name;
            }
            else
            {
                config.SpecGlossMap = string.Empty;
            }

            config.Metallic = mat.GetFloat("_Metallic");
        }

        config.OcclusionStrength = mat.GetFloat("_OcclusionStrength");

        // Main tiling and offset are read from mat through the getters above.
        config.MainTilling = GetMainTilling(mat);
        config.MainOffset = GetMainOffset(mat);

        // Detail tiling and offset come from oldatt, not mat.
        config.DetailTilling = GetDetailTilling(oldatt);
        config.DetailOffset = GetDetailOffset(oldatt);

        return config;
    }

    public static  void GetTextureByMaterial(GameObject obj, Dictionary<string,Texture2D> Textures)
    {

        // GetComponentsInChildren skips inactive objects by default, so their textures are not
        // collected.
        var meshs = obj.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshs)
        {

            // Skips renderers whose shader name contains "Hidden".
            if (mesh.sharedMaterial.shader.name.Contains("Hidden"))
            {
                //连线模型跳出，不做贴图检测
                continue;
            }
            GetTexture2d("_MainTex", mesh, Textures);
            GetTexture2d("_BumpMap", mesh, Textures);
            GetTexture2d("_OcclusionMap", mesh, Textures);
            GetTexture2d("_ParallaxMap", mesh, Textures);
            GetTexture2d("_EmissionMap", mesh, Textures);
            GetTexture2d("_DetailAlbedoMap", mesh, Textures);
            GetTexture2d("_DetailNormalMap", mesh, Textures);
            // Standard materials contribute their metallic map; any other shader contributes its
            // spec gloss map.
            if (mesh.sharedMaterial.shader.name.Equals("Standard"))
            {
                GetTexture2d("_MetallicGlossMap", mesh, Textures);
            }
            else
            {
                GetTexture2d("_SpecGlossMap", mesh, Textures);
            }
        }
    }

    public static void GetTexture2d(string name, MeshRenderer mesh, Dictionary<string, Texture2D> Textures)
    {
        Material oldmeterial = mesh.sharedMaterial;
        Texture texture = oldmeterial.GetTexture(name);
        // Keyed by texture name: a later texture with an already seen name is ignored, so the
        // first one wins.
        if (texture != null&&!Textures.ContainsKey(texture.name))
        {
            // The as cast gives null for textures that are not Texture2D, so such a name is stored
            // with a null value.
            Textures.Add(texture.name, texture as Texture2D);
        }


    }

    /// <summary>
    /// modelinfo
    /// </summary>
    /// <param name="obj"></param>
    public static  void GetTextureByMaterial(GameObject obj)
    {
        // Only each renderer's sharedMaterial, its first material, is scanned; textures on its
        // other materials are not collected.
        MeshRenderer[] meshs = obj.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshs)
        {
            // Unity's bool check is false for a missing or destroyed material, and that renderer
            // is skipped.
            if (!mesh.sharedMaterial)
            {
                continue;
            }
            // Type 1 marks the two normal-map slots, filed apart from other textures.
            GetTexture2d("_MainTex", mesh, 0);
            GetTexture2d("_BumpMap", mesh, 1);
            GetTexture2d("_OcclusionMap", mesh, 0);
            GetTexture2d("_ParallaxMap", mesh, 0);
            GetTexture2d("_EmissionMap", mesh, 0);
            GetTexture2d("_DetailAlbedoMap", mesh, 0);
            GetTexture2d("_DetailNormalMap", mesh, 1);
            if (mesh.sharedMaterial.shader.name.Equals("Standard"))
            {
                GetTexture2d("_MetallicGlossMap", mesh, 0);
            }
            else
            {
                GetTexture2d("_SpecGlossMap", mesh, 0);
            }
        }
    }

    /// <summary>
    /// Type 0 files the texture into Tex; any other type records it in TexturesType with value 1
    /// and in norTex, so SetMaterialInfo can pass norTex as its normal-map dictionary.
    /// </summary>
    public static  void GetTexture2d(string name, MeshRenderer mesh,int type=0)
    {
        Material oldmeterial = mesh.sharedMaterial;
        Texture texture = oldmeterial.GetTexture(name);
        if (texture != null)
        {
            if (type == 0)
            {
                // Duplicate names are ignored in every dictionary here; a name used for both a
                // normal map and another slot lands in both Tex and norTex.
                if (!Singleton<UploadModelManager>.Instance.Tex.ContainsKey(texture.name))
                {
                    Singleton<UploadModelManager>.Instance.Tex.Add(texture.name, texture as Texture2D);
                }
            }
            else
            {
                if(!AssetEditorHelper.TexturesType.ContainsKey(texture.name))
                {
                    AssetEditorHelper.TexturesType.Add(texture.name, 1);
                }
                if (!Singleton<UploadModelManager>.Instance.norTex.ContainsKey(texture.name))
                {
                    Singleton<UploadModelManager>.Instance.norTex.Add(texture.name, texture as Texture2D);
                }

            }
        }

    }


    #endregion

    #region 通用方法

    /// <summary>
    /// 查找、赋值材质贴图，如果不存在，则为null
    /// </summary>
    ///  <param name="material">材质对象</param>
    /// <param name="materialShader">材质贴图tex和shader关联字符</param>
    /// <param name="texture2dTx">贴图TX字符</param>
    /// <param name="textures">查找的贴图字典</param>
    public static void SearchTexture2D(Material material, string materialShader, string texture2dTx, Dictionary<string, Texture2D> textures)
    {
        // Empty is checked before null, and both come before ContainsKey, which a Dictionary
        // rejects for null keys.
        if (texture2dTx == string.Empty || texture2dTx == null||!textures.ContainsKey(texture2dTx))
        {
            material.SetTexture(materialShader, null);
            // Clearing the slot also turns off its keyword, so no keyword stays on for an empty
            // slot.
            CloseKey(material, materialShader);
            return;
        }
        // The keyword is enabled before the texture is fetched.
        TypeSetKey(materialShader, material);


        Texture2D texture2D = null;
        // The guard above already made sure the key exists, so this lookup always succeeds.
        if (textures.ContainsKey(texture2dTx))
        {
            texture2D = textures[texture2dTx];
            // Renames the shared texture to its key, so GetMaterialInfo later saves the same name
            // and a reload finds it again.
            texture2D.name = texture2dTx;
        }
        // A null value stored under the key leaves the slot as it was, with its keyword already
        // enabled.
        if (texture2D != null)
        {
            material.SetTexture(materialShader, texture2D);
        }
    }

    /// <summary>
    /// 打开关键字
    /// </summary>
    /// <param name="name"></param>
    /// <param name="mat"></param>
    public static void TypeSetKey(string name, Material mat)
    {
         // Maps slot names to Standard shader keywords; _MainTex, _OcclusionMap and _ParallaxMap
         // have none and change nothing.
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

    //关闭关键字
    private static void CloseKey(Material mat, string type)
    {
        // Only five slots have cases; _DetailNormalMap has none, so clearing it never turns
        // _NORMALMAP off, while clearing _BumpMap does whatever the detail slot holds.
        switch (type)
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
    #endregion

    #region 场景相关的操作

    /// <summary>
    /// 设置场景模型的颜色
    /// </summary>
    /// <param name="color"></param>
    /// <param name="color2"></param>
    /// <param name="color3"></param>
    /// <param name="isNone"></param>
    public static void SetSceneModelColor(Color color, Color color2, Color color3, bool isNone = false)
    {
        // The second booth is recognised by its instance name, which Unity gives Instantiate
        // copies with a "(Clone)" suffix, as SetBooth2Scane creates.
        if (Singleton<UploadModelManager>.Instance.curSelectScene.name == "HouseBox_Booth2(Clone)")
        {
            var mrs = Singleton<UploadModelManager>.Instance.curSelectScene.GetComponentsInChildren<MeshRenderer>();
            foreach (var mr in mrs)
            {
                if (isNone)
                {
                    // Hiding only disables renderers; their colours stay as last set.
                    mr.enabled = false;
                }
                else
                {
                    mr.enabled = true;
                    // Renderer.material gives each renderer its own material copy, so the colour
                    // changes do not reach other users of the shared material.
                    var shader = mr.material;
                    // Copies made that way carry an " (Instance)" suffix, removed so the names
                    // below can match.
                    switch (shader.name.Replace(" (Instance)", string.Empty))
                    {
                        // Each of these three material names takes one of the three colours; any
                        // other material is left alone.
                        case "11_12_1_d":
                            shader.SetColor("_Color", color);
                            break;
                        case "4_2_8_d":
                            shader.SetColor("_Color", color2);
                            break;
                        case "9_3_9_d_white":
                            shader.SetColor("_Color", color3);
                            break;
                    }
                }
            }

        }
        else
        {
            // Other scenes change only the first MeshRenderer found, and only with color3.
            var mr = Singleton<UploadModelManager>.Instance.curSelectScene.GetComponentInChildren<MeshRenderer>();
            if (isNone)
            {
                mr.enabled = false;
            }
            else
            {
                mr.enabled = true;
                mr.material.SetColor("_Color", color3);
            }
        }
    }
    public static void SetScaneModel()
    {
        // The asset's attach layer decides which booth is shown and becomes curSelectScene for
        // SetSceneModelColor.
        var attachLayer = WebConfigHelper.GetAttachLayer(Singleton<UploadModelManager>.Instance.personalAssetDetail.AttachLayerId);
        GameObject go = null;
        switch (attachLayer)
        {
            // QM, CK and MD all use the second booth.
            case AttachLayer.QM:
                SetBooth2Scane();
                break;
            case AttachLayer.CK:
                SetBooth2Scane();
                break;
            case AttachLayer.MD:
                SetBooth2Scane();
                break;
            case AttachLayer.DD:
                // Each booth is created once under MaterialControl.Environment and reused on later
                // calls.
                if (Singleton<UploadModelManager>.Instance.HouseBox_Booth3 == null) Singleton<UploadModelManager>.Instance.HouseBox_Booth3 = Object.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth3"), MaterialControl.Environment.transform);
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth3.gameObject;
                go.SetActive(true);
                Bounds boothBunds3 = CombineMeshes.GetBounds(go);
                Bounds modelBounds3 = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
                // Stacks the booth's centre above the model's, e.g. a model 2 tall at local y 0
                // and a booth 0.2 tall put it at y 1.1, so the booth's bottom meets the model's
                // top.
                go.transform.localPosition = new Vector3(0, modelBounds3.size.y / 2 + boothBunds3.size.y / 2 + Singleton<UploadModelManager>.Instance.model.transform.localPosition.y, 0);
                Singleton<UploadModelManager>.Instance.curSelectScene = go;
                break;
            default:
                // Every other layer uses the first booth at its prefab position.
                if (Singleton<UploadModelManager>.Instance.HouseBox_Booth1 == null) Singleton<UploadModelManager>.Instance.HouseBox_Booth1 = Object.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth1"), MaterialControl.Environment.transform);
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth1.gameObject;
                go.SetActive(true);
                Singleton<UploadModelManager>.Instance.curSelectScene = go;
                break;
        }
    }
    private static void SetBooth2Scane()
    {
        if (Singleton<UploadModelManager>.Instance.HouseBox_Booth2 == null) Singleton<UploadModelManager>.Instance.HouseBox_Booth2 = Object.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth2"), MaterialControl.Environment.transform);
        GameObject booth2 = Singleton<UploadModelManager>.Instance.HouseBox_Booth2.gameObject;
        booth2.SetActive(true);
        Bounds boothBunds2 = CombineMeshes.GetBounds(booth2);
        Bounds modelBounds2 = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        // Shifts the booth along Z by half the depth difference, e.g. booth depth 4 and model
        // depth 1 give z 1.5, lining up the two back faces when both are centred at z 0.
        Singleton<UploadModelManager>.Instance.HouseBox_Booth2.transform.localPosition = new Vector3(0, 0, boothBunds2.size.z / 2 - modelBounds2.size.z / 2);
        Singleton<UploadModelManager>.Instance.curSelectScene = booth2;
    }

    public static void HideSceneModel()
    {
        var attachLayer = WebConfigHelper.GetAttachLayer(Singleton<UploadModelManager>.Instance.personalAssetDetail.AttachLayerId);
        // Uses the same layer-to-booth mapping as SetScaneModel, so the booth that call showed is
        // the one hidden.
        GameObject go = Singleton<UploadModelManager>.Instance.HouseBox_Booth1;
        switch (attachLayer)
        {
            case AttachLayer.QM:
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth2;
                break;
            case AttachLayer.CK:
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth2;
                break;
            case AttachLayer.MD:
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth2;
                break;
            case AttachLayer.DD:
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth3;
                break;
            default:
                go = Singleton<UploadModelManager>.Instance.HouseBox_Booth1;
                break;

        }
        // A booth never created stays null and nothing is hidden.
        if (go != null)
        {
            go.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置模型场景的角度
    /// </summary>
    /// <param name="viewBehaviour"></param>
    public static void SetCameraPos(BirdViewBehaviour viewBehaviour)
    {
        // Each attach layer gets a fixed angle pair: QM, MD and CK share (180,0), DD gets
        // (-142,-35) and all others (-142,18).
        var attachLayer = WebConfigHelper.GetAttachLayer(Singleton<UploadModelManager>.Instance.personalAssetDetail.AttachLayerId);
        switch (attachLayer)
        {
            case AttachLayer.QM:
                viewBehaviour.EulerAnglesNonDamping(new Vector2(180, 0));
                break;
            case AttachLayer.DD:
                viewBehaviour.EulerAnglesNonDamping(new Vector2(-142, -35));
                break;
            case AttachLayer.MD:
                viewBehaviour.EulerAnglesNonDamping(new Vector2(180, 0));
                break;
            case AttachLayer.CK:
                viewBehaviour.EulerAnglesNonDamping(new Vector2(180, 0));
                break;
            default:
                viewBehaviour.EulerAnglesNonDamping(new Vector2(-142, 18));
                break;

        }
    }

    public static void LoadRoammingFloor()
    {
        // The floor is created once under MaterialControl.Environment and only reactivated
        // afterwards.
        if (Singleton<UploadModelManager>.Instance.Roamming_Floor == null) Singleton<UploadModelManager>.Instance.Roamming_Floor = Object.Instantiate(Resources.Load<GameObject>("Moddle Display/Floor"), MaterialControl.Environment.transform);
        GameObject go = Singleton<UploadModelManager>.Instance.Roamming_Floor.gameObject;
        go.gameObject.SetActive(true);
    }

    public static void HideRoamingFloor()
    {
        // Nothing happens if the floor was never loaded.
        if (Singleton<UploadModelManager>.Instance.Roamming_Floor != null)
        Singleton<UploadModelManager>.Instance.Roamming_Floor.gameObject.SetActive(false);
    }
    #endregion

    public static void CloseHightLighting()
    {
        // Finds HighlightableObject components on the model and its active children; components on
        // inactive objects are not found and stay enabled.
        var mer=Singleton<UploadModelManager>.Instance.model.GetComponentsInChildren<HighlightableObject>();
        foreach (var item in mer)
        {
            item.enabled=false;
        }
    }
}
