/*
 * Loads a personal asset for editing into shared static state. Open and Copy fetch the asset
 * detail through APIHelper, and on failure report success(false) without loading. On success,
 * LoadAsset gathers each style's config and a de-duplicated bundle list. It then runs
 * AssetHelper.Init as a coroutine on the MiniMonoBehaviour singleton and stores the main asset,
 * style configs and textures in static properties. Close stops that coroutine and unloads the
 * bundles grouped under AssetDetail.Id, so it expects Open or Copy to have set AssetDetail first.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetEditorHelper
{
    /// <summary>
    /// True after Copy and false after Open. It is set before the request returns.
    /// </summary>
    public static bool Duplicate { get; private set; }

    public static GameObject MainAsset { get; private set; }

    public static AssetType AssetType { get; private set; }

    /// <summary>
    /// 风格Key-贴图字典
    /// </summary>
    public static Dictionary<string, Texture2D> Textures { get; private set; }

    public static Dictionary<string, int> TexturesType { get; private set; }

    /// <summary>
    /// 个人资产的详情
    /// </summary>
    public static PersonalAssetDetail AssetDetail { get; internal set; }

    /// <summary>
    /// 风格配置：Key = 风格Id
    /// </summary>
    public static Dictionary<string, AssetConfig> StyleConfigs { get; private set; }

    /// <summary>
    /// Coroutine from the latest LoadAsset; Close stops it.
    /// </summary>
    private static Coroutine coroutine;

    public static void Open(string guid, Action<AssetStatus, float> progress, Action<bool> success)
    {
        Duplicate = false;
        APIHelper.GetPersonalAssetDetail(guid, (result, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                AssetDetail = result;
                LoadAsset(progress, success);
            }
            else
                success(false);
        });
    }

    public static void Copy(string guid, Action<AssetStatus, float> progress, Action<bool> success)
    {
        Duplicate = true;
        APIHelper.GetPersonalAssetDetail(guid, (result, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                // A copy starts with access level 0 and no tags, whatever the source detail had.
                result.AccessLevel = 0;
                result.Tags = string.Empty;
                AssetDetail = result;
                LoadAsset(progress, success);
            }
            else
                success(false);
        });
    }

    private static void LoadAsset(Action<AssetStatus, float> progress, Action<bool> success)
    {
        Dictionary<string, string> configs = new Dictionary<string, string>();
        List<BundleInfo> styleBundles = new List<BundleInfo>();
        foreach (var style in AssetDetail.Styles)
        {
            // Dictionary.Add throws ArgumentException if two styles share an Id.
            configs.Add(style.Id, style.Config);
            foreach (var bundle in style.Files)
            {
                // A bundle used by several styles is queued once, keyed by Guid. The first
                // occurrence is the one kept.
                if (!styleBundles.Exists(m => m.Guid == bundle.Guid))
                {
                    styleBundles.Add(bundle);
                }
            }
        }
        coroutine = MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(AssetHelper.Init<StyleConfig>(AssetDetail.Id, configs, AssetDetail.File
            , styleBundles, progress, (mainAsset, styleConfigs, textures, textureTypes) =>
            {
                MainAsset = mainAsset as GameObject;
                StyleConfigs = styleConfigs;
                Textures = textures;
                TexturesType = textureTypes;
                // A non-empty main file Guid means a main asset was expected, so a null result
                // counts as failure. The static properties above are already overwritten by then.
                if (!string.IsNullOrEmpty(AssetDetail.File.Guid) && mainAsset == null)
                {
                    success(false);
                    Debug.LogError("加载主资源失败！");
                    return;
                }
                // Unity's Object-to-bool test is used here. A GameObject main asset gives Group,
                // while no main asset, or one that is not a GameObject, gives Material.
                AssetType = MainAsset ? AssetType.Group : AssetType.Material;
                success(true);
            }));
    }

    public static void Close()
    {
        if (coroutine != null)
        {
            MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(coroutine);
        }
        // Unloads by the asset's Id group, which matches the Id passed to AssetHelper.Init.
        AssetBundleManager.DestroyByGroup(AssetDetail.Id);
    }
}
