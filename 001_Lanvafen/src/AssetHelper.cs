/*
 * Keeps a static, guid-keyed registry of downloadable style assets and moves each one through
 * sync, download and instantiation. SyncAssetDetails fetches style details in batches and creates
 * the registry entries. LoadAsset, used by every public loader, registers callbacks, counts
 * references per plan or group and starts the DownloadAsset coroutine; its Init step fetches
 * configs and asset bundles and reports size-weighted progress. Ready entries are turned into
 * scene objects by the InstantiateObject family, which picks a legacy, old-format or new-format
 * build. UnLoad drops references and destroys or demotes entries, SetDirty forces a resync on the
 * next load, and the two Submit methods upload new paving or group assets through a chain of
 * requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using APIHelper = Lanvafen.HouseBox.APIHelper;
using MaterialConfig = Lanvafen.HouseBox.Models.MaterialConfig;
using PolygonConfig = Lanvafen.HouseBox.Models.PolygonConfig;
using PavingConfig = Lanvafen.HouseBox.Models.PavingConfig;
using StyleConfig = Lanvafen.HouseBox.Models.StyleConfig;
using GroupConfig = Lanvafen.HouseBox.Models.GroupConfig;
using AssetConfig = Lanvafen.HouseBox.Models.AssetConfig;
using AssetStyle = Lanvafen.HouseBox.Models.AssetStyle;
using AssetStyleDetail = Lanvafen.HouseBox.Models.AssetStyleDetail;
using IVector3 = Lanvafen.HouseBox.Models.IVector3;
using AssetItem = Lanvafen.HouseBox.Models.AssetItem;
using AssetSubItem = Lanvafen.HouseBox.Models.AssetSubItem;
using BundleInfo = Lanvafen.HouseBox.Models.BundleInfo;
using Category = Lanvafen.HouseBox.Models.Category;

public class AssetHelper
{
    /// <summary>
    /// Every known asset, keyed by style guid. SyncAssetDetails creates each entry in Syncing
    /// state; the entry then holds the style details, the download state, the loaded objects and
    /// the per-group reference counts that LoadAsset raises and UnLoad lowers.
    /// </summary>
    private static Dictionary<string, AssetDetail> allAssets = new Dictionary<string, AssetDetail>();
    /// <summary>
    /// When a Dirty asset is loaded again, its old detail is moved here and a fresh entry is synced
    /// under the same guid.
    /// </summary>
    private static List<AssetDetail> dirtyAssets = new List<AssetDetail>();
    /// <summary>
    /// Running totals of bundle sizes across all Init calls since ResetProgress. requestedSize
    /// grows by each download's full total when it starts; completedSize grows by the amount newly
    /// downloaded in each frame.
    /// </summary>
    private static float requestedSize;
    private static float completedSize;

    public AssetHelper()
    {
        
    }

    /// <summary>
    /// 可以开始准备资源，初始化设为false，准备资源后设为true
    /// </summary>
    public static bool PrepareAssets { set; get; }

    /// <summary>
    /// 全部汇总下载进度
    /// </summary>
    public static float OverallProgress
    {
        get
        {
            if (!PrepareAssets) return 0;

            // Zero is returned while nothing has been requested or finished, which also keeps the
            // division away from a zero denominator. Example: 10 and 30 size units requested with
            // 20 done gives 20 / 40 = 0.5.
            if (requestedSize == 0 || completedSize == 0) return 0;

            return completedSize / requestedSize;
        }
    }

    /// <summary>
    /// Clears the flag and both totals, so OverallProgress reads 0 until PrepareAssets is set
    /// again, and later downloads are counted from zero.
    /// </summary>
    public static void ResetProgress()
    {
        PrepareAssets = false;
        requestedSize = 0;
        completedSize = 0;
    }

    /// <summary>
    /// 加载资源模型
    /// </summary>
    /// <param name="planId">方案ID</param>
    /// <param name="guid">资源模型ID</param>
    /// <param name="progress">下载进度参数</param>
    /// <param name="content">加载完成后获取模型对象</param>
    public static void Load(string planId, string guid, Action<AssetStatus, float> progress, Action<UnityEngine.Object> content)
    {
        // An empty guid is answered at once with null, without touching the registry.
        if (string.IsNullOrEmpty(guid))
        {
            content(null);
            return;
        }

        // LoadAsset does nothing for a guid that is not yet in allAssets, so the guid must have
        // been synced first or neither callback fires. The completion callback also runs for
        // Failed entries; here that becomes a null result.
        LoadAsset<StyleConfig>(planId, guid, progress,
            () =>
            {
                if (allAssets[guid].Status == AssetStatus.Failed)
                {
                    content(null);
                }
                else
                {
                    // Turns the Ready entry into the result object; InstantiateObject decides
                    // which asset types are instantiated and which are handed back as loaded.
                    InstantiateObject(allAssets[guid], content);
                }
            });
    }

    /// <summary>
    /// 卸载单个资源
    /// </summary>
    /// <param name="planId"></param>
    /// <param name="guid"></param>
    public static void UnLoad(string planId, string guid)
    {
        // Each LoadAsset call adds one to Groups[planId], so each call here undoes one load for
        // that plan.
        if (!string.IsNullOrEmpty(guid) && allAssets.TryGetValue(guid, out var assetDetail))
        {
            if (assetDetail.Groups.ContainsKey(planId))
            {
                var groups = assetDetail.Groups;
                groups[planId]--;
                // A plan whose count reaches zero is dropped from Groups, so Groups.Count is the
                // number of plans still holding the asset.
                if (groups[planId] == 0)
                {
                    groups.Remove(planId);
                }

                // Once no plan holds the asset, its loaded objects are released. A Ready entry is
                // demoted to Synced, so its style details stay cached and a later load can
                // download again without a new sync request.
                if (groups.Count == 0)
                {
                    assetDetail.Destroy();

                    if (assetDetail.Status == AssetStatus.Ready)
                    {
                        assetDetail.ClearRegister();
                        assetDetail.Status = AssetStatus.Synced; // 引用计数为0后，保留资源详细
                    }

                    // Entries that are Synced, Syncing or Dirty stay in the registry. Entries in
                    // any other state, such as Failed, StartDownload, Downloading or Loading, are
                    // removed and must be synced again before a later load can start.
                    if (assetDetail.Status != AssetStatus.Synced && assetDetail.Status != AssetStatus.Syncing && assetDetail.Status != AssetStatus.Dirty)
                    {
                        allAssets.Remove(guid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 卸载方案的所有资源
    /// </summary>
    /// <param name="planId"></param>
    public static void UnLoad(string planId)
    {
        // Keys are gathered first and removed after the loop because a Dictionary cannot be
        // changed while it is being enumerated.
        List<string> assetsKeys = new List<string>();
        foreach (var assetDetail in allAssets)
        {
            var groups = assetDetail.Value.Groups;

            // The plan's whole count is dropped at once, however many loads it made, unlike the
            // per-guid UnLoad.
            if (groups.ContainsKey(planId))
            {
                groups.Remove(planId);
            }

            // Any entry with no plan left is chosen whatever its status, including entries that
            // were only synced and never loaded. The per-guid overload keeps synced details
            // instead.
            if (groups.Count == 0)
            {
                assetsKeys.Add(assetDetail.Key);
            }
        }

        foreach (var assetKey in assetsKeys)
        {
            allAssets[assetKey].Destroy();
            allAssets.Remove(assetKey);
        }
    }
    
    /// <summary>
    /// 设置资源脏
    /// </summary>
    /// <param name="guid"></param>
    public static void SetDirty(string guid)
    {
        // Only settled states are marked: Synced, Ready and Failed become Dirty, and entries still
        // in flight keep their state. LoadAsset resyncs a Dirty entry the next time it is
        // requested.
        if (allAssets.ContainsKey(guid))
        {
            var status = allAssets[guid].Status;
            if (status == AssetStatus.Synced || status == AssetStatus.Ready || status == AssetStatus.Failed)
            {
                allAssets[guid].Status = AssetStatus.Dirty;
            }
        }
    }

    /// <summary>
    /// 获得资源属性
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static AssetAttribute GetAssetAttribute(string guid)
    {
        // Returns null when the guid is empty or unknown. SyncAssetDetails fills Attribute only
        // for assets that are not materials, so the result can also be null for a known guid.
        if (!string.IsNullOrEmpty(guid) && allAssets.ContainsKey(guid))
        {
            return allAssets[guid].Attribute;
        }

        return null;
    }

    /// <summary>
    /// 获取资源详细
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static AssetDetail GetAssetDetail(string guid)
    {
        // Returns the live registry entry, so changes made through it affect every later load of
        // that guid.
        if (!string.IsNullOrEmpty(guid) && allAssets.ContainsKey(guid))
        {
            return allAssets[guid];
        }

        return null;
    }

    /// <summary>
    /// 获取资源款式配置文件
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static StyleConfig GetAssetStyleConfig(string guid)
    {
        // The cast gives null when the stored config is another type, such as a material or paving
        // config, or when nothing has been loaded yet.
        if (!string.IsNullOrEmpty(guid) && allAssets.ContainsKey(guid))
        {
            return allAssets[guid].Config as StyleConfig;
        }

        return null;
    }

    /// <summary>
    /// 获取下载进度
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static float Progress(string guid)
    {
        // Returns 3 for a guid that is not in the registry and 2 for None or any status not listed
        // below. Both values lie above the 0 to 1 download range.
        if (!allAssets.ContainsKey(guid)) return 3;

        float progress = 2;
        AssetDetail detail = allAssets[guid];

        // Syncing and Synced report 0, and download states report the entry's own fraction, for
        // example 0.4 while Downloading. Loading, Failed and Ready all report 1, so a 1 alone does
        // not mean success.
        switch(detail.Status)
        {
            case AssetStatus.None:
                progress = 2;
                break;
            case AssetStatus.Syncing:
            case AssetStatus.Synced:
                progress = 0;
                break;
            case AssetStatus.StartDownload:
            case AssetStatus.Downloading:
                progress = detail.Progress;
                break;
            case AssetStatus.Loading:
            case AssetStatus.Failed:
            case AssetStatus.Ready:
                progress = 1;
                break;
            default:
                progress = 2;
                break;
        }

        return progress;
    }

    public static void GetAssetStyles(string guid, Action<List<AssetStyle>> assetStyles)
    {
        // For an unknown guid the callback is never called.
        if (!allAssets.ContainsKey(guid))
        {
            return;
        }

        // Styles are fetched once and cached on the entry. A failed request caches an empty list,
        // which counts as cached, so the request is not repeated for this entry.
        if (allAssets[guid].AssetStyles != null)
        {
            assetStyles(allAssets[guid].AssetStyles);
        }
        else
        {
             APIHelper.GetAssetStyles(guid, (result, status) =>
            {
                // The entry may have been unloaded while the request was in flight; in that case
                // the callback is not called.
                if (!allAssets.ContainsKey(guid))
                {
                    return;
                }
                
                if (status == HTTPStatus.Success)
                {
                    allAssets[guid].AssetStyles = result;
                }
                else
                {
                    allAssets[guid].AssetStyles = new List<AssetStyle>();
                }
                
                assetStyles(allAssets[guid].AssetStyles);
            });
        }
    }

    /// <summary>
    /// 资源是否为水电资源
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static bool IsHydropowerAsset(string guid)
    {
        if (!string.IsNullOrEmpty(guid) && allAssets.ContainsKey(guid))
        {
            // True when the asset's category id matches any category in
            // WebConfigHelper.HydropowerCategorys. A missing Attribute, as for materials, gives
            // false.
            return WebConfigHelper.HydropowerCategorys.Exists(m => allAssets[guid].Attribute != null && m.Id == allAssets[guid].Attribute.Category);
        }

        return false;
    }

    /// <summary>
    /// 加载墙材料
    /// </summary>
    /// <param name="group"></param>
    /// <param name="guid">材料id</param>
    /// <param name="progress">进度回调</param>
    /// <param name="content">返回材料材质球和贴图</param>
    public static void LoadMaterial(string group, string guid, Action<AssetStatus, float> progress, Action<MaterialConfig, Dictionary<string, Texture2D>> content)
    {
        // A material whose details are already being synced queues its load on that sync.
        if (allAssets.ContainsKey(guid) && allAssets[guid].Status == AssetStatus.Syncing)
        {
            LoadAsset<MaterialConfig>(group, guid, progress,
                () =>
                {
                    if (allAssets[guid].Status != AssetStatus.Failed)
                    {
                        content(allAssets[guid].Config as MaterialConfig, allAssets[guid].Textures);
                    }
                });
            return;
        }

        // For a new guid, SyncAssetDetail creates a Syncing entry and calls back once the details
        // arrive. For a known Synced, Ready or Dirty guid it calls back at once. A known Failed
        // guid gets no callback, so content is never called.
        SyncAssetDetail(new AssetItem {Id = guid, Flag = string.Empty}, detail =>
        {
            LoadAsset<MaterialConfig>(group, guid, progress,
                () =>
                {
                    // content is called only when the load did not fail; a Failed load produces no
                    // call at all.
                    if (allAssets[guid].Status != AssetStatus.Failed)
                    {
                        content(allAssets[guid].Config as MaterialConfig, allAssets[guid].Textures);
                    }
                });
        });
    }

    /// <summary>
    /// 加载多边形门窗
    /// </summary>
    /// <param name="group"></param>
    /// <param name="guid"></param>
    /// <param name="progress"></param>
    /// <param name="content"></param>
    public static void LoadPolygonAsset(string group, string guid, Action<AssetStatus, float> progress, Action<PolygonConfig> content)
    {
        // A plan's shape may not have been synced in this run (a reopened plan), so, as for a
        // material, its details are synced first.
        SyncAssetDetail(new AssetItem {Id = guid, Flag = string.Empty}, detail =>
        {
            // Follows the same sync-then-load pattern as LoadMaterial, counted under the caller's
            // group. Only a result that did not fail reaches content.
            LoadAsset<PolygonConfig>(group, guid, progress,
                () =>
                {
                    if (allAssets[guid].Status != AssetStatus.Failed)
                    {
                        content(allAssets[guid].Config as PolygonConfig);
                    }
                });
        });
    }
    
    /// <summary>
    /// 加载铺贴资源
    /// </summary>
    /// <param name="planId"></param>
    /// <param name="guid">铺贴资源id</param>
    /// <param name="progress">进度回调</param>
    /// <param name="content">返回款式配置文件</param>
    public static void LoadPavingAsset(string planId, string guid, Action<AssetStatus, float> progress, Action<UnityEngine.Object, PavingConfig> content)
    {
        // Unlike Load, an empty guid returns without calling content, and the guid must already be
        // in the registry for anything to happen.
        if (string.IsNullOrEmpty(guid)) return;

        LoadAsset<PavingConfig>(planId, guid, progress,
            () =>
            {
                if (allAssets[guid].Status != AssetStatus.Failed)
                {
                    // The main asset is passed back as loaded, not instantiated, together with the
                    // paving config.
                    UnityEngine.Object mainFBX = allAssets[guid].MainAsset;
                    PavingConfig pavingConfig = allAssets[guid].Config as PavingConfig;

                    content(mainFBX, pavingConfig);
                }
            });
    }

    /// <summary>
    /// Creates a paving asset record on the server through three chained requests. The thumbnail is
    /// uploaded first, then AddAsset sends the looked-up category, layer and library ids, then
    /// AddAssetStyle sends the encrypted config and the uploaded image link. Each step runs only
    /// when the previous one returned Success.
    /// </summary>
    public static void SubmitPavingAsset(string name, Texture2D thumb, string baseMap, string categoryAlias, string pavingStyle, Vector3 size, string[] members, PavingConfig config)
    {
        int libraryType = WebConfigHelper.GetLibraryTypeId(LibraryType.Paving);
        int assetTypeId = WebConfigHelper.GetAssetTypeId(AssetType.Paving);
        int attachLayerId = WebConfigHelper.GetAttachLayerId(AttachLayer.PT);
        int pavingTypeId = WebConfigHelper.GetOptionIdByAlias(pavingStyle);
        int categoryId = WebConfigHelper.GetCategoryByAlias(categoryAlias).Id;

        // Before any request is made, the config is serialized to JSON, encrypted with XXTEA under
        // StorageHelper.Key and turned into bytes with the platform default encoding.
        string configToString = JsonMapper.ToJson(config);
        string styleConfigText = XXTEA.NetEncrypt(configToString, StorageHelper.Key);
        byte[] styleConfig = System.Text.Encoding.Default.GetBytes(styleConfigText);

        APIHelper.DoWaiting();
        // The thumbnail is sent as JPEG at quality 90. DoWaiting is called before each of the
        // three requests.
        Lanvafen.MelvoVio.APIHelper.UploadFile(thumb.EncodeToJPG(90), "jpg", (address, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                APIHelper.DoWaiting();
                // Size is sent as text with three decimals, for example (1.2, 0.5, 3) becomes
                // "(1.200, 0.500, 3.000)". The new record's Guid is what links the style to it.
                APIHelper.AddAsset(string.Empty, categoryId, string.Empty, 0, string.Empty, size.ToString("F3"), Vector3.zero.ToString(), baseMap, 0,attachLayerId, string.Empty, libraryType, (assetRecordId, status2) =>
                {
                    if (status2 == HTTPStatus.Success)
                    {
                        APIHelper.DoWaiting();
                        // The paving style option id goes in the attributes slot, and member ids
                        // are joined with underscores, for example {"a","b"} gives "a_b".
                        APIHelper.AddAssetStyle(string.Empty, string.Empty, string.Empty, pavingTypeId.ToString(), name, address.Link,
                            string.Empty, styleConfig, assetRecordId.Guid, assetTypeId, 0,
                            string.Join("_", members), string.Empty, size.ToString("F3"), (recordId, status3) =>
                            {
                                
                            });
                    }
                });
            }
        });
    }

    /// <summary>
    /// Runs the same three-step upload chain as SubmitPavingAsset for a group of goods. The caller
    /// supplies the category, tags, explanation, attributes and attach layer, and an access level
    /// is sent as well.
    /// </summary>
    public static void SubmitGroupAsset(string name, Texture2D thumb, string explain, int categoryId, string tagIds, AssetAccessLevel assetAccess, AttachLayer attachLayer, string attributes, Vector3 size, string[] members, GroupConfig config)
    {
        int accessLevel;
        int allowcopy;
        int libraryType = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
        int assetTypeId = WebConfigHelper.GetAssetTypeId(AssetType.Group);
        int attachLayerId = WebConfigHelper.GetAttachLayerId(attachLayer);

        // Public maps to access level 2 without copy permission, Copyable to level 2 with
        // allowcopy 2, and any other value to 0 and 0.
        if (assetAccess == AssetAccessLevel.Public)
        {
            accessLevel = 2;
            allowcopy = 0;
        }
        else if (assetAccess == AssetAccessLevel.Copyable)
        {
            accessLevel = 2;
            allowcopy = 2;
        }
        else
        {
            accessLevel = 0;
            allowcopy = 0;
        }

        string configToString = JsonMapper.ToJson(config);
        string styleConfigText = XXTEA.NetEncrypt(configToString, StorageHelper.Key);
        byte[] styleConfig = System.Text.Encoding.Default.GetBytes(styleConfigText);

        APIHelper.DoWaiting();
        Lanvafen.MelvoVio.APIHelper.UploadFile(thumb.EncodeToJPG(90), "jpg", (address, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                APIHelper.DoWaiting();
                // Unlike the paving path, the base map is empty, while the tags, access level and
                // copy flag are filled in.
                APIHelper.AddAsset(string.Empty, categoryId, tagIds, accessLevel, string.Empty, size.ToString("F3"), Vector3.zero.ToString(), string.Empty, allowcopy, attachLayerId, string.Empty, libraryType, (assetRecordId, status2) =>
                {
                    if (status2 == HTTPStatus.Success)
                    {
                        APIHelper.DoWaiting();
                        APIHelper.AddAssetStyle(string.Empty, string.Empty, string.Empty, attributes, name, address.Link,
                            explain, styleConfig, assetRecordId.Guid, assetTypeId, 0,
                            string.Join("_", members), string.Empty, size.ToString("F3"), (recordId, status3) =>
                            {
                                
                            });
                    }
                });
            }
        });
    }

    #region 加载资源

    /// <summary>
    /// 加载资源及资源资源组合
    /// </summary>
    /// <param name="group"></param>
    /// <param name="guid"></param>
    /// <param name="progress"></param>
    /// <param name="success"></param>
    /// <typeparam name="T"></typeparam>
    private static void LoadAsset<T>(string group, string guid, Action<AssetStatus, float> progress, Action success) where T : new()
    {
        // This is the load step shared by every public loader. A guid absent from allAssets does
        // nothing, so callers must sync it first. Whatever the status, one reference is added for
        // the group at the end, and UnLoad later takes it back.
        if (string.IsNullOrEmpty(guid))
        {
            return;
        }

        if (allAssets.ContainsKey(guid))
        {
            AssetDetail detail = allAssets[guid];

            // Ready and Failed entries answer at once, with progress 1 or 0. The success callback
            // is called in both cases, and callers read Status to tell them apart.
            if (detail.Status == AssetStatus.Ready)
            {
                progress(detail.Status, 1);
                success();
            }
            else if (detail.Status == AssetStatus.Failed)
            {
                progress(detail.Status, 0);
                success();
            }
            else if (detail.Status == AssetStatus.Synced)
            {
                // The details are already present, so the callbacks are queued on the entry and
                // the download starts now.
                detail.Register(progress, success);
                DownloadAsset<T>(detail);
            }
            else if (detail.Status == AssetStatus.Syncing)
            {
                detail.Register(progress, success);
                // DetailSynced is assigned, not added to. Several loads during one sync therefore
                // leave a single handler that starts one download, and every load's callbacks are
                // already registered on the entry.
                detail.DetailSynced = () =>
                {
                    DownloadAsset<T>(detail);
                };
            }
            else if (detail.Status == AssetStatus.Dirty)
            {
                // The stale entry is parked in dirtyAssets and replaced. SyncAssetDetails adds the
                // new Syncing entry synchronously, before its request goes out, so the lookup just
                // below finds it. The download then starts from DetailSynced once the fresh
                // details arrive.
                dirtyAssets.Add(allAssets[guid]);
                allAssets.Remove(guid);

                SyncAssetDetail(new AssetItem {Id = guid, Flag = string.Empty}, (result) => {});

                detail = allAssets[guid];
                detail.Register(progress, success);
                detail.DetailSynced = () =>
                {
                    DownloadAsset<T>(detail);
                };
            }
            else
            {
                // StartDownload, Downloading, Loading and None entries only queue the callbacks. A
                // Downloading entry first reports its current fraction to the new caller as
                // StartDownload.
                if (detail.Status == AssetStatus.Downloading)
                {
                    progress(AssetStatus.StartDownload, detail.Progress);
                }

                detail.Register(progress, success);
            }

            // References are counted per group: two loads under the same plan give Groups[plan] =
            // 2, and two UnLoad calls are needed to release them.
            if (!detail.Groups.ContainsKey(group))
            {
                detail.Groups.Add(group, 0);
            }

            detail.Groups[group]++;
        }
    }

    private static void DownloadAsset<T>(AssetDetail detail) where T : new()
    {
        // Only the style's own config is requested, keyed by its style id, so Init waits for
        // exactly one config.
        Dictionary<string, string> configFiles = new Dictionary<string, string>() {{detail.Detail.Id, detail.Detail.Config}};

        List<BundleInfo> bundles = new List<BundleInfo>();
        // Bundles are de-duplicated by Guid, so the same file is requested and counted only once.
        foreach (var bundle in detail.Detail.Files)
        {
            if (!bundles.Exists(m => m.Guid == bundle.Guid))
            {
                bundles.Add(bundle);
            }
        }

        detail.Update(AssetStatus.StartDownload, detail.Progress);
        // The coroutine runs on the MiniMonoBehaviour singleton, and its handle is kept on the
        // entry. Init's progress is forwarded through Update. On completion, the loaded objects
        // and this style's config are stored, then the entry becomes Ready and its callbacks are
        // run and cleared.
        detail.Coroutine = MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Init<T>(detail.Detail.Id, configFiles, detail.Detail.MasterFile, bundles,
            delegate(AssetStatus assetStauts, float assetProgress)
            {
                detail.Update(assetStauts, assetProgress);
            },
            delegate(UnityEngine.Object mainAsset, Dictionary<string, AssetConfig> configs, Dictionary<string, Texture2D> textures, Dictionary<string, int> texturetypes)
            {
                detail.MainAsset = mainAsset;
                detail.Textures = textures;
                detail.TexturesTypes = texturetypes;

                if (configs.ContainsKey(detail.Detail.Id))
                {
                    detail.Config = configs[detail.Detail.Id];
                }

                detail.Update(AssetStatus.Ready, 1);
                detail.Success();
                detail.ClearRegister();
            }));
    }

    /// <summary>
    /// Coroutine that requests every bundle and fetches configs from local storage or the server.
    /// It waits for all bundles to download while reporting size-weighted progress, then loads the
    /// main asset and any textures and hands them to onAssets. group is passed through to
    /// AssetBundleManager; DownloadAsset supplies the style id.
    /// </summary>
    public static IEnumerator Init<T>(string group, Dictionary<string, string> configs, BundleInfo mainBundle,
        List<BundleInfo> bundles, Action<AssetStatus, float> onProgress,
        Action<UnityEngine.Object, Dictionary<string, AssetConfig>, Dictionary<string, Texture2D>, Dictionary<string, int>> onAssets) where T : new()
    {
        AssetBundleRef masterFile = null;
        List<AssetBundleRef> assetBundleRefs = new List<AssetBundleRef>();

        float totalSize = 0;

        if (mainBundle != null && !string.IsNullOrEmpty(mainBundle.Path))
        {
            // A size of 0 is raised to 0.01, so every bundle carries weight in the progress sum
            // and totalSize is never zero when at least one bundle exists.
            mainBundle.Size = mainBundle.Size == 0 ? 0.01f : mainBundle.Size;
            masterFile = AssetBundleManager.Request(mainBundle.Path, group);
            masterFile.size = mainBundle.Size;
            masterFile.path = mainBundle.Path;
            masterFile.guid = mainBundle.Guid;
            masterFile.type = mainBundle.Type;
            // The main bundle is also placed in assetBundleRefs, so it counts toward progress and
            // is also tried as a texture below.
            assetBundleRefs.Add(masterFile);

            totalSize = masterFile.size;
        }

        foreach (var bundle in bundles)
        {
            bundle.Size = bundle.Size == 0 ? 0.01f : bundle.Size;
            
            AssetBundleRef assetBundleRef = AssetBundleManager.Request(bundle.Path, group);
            assetBundleRef.size = bundle.Size;
            assetBundleRef.path = bundle.Path;
            assetBundleRef.guid = bundle.Guid;
            assetBundleRef.type = bundle.Type;
            assetBundleRefs.Add(assetBundleRef);

            totalSize += bundle.Size;
        }

        int count = 0;
        float progress = 0;
        float downloadedSize = 0;
        // This download's full total is added to the shared overall request at once.
        requestedSize += totalSize;

        Dictionary<string, AssetConfig> configPairs = new Dictionary<string, AssetConfig>();
        foreach (var config in configs)
        {
            string styleId = config.Key;
            string configName = config.Value;

            if (!string.IsNullOrEmpty(configName))
            {
                // A local copy read through StorageHelper is used when present. Otherwise the
                // config is fetched from the server and saved only on Success. Whatever the server
                // returned is added even on failure, so the entry may be null.
                AssetConfig localObject = StorageHelper.Read<T>(configName, true) as AssetConfig;
                if (localObject != null)
                {
                    configPairs.Add(styleId, localObject);
                    count++;
                }
                else
                {
                    APIHelper.GetAssetConfig<T>(styleId, (result, status) =>
                    {
                        if (status == HTTPStatus.Success)
                        {
                            StorageHelper.Save(result, configName);
                        }

                        configPairs.Add(styleId, result as AssetConfig);
                        count++;
                    });
                }
            }
            else
            {
                // A style with no config name still counts as done, so the final wait can finish.
                count++;
            }
        }

        // With no bundles at all, the wait loop is skipped rather than dividing by zero.
        if (totalSize == 0) progress = 1f;
        float lastSize = 0;

        // Each frame the downloaded amount is recomputed as the sum of progress times size, and
        // only the change since the last frame is added to completedSize. Example: sizes 2 and 6
        // at progress 1 and 0.5 give 2 + 3 = 5 of 8, a fraction of 0.625. The loop ends only when
        // the fraction equals exactly 1.
        while (progress != 1f)
        {
            lastSize = downloadedSize;

            downloadedSize = 0;
            foreach (AssetBundleRef bundle in assetBundleRefs)
            {
                downloadedSize += bundle.progress * bundle.size;
            }

            completedSize += downloadedSize - lastSize;

            progress = downloadedSize / totalSize;

            onProgress(AssetStatus.Downloading, progress);
            yield return null;
        }

        // Once all bundles are downloaded, Loading is reported with a fraction of 0.
        onProgress(AssetStatus.Loading, 0);

        UnityEngine.Object mainAsset = null;

        // Either the main asset load or the skip when there is no main bundle adds exactly one to
        // count.
        if (masterFile != null)
        {
            AssetBundleManager.LoadMainAsset(masterFile.path, group, assetObject =>
            {
                mainAsset = assetObject;
                count++;
            }, false);
        }
        else
        {
            count++;
        }

        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        Dictionary<string, int> textureTypes = new Dictionary<string, int>();
        // Each bundle, the main one included, is tried as a Texture2D. Found textures are keyed by
        // bundle guid and stored with the bundle's type. Every callback adds one to count, whether
        // or not a texture came back.
        for (int i = 0; i < assetBundleRefs.Count; i++)
        {
            AssetBundleRef assetBundleRef = assetBundleRefs[i];
            AssetBundleManager.LoadAsset<Texture2D>(assetBundleRef.path, group, assetObject =>
            {
                if (assetObject)
                {
                    textures[assetBundleRef.guid] = assetObject;
                    textureTypes[assetBundleRef.guid] = assetBundleRef.type;
                }

                count++;
            }, false);
        }

        // Waits for one count per bundle, one per config and one for the main asset. Example: a
        // main bundle plus two others and one config need 3 + 1 + 1 = 5.
        while (count != assetBundleRefs.Count + configs.Count + 1)
        {
            yield return null;
        }

        onAssets(mainAsset, configPairs, textures,textureTypes);
    }
    

    /// <summary>
    /// Single-item form of SyncAssetDetails. The callback runs only when the batch reports back and
    /// the entry is still registered, and it also runs after a failed sync, with the Failed entry.
    /// A guid that is already Syncing or Failed gets no report, so the callback does not run.
    /// </summary>
    public static void SyncAssetDetail(AssetItem item, Action<AssetDetail> asset)
    {
        List<AssetSubItem> items = new List<AssetSubItem> {new AssetSubItem {Id = item.Id, Flag = item.Flag}};

        SyncAssetDetails(items, (success) =>
        {
             if (allAssets.ContainsKey(item.Id) && allAssets[item.Id] != null)
             {
                 asset(allAssets[item.Id]);
             }
        });
    }
    
    /// <summary>
    /// Creates a Syncing entry for each unknown guid and requests all their details in one batch;
    /// guids already known are not requested again. When nothing is new, success is called at once
    /// if no item is Syncing or Failed, and never otherwise. When something is new, success is
    /// called after the batch and any member batches settle.
    /// </summary>
    public static void SyncAssetDetails(List<AssetSubItem> items, Action<bool> success)
    {
        List<string> guids = new List<string>();
        bool haveSyncing = false;

        foreach (var item in items)
        {
            AssetDetail detail;
            string guid = item.Id;

            if (!allAssets.ContainsKey(guid))
            {
                detail = new AssetDetail();
                detail.Update(AssetStatus.Syncing, 0);
                detail.Groups = new Dictionary<string, int>();
                allAssets.Add(guid, detail);

                guids.Add(guid);
            }
            else if (allAssets[guid].Status == AssetStatus.Syncing || allAssets[guid].Status == AssetStatus.Failed)
            {
                haveSyncing = true;
            }
        }

        if (guids.Count > 0)
        {
            // Guids are sent comma-separated, for example ["a","b"] becomes "a,b".
            APIHelper.GetAssetStyleDetails(string.Join(",", guids), (result, status) =>
            {
                // A null result marks every requested guid as Failed. The status is set first, so
                // their queued callbacks see Failed. Unloaded guids are skipped.
                if (result == null)
                {
                    foreach (string errorGuid in guids)
                    {
                        if (!allAssets.ContainsKey(errorGuid))
                        {
                            continue;
                        }
                        
                        AssetDetail detail = allAssets[errorGuid];
                        detail.Update(AssetStatus.Failed, 0);
                        detail.Success();
                        detail.ClearRegister();
                    }

                    success(false);
                }
                else
                {
                    List<AssetSubItem> subItems = new List<AssetSubItem>();

                    foreach (AssetStyleDetail assetDetail in result)
                    {
                        // Each returned id is struck from guids, so whatever remains afterwards
                        // was requested but not returned.
                        guids.Remove(assetDetail.Id);

                        if (!allAssets.ContainsKey(assetDetail.Id))
                        {
                            continue;
                        }
                        
                        AssetDetail detail = allAssets[assetDetail.Id];
                        detail.Detail = assetDetail;
                        AssetType assetType = WebConfigHelper.GetAssetType(detail.Detail.Type);
                        // Materials get no AssetAttribute; every other asset type gets one built
                        // from the details.
                        if (assetType != AssetType.Material)
                        {
                            AttachLayer layer = WebConfigHelper.GetAttachLayer(detail.Detail.LayerId);

                            Vector3 size = IVector3.Parse(detail.Detail.Size);
                            // For MD and CK layers the size is stored with x no larger than y.
                            // Example: (2.000, 0.900, 0.100) becomes (0.900, 2.000, 0.100), and
                            // the swapped text is written back into the details.
                            if (layer == AttachLayer.MD || layer == AttachLayer.CK)
                            {
                                if (size.x > size.y)
                                {
                                    float x = size.x;
                                    float y = size.y;

                                    size.x = y;
                                    size.y = x;

                                    detail.Detail.Size = size.ToString("F3");
                                }
                            }

                            // ResType is cast from 1 for Texture assets and from 11 for all other
                            // types.
                            AssetAttribute attribute = new AssetAttribute
                            {
                                Id = assetDetail.Id,
                                Name = detail.Detail.Name,
                                Layer = layer,
                                Size = size,
                                ResType = (ResType)(assetType == AssetType.Texture ? 1 : 11),
                                Category = detail.Detail.Category,
                                CategoryAlias = WebConfigHelper.GetCategoryAlias(detail.Detail.Category),
                                AssetType = assetType,
                                AssetAttributes = detail.Detail.AssetAttributes,
                                StyleAttributes = detail.Detail.StyleAttributes
                            };
                            detail.Attribute = attribute;
                        }

                        // The status becomes Synced before DetailSynced runs, so a download
                        // started from that handler finds the details already in place.
                        detail.Update(AssetStatus.Synced, 1);
                        detail.DetailSynced?.Invoke();

                        // Member styles are collected here and synced in a follow-up batch after
                        // this one, recursively.
                        if (assetDetail.Members.Count > 0)
                        {
                            subItems.AddRange(assetDetail.Members);
                            detail.Members = assetDetail.Members;
                        }
                    }

                    // Ids that were asked for but are missing from the result are set to Failed,
                    // their queued callbacks are run and cleared, and each one is logged.
                    foreach (string errorGuid in guids)
                    {
                        allAssets[errorGuid].Update(AssetStatus.Failed, 0);
                        allAssets[errorGuid].Success();
                        allAssets[errorGuid].ClearRegister();

                        Debug.LogError("款式丢失：" + errorGuid);
                    }

                    // The caller's success callback is handed to the member batch, so that batch
                    // reports the outcome instead of this level.
                    if (subItems.Count > 0)
                    {
                        SyncAssetDetails(subItems, success);
                    }
                    else
                    {
                        success(true);
                    }
                }
            });
        }
        else if (!haveSyncing)
        {
            success(true);
        }
    }

    #endregion

    #region 实例化对象

    /// <summary>
    /// Chooses how to turn a loaded entry into a result. With a config, a GameObject main asset is
    /// instantiated and styled, a Texture asset becomes a new material, and a RawAsset or Paving
    /// asset is handed back as loaded. Without a config, RawAsset and Paving pass straight through
    /// and anything else takes the legacy path. A configured asset that matches none of these cases
    /// gives null.
    /// </summary>
    private static void InstantiateObject(AssetDetail assetDetail, Action<UnityEngine.Object> content)
    {
        UnityEngine.Object mainAsset = assetDetail.MainAsset;
        UnityEngine.Object instantiatedObject = null;

        try
        {
            if (assetDetail.Config != null)
            {
                if (mainAsset && mainAsset.GetType() == typeof(GameObject))
                {
                    // 获得模型引用的材质
                    ModelEditHelper.GetTextureByMaterial(mainAsset as GameObject, assetDetail.Textures);
                    // GetTextureByMaterial is given the model and the entry's textures before
                    // instantiation. The StyleConfig version then selects the old or the new
                    // build.
                    instantiatedObject = InstantiateObject(mainAsset as GameObject, assetDetail.Detail, assetDetail.Config as StyleConfig, assetDetail.Textures);
                }
                else if (assetDetail.Attribute.AssetType == AssetType.Texture)
                {
                    instantiatedObject = InstantiateMaterial(assetDetail.Config as StyleConfig, assetDetail.Textures);
                }
                else if (assetDetail.Attribute.AssetType == AssetType.RawAsset || assetDetail.Attribute.AssetType == AssetType.Paving)
                {
                    instantiatedObject = mainAsset;
                }
            }
            else if (assetDetail.Attribute.AssetType == AssetType.RawAsset || assetDetail.Attribute.AssetType == AssetType.Paving)
            {
                instantiatedObject = mainAsset;
            }
            else
            {
                instantiatedObject = InstantiateLegacyObject(mainAsset);
            }

            content(instantiatedObject);
        }
        catch (Exception e)
        {
            // new GameObject() names its object "New Game Object", so this destroys one such
            // root-level object left by a build that threw. The caller then gets null and the
            // exception is logged.
            UnityEngine.Object.DestroyImmediate(GameObject.Find("/New Game Object"));
            content(null);
            Debug.LogException(e);
        }
    }
    
    /// <summary>
    /// Builds a material from the last entry in the style's material list: its shader is found by
    /// name, and SetMaterialInfo applies the settings and textures. An empty list throws, and
    /// InstantiateObject catches that and returns null.
    /// </summary>
    private static Material InstantiateMaterial(StyleConfig styleConfig, Dictionary<string, Texture2D> onAssets)
    {
        string aa = JsonMapper.ToJson(styleConfig.Materials);
        Material material = new Material(Shader.Find(styleConfig.Materials[styleConfig.Materials.Count - 1].ShaderName));
        ModelEditHelper.SetMaterialInfo(material, styleConfig.Materials[styleConfig.Materials.Count - 1], onAssets);
        return material;
    }

    private static GameObject InstantiateObject(GameObject masterObj, AssetStyleDetail styleDetail, StyleConfig styleConfig,
        Dictionary<string, Texture2D> onAssets)
    {
        // Short versions below 3 use the old build and all others the new one; for example, a
        // short version of 2.5 goes to OldInfoInstantiateObj.
        float Content = HousePlanHelper.ShortVersion(styleConfig.Version);
        if (Content < 3)
            return OldInfoInstantiateObj(masterObj, styleDetail, styleConfig, onAssets);
        else
            return NewInfoInstantiateObj(masterObj, styleDetail, styleConfig, onAssets);
    }

    /// <summary>
    /// Builds the object for older configs. It instantiates and orients the model, restyles
    /// materials by name, scales it to the catalogue size and may merge meshes. It then centres and
    /// offsets the model by attach layer and wraps it in an outer object rotated -90 degrees on X,
    /// handling lights and extra elements.
    /// </summary>
    private static GameObject OldInfoInstantiateObj(GameObject masterObj, AssetStyleDetail styleDetail, StyleConfig styleConfig,
        Dictionary<string, Texture2D> onAssets)
    {
        GameObject getObject = new GameObject();
        getObject.transform.eulerAngles = new Vector3(-90f, 0, 0);

        GameObject gameObject = UnityEngine.Object.Instantiate(masterObj);
        gameObject.transform.position = Vector3.zero;

        // With a single renderer, the model goes under the wrapper and the wrapper takes the style
        // angle. Otherwise the model takes the angle itself before being parented, and it keeps
        // that world rotation.
        if (gameObject.GetComponentsInChildren<Renderer>().Length == 1)
        {
            gameObject.transform.parent = getObject.transform;
            getObject.transform.eulerAngles = IVector3.Parse(styleDetail.Angle);
        }
        else
        {
            gameObject.transform.eulerAngles = IVector3.Parse(styleDetail.Angle);
            gameObject.transform.parent = getObject.transform;
        }

        SkinnedMeshRenderer[] arr = gameObject.transform.GetComponentsInChildren<SkinnedMeshRenderer>();//获取Material材质组

        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].updateWhenOffscreen = true;//模型不可见时执行动态骨骼动画
        }

        // Materials come from renderer.materials, so they are per-renderer instances whose names
        // end in " (Instance)". The name matching below relies on that suffix.
        List<Material> materials = GetMaterials(gameObject);

        foreach (var item in materials)
        {
            foreach (MaterialConfig material in styleConfig.Materials)
            {
                if (material.MeshInfo == null)
                {

                    Debug.LogError("config.MeshInfo为空！");

                    continue;
                }
                // A material config applies to an instance named after one of its mesh entries,
                // after a mesh entry plus "Mat", or after the config's own Name. A config with
                // null MeshInfo is logged and skipped, including its Name match.
                foreach (string meshInfo in material.MeshInfo)
                {
                    if (item.name.Equals(meshInfo + " (Instance)"))
                    {
                        ModelEditHelper.SetMaterialInfo(item, material, onAssets);
                    }

                    if (item.name.Equals(meshInfo + "Mat (Instance)"))
                    {
                        ModelEditHelper.SetMaterialInfo(item, material, onAssets);
                    }
                }

                if (item.name.Equals(material.Name + " (Instance)"))
                {
                    ModelEditHelper.SetMaterialInfo(item, material, onAssets);
                }
            }
        }

        // 设置模型大小
        Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id == styleDetail.Category);
        // The layer comes from the style's category, as a name string, whereas the new build reads
        // it from LayerId.
        string layerName = WebConfigHelper.GetAttachLayer(category);
        Bounds boundsCurrentSize = CombineMeshes.GetBounds(gameObject);
        Vector3 vector3 = IVector3.Parse(styleDetail.Size);
        float scale = 0;
        // Scale maps the model's measured width to the catalogue size times 0.01, and MD and CK
        // measure along z. Example: a size x of 120 over a bounds width of 2.4 gives 120 / 2.4 *
        // 0.01 = 0.5.
        if (layerName.Equals("MD") || layerName.Equals("CK"))
        {
            scale = (vector3.x / boundsCurrentSize.size.z) * 0.01f;
        }
        else
        {
            scale = (vector3.x / boundsCurrentSize.size.x) * 0.01f;
        }
        // The scale goes on the same object that took the angle above.
        if (gameObject.GetComponentsInChildren<Renderer>().Length == 1)
        {
            getObject.transform.localScale = Vector3.one * scale;
        }
        else
        {
            gameObject.transform.localScale = Vector3.one * scale;
        }

        var t = false;
        GameObject ObjCombine = null;
        MeshFilter[] ms = gameObject.GetComponentsInChildren<MeshFilter>();
        List<MeshFilter> list = new List<MeshFilter>();

        // Mesh filters whose x, y and z angles, truncated to whole degrees, are all in
        // specialAngle are left out; all other filters are combined.
        foreach (MeshFilter m in ms)
        {
            if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.x))
            {
                if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.y))
                {
                    if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.z))
                        continue;
                }
            }
            list.Add(m);
        }

        // Only a model with children and at least one eligible filter is merged. t is true only
        // when no Animation is found, and the original filters are hidden behind the combined
        // mesh.
        if (list.Count != 0 && gameObject.transform.childCount != 0)
        {
            if (gameObject.GetComponentInChildren<Animation>() == null)
            {
                t = true;
            }

            ObjCombine = CombineMeshes.CombineSpecialMesh(list, gameObject, t);
            ObjCombine.transform.localScale = Vector3.one;
            foreach (MeshFilter item in list)
            {
                item.gameObject.SetActive(false);
            }
        }

        // The model is centred on its bounds and then shifted by half the wrapper's size: along +z
        // for QM and CL, down y for DD, and up y otherwise. Example: a wrapper 1.0 tall on another
        // layer gives an offset of (0, 0.5, 0).
        Bounds boundsPivotOffset = CombineMeshes.GetBounds(getObject); //获取模型的Bounds  
        Bounds boundsModel = CombineMeshes.GetBounds(gameObject); //获取模型的Bounds  
        gameObject.transform.position -= boundsModel.center;

        Vector3 offset = Vector3.zero;
        if (layerName.Equals("QM") || layerName.Equals("CL"))
        {
            offset = new Vector3(0, 0, boundsPivotOffset.size.z / 2);
        }
        else if (layerName.Equals("DD"))
        {
            offset = new Vector3(0, -boundsPivotOffset.size.y / 2, 0);
        }
        else
        {
            offset = new Vector3(0, boundsPivotOffset.size.y / 2, 0);
        }

        gameObject.transform.position += offset;

        GameObject getAddObject = getObject;

        // The outer object, rotated -90 degrees on X, is the one returned.
        GameObject obj = new GameObject();
        obj.transform.eulerAngles = new Vector3(-90f, 0, 0);
        getObject.transform.parent = obj.transform;
        getAddObject = obj;

        // DataReduction2 produces extra objects from the config. If any of them carries a Light,
        // shadow casting is turned off on the model's mesh renderers. Their box colliders are
        // removed, and they receive the same offset as the model.
        List<GameObject> list1 = ElementDataReduction.DataReduction2(styleConfig, getAddObject);
        LightingHandle(getAddObject);

        if (list1 != null)
        {
            foreach (var type in list1)
            {
                if (type.GetComponent<Light>() != null)
                {
                    MeshRenderer[] meshRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
                    foreach (var item in meshRenderer)
                    {
                        item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    }

                    break;
                }
            }
        }

        if (list1 != null)
        {
            foreach (var type in list1)
            {
                BoxCollider box = type.GetComponent<BoxCollider>();
                if (box)
                {
                    UnityEngine.Object.DestroyImmediate(box);
                }
            }
        }

        if (list1 != null)
        {
            foreach (var item in list1)
            {
                item.transform.position += offset;
            }
        }
        
        // t is false when an Animation was found or no merge ran. In that case the merged copy is
        // discarded and the original filters are shown again.
        if (!t)
        {
            UnityEngine.Object.Destroy(ObjCombine);
            foreach (var item in list)
            {
                item.gameObject.SetActive(true);
            }
        }
        
        GameObject result = getAddObject;

        return result;
    }

    /// <summary>
    /// Builds the object for configs with short version 3 and above. It differs from the old build
    /// in several ways: scales are made positive, and materials with Hidden shaders are skipped.
    /// Scale always goes on the wrapper and is measured on it, the layer comes from the style's
    /// LayerId, and lights are not regrouped.
    /// </summary>
    private static GameObject NewInfoInstantiateObj(GameObject masterObj, AssetStyleDetail styleDetail, StyleConfig styleConfig,Dictionary<string, Texture2D> onAssets)
    {
        GameObject getObject = new GameObject();
        getObject.transform.eulerAngles = Vector3.zero;

        GameObject gameObject = UnityEngine.Object.Instantiate(masterObj);//实例化对象
        gameObject.transform.parent = getObject.transform;

        gameObject.transform.position = Vector3.zero;
        // Negative scale components are made positive, so a mirrored model is shown unmirrored;
        // for example, (-1, 1, 1) becomes (1, 1, 1).
        gameObject.transform.localScale = new Vector3(Math.Abs(gameObject.transform.localScale.x),
            Math.Abs(gameObject.transform.localScale.y),
            Math.Abs(gameObject.transform.localScale.z));
        getObject.transform.eulerAngles = IVector3.Parse(styleDetail.Angle);

        SkinnedMeshRenderer[] arr = gameObject.transform.GetComponentsInChildren<SkinnedMeshRenderer>();//获取Material材质组

        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].updateWhenOffscreen = true;//模型不可见时执行动态骨骼动画
        }

        List<Material> materials = GetMaterials(gameObject);

        foreach (var item in materials)
        {
            // Materials whose shader name contains "Hidden" are not restyled.
            if (item.shader.name.Contains("Hidden"))
                continue;
            foreach (MaterialConfig material in styleConfig.Materials)
            {

                if (material.MeshInfo == null)
                {

                    Debug.LogError("config.MeshInfo为空！");
                    continue;
                }
                foreach (string meshInfo in material.MeshInfo)
                {
                    if (item.name.Equals(meshInfo + " (Instance)"))
                    {
                        ModelEditHelper.SetMaterialInfo(item, material, onAssets);
                    }
                }

                if (item.name.Equals(material.Name + " (Instance)"))
                {
                    ModelEditHelper.SetMaterialInfo(item, material, onAssets);
                }
            }
        }

        var t = false;
        GameObject ObjCombine = null;
        MeshFilter[] ms = gameObject.GetComponentsInChildren<MeshFilter>();
        List<MeshFilter> list = new List<MeshFilter>();

        foreach (MeshFilter m in ms)
        {
            if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.x))
            {
                if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.y))
                {
                    if (UploadModelManager.Instance.specialAngle.Contains((int)m.transform.eulerAngles.z))
                        continue;
                }
            }
            list.Add(m);
        }

        if (list.Count != 0 && gameObject.transform.childCount != 0)
        {
            if (gameObject.GetComponentInChildren<Animation>() == null)
            {
                t = true;
            }

            ObjCombine = CombineMeshes.CombineSpecialMesh(list, gameObject, t);
            ObjCombine.transform.localScale = Vector3.one;
            foreach (MeshFilter item in list)
            {
                item.gameObject.SetActive(false);
            }
        }

        // Bounds are measured on the wrapper after any merge, with its angle applied. The scale
        // formula is the same as in the old build.
        Bounds boundsCurrentSize = CombineMeshes.GetBounds(getObject.gameObject); //获取模型的Bounds 

        Vector3 vector3 = IVector3.Parse(styleDetail.Size);
        float scale = 0;


        AttachLayer layerName = WebConfigHelper.GetAttachLayer(styleDetail.LayerId);
        if (layerName.Equals(AttachLayer.MD) || layerName.Equals(AttachLayer.CK))
        {
            scale = (vector3.x / boundsCurrentSize.size.z) * 0.01f;
        }
        else
        {
            scale = (vector3.x / boundsCurrentSize.size.x) * 0.01f;
        }

        getObject.transform.localScale = Vector3.one * scale;
        // The angle is set again after scaling, before the bounds used for the offset are
        // measured.
        getObject.transform.eulerAngles = IVector3.Parse(styleDetail.Angle);


        Bounds boundsPivotOffset = CombineMeshes.GetBounds(getObject); //获取模型的Bounds
        Bounds boundsModel = CombineMeshes.GetBounds(gameObject); //获取模型的Bounds
        gameObject.transform.position -= boundsModel.center;

        Vector3 offset = Vector3.zero;
        if (layerName.Equals(AttachLayer.QM) || layerName.Equals(AttachLayer.CL))
        {
            offset = new Vector3(0, 0, boundsPivotOffset.size.z / 2);
        }
        else if (layerName.Equals(AttachLayer.DD))
        {
            offset = new Vector3(0, -boundsPivotOffset.size.y / 2, 0);
        }
        else
        {
            offset = new Vector3(0, boundsPivotOffset.size.y / 2, 0);
        }

        gameObject.transform.position += offset;

        GameObject obj = new GameObject();
        obj.transform.eulerAngles = new Vector3(-90f, 0, 0);
        getObject.transform.parent = obj.transform;

        // Here DataReduction2 receives the inner wrapper rather than the outer object.
        List<GameObject> list1 = ElementDataReduction.DataReduction2(styleConfig, getObject);

        if (list1 != null)
        {
            foreach (var type in list1)
            {
                if (type.GetComponent<Light>() != null)
                {
                    MeshRenderer[] meshRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
                    foreach (var item in meshRenderer)
                    {
                        item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    }

                    break;
                }
            }
        }

        if (list1 != null)
        {
            foreach (var type in list1)
            {
                BoxCollider box = type.GetComponent<BoxCollider>();
                if (box)
                {
                    UnityEngine.Object.DestroyImmediate(box);
                }
            }
        }
      
        if (list1 != null)
        {
            foreach (var item in list1)
            {
                item.transform.position += offset;
            }
        }
       
        if (!t)
        {
            UnityEngine.Object.Destroy(ObjCombine);
            foreach (var item in list)
            {
                item.gameObject.SetActive(true);
            }
        }

        // Returns the outer object, rotated -90 degrees on X, which holds the wrapper and the
        // model.
        return obj;
    }
    
    /// <summary>
    /// Collects material instances from mesh renderers first, then from skinned ones. Reading
    /// materials gives each renderer its own instances.
    /// </summary>
    private static List<Material> GetMaterials(GameObject model)
    {
        MeshRenderer[] renderers = model.GetComponentsInChildren<MeshRenderer>(); //修改贴图
        List<Material> materials = new List<Material>();
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] mats = renderers[i].materials;
            foreach (Material em in mats)
            {
                materials.Add(em);
            }
        }

        SkinnedMeshRenderer[] renderers1 = model.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renderers1.Length; i++)
        {
            Material[] mats = renderers1[i].materials;
            foreach (Material em in mats)
            {
                materials.Add(em);
            }
        }

        return materials;
    }

    /// <summary>
    /// Handles assets without a config. A Material is copied and re-shaded, and a Texture2D becomes
    /// a new Standard material that uses it as the main texture. Anything else is instantiated as a
    /// GameObject, re-shaded, and has its lights regrouped; it is then placed under two new
    /// wrappers at its position, the outer one rotated -90 degrees on X.
    /// </summary>
    private static UnityEngine.Object InstantiateLegacyObject(UnityEngine.Object mainAsset)
    {
        if (mainAsset == null)
        {
            return null;
        }

        UnityEngine.Object texture;

        if (mainAsset.GetType() == typeof(Material))
        {
            Material material = new Material((Material)mainAsset);
            LoadShader(material, material.shader.name == "Standard");
            texture = material;
        }
        else if (mainAsset.GetType() == typeof(Texture2D))
        {
            Texture texture2D = (Texture) mainAsset;
            texture = new Material(Shader.Find("Standard")) {mainTexture = texture2D};
        }
        else
        {
            texture = UnityEngine.Object.Instantiate(mainAsset);

            LoadShader(texture as GameObject);
            LightingHandle(texture as GameObject);

            GameObject _CreateModel = new GameObject();
            _CreateModel.transform.position = (texture as GameObject).transform.position;
            (texture as GameObject).transform.parent = _CreateModel.transform;

            GameObject _new = new GameObject();
            _new.transform.position = (texture as GameObject).transform.position;
            _new.transform.eulerAngles = new Vector3(-90, 0, 0);
            _CreateModel.transform.parent = _new.transform;

            texture = _new;
        }

        return texture;
    }

    /// <summary>
    /// Gathers every Light under obj beneath one child named lightpoint, so the lights move
    /// together. Transform.Find looks only at direct children.
    /// </summary>
    private static void LightingHandle(GameObject obj)
    {
        Transform _target = obj.transform.Find("lightpoint");

        Light[] _lights = obj.GetComponentsInChildren<Light>();

        // A model without lights is left unchanged, and no lightpoint is created.
        if (_lights == null || _lights.Length.Equals(0))
        {
            return;
        }

        if (_target == null)
        {
            GameObject default_target = new GameObject();
            default_target.transform.SetParent(obj.transform);
            default_target.transform.localPosition = Vector3.zero;
            default_target.transform.localScale = Vector3.one;
            default_target.transform.localEulerAngles = Vector3.zero;
            default_target.name = "lightpoint";

            _target = default_target.transform;
        }
        else if (_target.GetComponent<Light>())
        {
            // A lightpoint that is itself a light is renamed so it no longer matches, and a fresh
            // empty lightpoint is created. The lights, this one included, can then be moved under
            // a separate child.
            _target.name = "light123";
            GameObject default_target = new GameObject();
            default_target.transform.SetParent(obj.transform);
            default_target.transform.localPosition = Vector3.zero;
            default_target.transform.localScale = Vector3.one;
            default_target.transform.localEulerAngles = Vector3.zero;
            default_target.name = "lightpoint";

            _target = default_target.transform;
        }

        // SetParent keeps each light's world position, because its worldPositionStays default is
        // true.
        foreach (var light in _lights)
        {
            light.transform.SetParent(_target.transform);
        }
    }

    /// <summary>
    /// Switches a material to Standard or Standard (Specular setup) while keeping its blend mode.
    /// </summary>
    private static void LoadShader(Material material, bool standard)
    {
        BlendMode mode;

        // The RenderType tag is read before the shader changes, because afterwards the tag would
        // come from the new shader.
        string renderType = material.GetTag("RenderType", true);

        material.shader = Shader.Find(standard ? "Standard" : "Standard (Specular setup)");

        // TransparentFade maps to Fade and Transparent to Transparent, and unknown or missing tags
        // fall back to Opaque.
        switch (renderType)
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

        Common.SetupMaterialWithBlendMode(material, mode);
    }

    /// <summary>
    /// Re-shades every mesh renderer material of a model once per name. The first material seen
    /// with a given name is converted, and later ones with the same name are replaced by it, so
    /// those renderers end up sharing it.
    /// </summary>
    private static void LoadShader(GameObject obj)
    {
        List<Material> materials = new List<Material>();

        foreach (var item in obj.GetComponentsInChildren<MeshRenderer>())
        {
            Material[] _materials = item.materials;

            for (int i = 0; i < _materials.Length; i++)
            {
                Material material = materials.Find(m => m.name == _materials[i].name);
                if (!material)
                {
                    material = _materials[i];
                    LoadShader(material, material.shader.name == "Standard");

                    materials.Add(material);
                }
                else
                {
                    _materials[i] = material;
                }
            }
            // The edited array is written back as sharedMaterials, because the array returned by
            // materials is a copy.
            item.sharedMaterials = _materials;
        }
    }
    #endregion
}
