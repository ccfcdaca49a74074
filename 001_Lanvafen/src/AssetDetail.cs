/*
 * Holds the load state and results for one asset and passes progress to registered listeners.
 * Callers register handlers with Register, and the loading code then reports through Update and
 * Success. Update always stores status and progress first, so both can be polled even with no
 * listener. Destroy calls Stop, then unloads every bundle grouped under Detail.Id.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetDetail
{
    #region 注册异步删除

    private Action<AssetStatus, float> assetStatus;
    private Action success;
    public Action DetailSynced;

    /// <summary>
    /// Handlers are combined with +=, so registering the same delegate twice makes it fire twice
    /// per notification.
    /// </summary>
    public void Register(Action<AssetStatus, float> assetStatus, Action success)
    {
        this.assetStatus += assetStatus;
        this.success += success;
    }

    public void ClearRegister()
    {
        // Subtracting a delegate from itself removes its whole invocation list and leaves null, so
        // each loop ends after one pass.
        while (assetStatus != null)
        {
            assetStatus -= assetStatus;
        }
        while (success != null)
        {
            success -= success;
        }
        DetailSynced -= DetailSynced;
    }

    #endregion 注册异步删除

    #region 解析成功通知

    public void Update(AssetStatus status, float progress)
    {
        Status = status;
        Progress = progress;
        if (assetStatus == null)
            return;
        assetStatus(status, progress);
    }

    public void Success()
    {
        if (success == null)
            return;
        success();
    }

    #endregion 解析成功通知

    public AssetStatus Status { get; set; }

    public float Progress { get; set; }

    public float FileSize { get; set; }

    public AssetStyleDetail Detail { get; set; }

    public AssetConfig Config { get; set; }

    public UnityEngine.Object MainAsset { get; set; }

    public Dictionary<string, Texture2D> Textures { get; set; }

    public Dictionary<string, int> TexturesTypes { get; set; }

    public List<AssetSubItem> Members { get; set; }

    public AssetAttribute Attribute { get; set; }

    public List<AssetStyle> AssetStyles { get; set; }

    public Dictionary<string, int> Groups { get; set; }

    public Coroutine Coroutine { get; set; }

    /// <summary>
    /// StopCoroutine on the singleton only affects coroutines that were started on that same
    /// MonoBehaviour instance.
    /// </summary>
    public void Stop()
    {
        if (Coroutine == null)
            return;
        MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(Coroutine);
    }

    /// <summary>
    /// The coroutine is stopped before unloading, so it cannot keep using bundles that are being
    /// destroyed. With a null Detail, only the coroutine stops.
    /// </summary>
    public void Destroy()
    {
        Stop();
        if (Detail == null)
            return;
        AssetBundleManager.DestroyByGroup(Detail.Id);
    }
}
