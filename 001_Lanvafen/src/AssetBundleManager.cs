/*
 * Downloads, caches and loads Unity asset bundles keyed by path, and counts how many times each
 * named group has requested each path. Request records a new path in assetBundleRefs and queues
 * it. CheckLoaderQueue starts the next queued path when fewer than maxTaskNumber web downloads are
 * in wwws, and every finished or cancelled DownLoadRequest calls it again. DownLoadRequest reads
 * the bundle from a cache file named by the MD5 of the path, or downloads it and saves the bytes
 * there. The Load methods wait for isDone, load all assets once and pass them to callbacks, and
 * the DestroyByGroup overloads release paths that no group holds any more.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Per-path state shared by the loader coroutines and every caller that requested the path; isDone
/// becomes true once a load finishes or a download fails, and in the failure case assetBundle stays
/// null.
/// </summary>
public class AssetBundleRef
{
    public string guid;
    public string path;
    /// <summary>
    /// Maps a group name to the number of Request calls made for it; an entry is removed when its
    /// count reaches zero, and the path is destroyed when no entries remain.
    /// </summary>
    public Dictionary<string, int> groups = new Dictionary<string, int>();
    public AssetBundle assetBundle;
    /// <summary>
    /// Filled by the first CheckIsLoaded to finish loading and reused by later ones, so the bundle
    /// itself can be unloaded with Unload(false) while these objects stay valid.
    /// </summary>
    public UnityEngine.Object[] assetObjects;
    public float progress;
    public float size;
    public bool isDone;
    public int type;
}

public static class AssetBundleManager
{
    static string cacheDirectory;
    static int maxTaskNumber;
    /// <summary>
    /// Web downloads in flight, keyed by path; CheckLoaderQueue limits its Count, and loads from
    /// the cache file are never added to it.
    /// </summary>
    static Dictionary<string, WWW> wwws;
    static Dictionary<string, AssetBundleRef> assetBundleRefs;
    /// <summary>
    /// Paths requested but not started yet, taken from the front in request order.
    /// </summary>
    static List<string> toBeQueue;
    /// <summary>
    /// Every path queued since the queue last drained; it is the denominator of Progress() and is
    /// cleared when toBeQueue and wwws are both empty.
    /// </summary>
    static List<string> currentBatch;

    static AssetBundleManager()
    {
        maxTaskNumber = 5;
        cacheDirectory = MJPath.TemporaryCacheFilePath;
        assetBundleRefs = new Dictionary<string, AssetBundleRef>();
        toBeQueue = new List<string>();
        currentBatch = new List<string>();
        wwws = new Dictionary<string, WWW>();
    }

    public static int MaxTaskNumber
    {
        get
        {
            return maxTaskNumber;
        }
        set
        {
            maxTaskNumber = value;
        }
    }

    /// <summary>
    /// Each call adds one to the group's count, even for a path that is already loaded, so each
    /// call needs one matching DestroyByGroup(group, path) before the path can be released; only
    /// the first call for a path creates and queues it.
    /// </summary>
    public static AssetBundleRef Request(string path, string group)
    {
        if (!assetBundleRefs.ContainsKey(path))
        {
            AssetBundleRef abRef = new AssetBundleRef();
            assetBundleRefs.Add(path, abRef);
            toBeQueue.Add(path);
            currentBatch.Add(path);
            CheckLoaderQueue();
        }
        if (!assetBundleRefs[path].groups.ContainsKey(group))
        {
            assetBundleRefs[path].groups.Add(group, 0);
        }
        assetBundleRefs[path].groups[group]++;

        return assetBundleRefs[path];
    }

    /// <summary>
    /// Starts the coroutine at once and skips toBeQueue, currentBatch and group counting, so the
    /// path has no groups and any DestroyByGroup(group) call will destroy it.
    /// </summary>
    public static AssetBundleRef DownLoad(string path)
    {
        if (!assetBundleRefs.ContainsKey(path)) {
            AssetBundleRef abRef = new AssetBundleRef();
            assetBundleRefs.Add(path, abRef);
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(DownLoadRequest(path));
        }

        return assetBundleRefs[path];
    }

    /// <summary>
    /// Returns the WWW fraction for a web download in flight, 2 while the path is queued, 1 when it
    /// is known but not downloading (loaded, failed or reading from cache), and 3 for an unknown
    /// path.
    /// </summary>
    public static float Progress(string path)
    {
        if (wwws.ContainsKey(path)) {
            return wwws[path].progress;
        }
        if (toBeQueue.Contains(path)) {
            return 2f;
        }
        if (assetBundleRefs.ContainsKey(path)) {
            return 1f;
        }
        return 3f;
    }

    /// <summary>
    /// Finished paths count fully and paths in flight count by their average progress; e.g. a batch
    /// of 10 with 2 downloading at 0.5 average and 3 queued gives 5/10 + 2/10 * 0.5 = 0.6.
    /// </summary>
    public static float Progress()
    {
        if (wwws.Count + toBeQueue.Count == 0) {
            return 3f;
        }

        float downloadingProgress = 0f;
        if (wwws.Count > 0)
        {
            foreach (var item in wwws)
            {
                downloadingProgress += item.Value.progress;
            }
            downloadingProgress /= wwws.Count;
        }

        float downloadingPercent = wwws.Count * 1f / currentBatch.Count;
        return (currentBatch.Count - wwws.Count - toBeQueue.Count) * 1f / currentBatch.Count + downloadingPercent * downloadingProgress;
    }

    /// <summary>
    /// Uses the same cache file name that DownLoadRequest writes.
    /// </summary>
    public static bool BundleExists(string path)
    {
        return IOHandle.Exists(cacheDirectory + Md5Hash.GetMd5Hash(path));
    }

    public static void LoadAsset<T>(string path, string group, System.Action<T> assetObject, bool manualUnloadBundle = false, bool receiveNullValue = false) where T : UnityEngine.Object
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(CheckIsLoaded(path, (assetObjects) =>
        {
            T obj = null;
            if (assetObjects != null) {
                foreach (var item in assetObjects) {
                    // The exact runtime type must equal T, so a subclass of T does not match; if
                    // no object matches, the callback receives null.
                    if (item.GetType() == typeof(T)) {
                        obj = item as T;
                        break;
                    }
                }
            }
            assetObject(obj);
        }, group, manualUnloadBundle, receiveNullValue));
    }

    public static void LoadMainAsset(string path, string group, System.Action<UnityEngine.Object> assetObject, bool manualUnloadBundle = false, bool receiveNullValue = false)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(CheckIsLoaded(path, (assetObjects) =>
        {
            assetObject(assetObjects == null ? null : assetObjects[0]);
        }, group, manualUnloadBundle, receiveNullValue));
    }

    public static void LoadAllAsset(string path, string group, System.Action<UnityEngine.Object[]> assetObjects, bool manualUnloadBundle = false, bool receiveNullValue = false)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(CheckIsLoaded(path, assetObjects, group, manualUnloadBundle, receiveNullValue));
    }

    /// <summary>
    /// Registers the group through Request, then polls each frame until the path is done; it ends
    /// silently, or with null when receiveNullValue is true, if the path is destroyed meanwhile or
    /// the group no longer holds it.
    /// </summary>
    static IEnumerator CheckIsLoaded(string path, System.Action<UnityEngine.Object[]> assetObjects, string group, bool manualUnloadBundle, bool receiveNullValue)
    {
        Request(path, group);

        while (!assetBundleRefs[path].isDone)
        {
            yield return null;
            // Destroy removes the entry, so this check has to come before any further lookup.
            if (!assetBundleRefs.ContainsKey(path)) {
                if (receiveNullValue) {
                    assetObjects(null);
                }
                yield break;
            }
        }

        if (assetBundleRefs[path].assetObjects != null) {
            if (assetBundleRefs[path].groups.ContainsKey(group)) {
                assetObjects(assetBundleRefs[path].assetObjects);
            }
            else if (receiveNullValue) {
                assetObjects(null);
            }
        } else {
            AssetBundle assetBundle = assetBundleRefs[path].assetBundle;
            // Unity's bool check is false when the download failed and left no bundle.
            if (assetBundle) {
                var request = assetBundle.LoadAllAssetsAsync();
                while (!request.isDone) {
                    yield return null;
                }
                // Checked again because the path can be destroyed during the async asset load.
                if (!assetBundleRefs.ContainsKey(path)) {
                    if (receiveNullValue) {
                        assetObjects(null);
                    }
                    yield break;
                }

                assetBundleRefs[path].assetObjects = request.allAssets;
                
                if (assetBundleRefs[path].groups.ContainsKey(group)) {
                    assetObjects(assetBundleRefs[path].assetObjects);
                }
                else if (receiveNullValue) {
                    assetObjects(null);
                }

                // The bundle is unloaded one frame later with false, so the loaded objects and the
                // cached assetObjects survive; with manualUnloadBundle true the caller unloads it
                // with UnloadBundle.
                if (!manualUnloadBundle) {
                    yield return null;
                    if (assetBundle) {
                        assetBundle.Unload(false);
                    }
                }
            }
            else if (receiveNullValue) {
                assetObjects(null);
            }
        }
    }

    public static void UnloadBundle(string path)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(IUnloadBundle(path));
    }

    static IEnumerator IUnloadBundle(string path) {
        yield return null;
        if (assetBundleRefs.TryGetValue(path, out var abRef) && abRef.assetBundle) {
            abRef.assetBundle.Unload(false);
        }
    }


    /// <summary>
    /// Used only once no group holds the path. Removing the path's WWW from wwws makes its
    /// DownLoadRequest loop exit and start the next path. Loaded objects are destroyed and the
    /// bundle is unloaded with true.
    /// </summary>
    static void Destroy(string path)
    {
        toBeQueue.Remove(path);
        currentBatch.Remove(path);

        if (wwws.TryGetValue(path, out var www)) {
            www.Dispose();
            wwws.Remove(path);
        }
         
        if (assetBundleRefs.TryGetValue(path, out var abRef)) {
            if(abRef.assetObjects != null)
            {
                foreach (var asset in abRef.assetObjects)
                {
                    UnityEngine.Object.DestroyImmediate(asset, true);
                }
            }
            if (abRef.assetBundle) {
                abRef.assetBundle.Unload(true);
                abRef.assetBundle = null;
            }
            assetBundleRefs.Remove(path);
        }
    }

    public static void DestroyByGroup(string group)
    {
        // Keys are collected first because Destroy removes entries from assetBundleRefs, which
        // cannot change while it is enumerated.
        var keysToRemove = new List<string>();
        foreach (var item in assetBundleRefs) {
            Dictionary<string, int> groups = item.Value.groups;
            // The whole group is dropped whatever its count, unlike the other overloads, which
            // subtract one.
            if (groups.ContainsKey(group)) {
                groups.Remove(group);
            }
            if (groups.Count == 0) {
                keysToRemove.Add(item.Key);
            }
        }

        foreach (string key in keysToRemove) {
            Destroy(key);
        }

        Resources.UnloadUnusedAssets();
    }

    public static void DestroyByGroup(string group, List<string> paths)
    {
        var keysToRemove = new List<string>();

        foreach (string key in paths) {
            // Only paths that have finished loading are released; paths still loading keep their
            // counts.
            if (assetBundleRefs.TryGetValue(key, out var abRef) && abRef.isDone && abRef.groups.ContainsKey(group)) {
                var groups = abRef.groups;

                groups[group]--;

                if (groups[group] == 0)
                {
                    groups.Remove(group);
                }
                if (groups.Count == 0)
                {
                    keysToRemove.Add(key);
                }
            }
        }

        foreach (string key in keysToRemove)
        {
            Destroy(key);
        }
    }

    public static void DestroyByGroup(string group, string path)
    {
        if (assetBundleRefs.TryGetValue(path, out var abRef) && abRef.isDone && abRef.groups.ContainsKey(group)) {
            var groups = abRef.groups;
            groups[group]--;
            if (groups[group] == 0) {
                groups.Remove(group);
            }
            if (groups.Count == 0) {
                Destroy(path);
            }
        }
    }

    /// <summary>
    /// Bundles are unloaded here with false, whereas Destroy uses true. Clearing wwws makes each
    /// pending DownLoadRequest see its WWW missing and stop. currentBatch is left as it is.
    /// </summary>
    public static void DestroyALL()
    {
        toBeQueue.Clear();

        foreach (var item in wwws) {
            if(item.Value != null)
            {
                item.Value.Dispose();
            }
        }
        wwws.Clear();

        foreach (var item in assetBundleRefs)
        {
            if (item.Value.assetObjects != null)
            {
                foreach (var asset in item.Value.assetObjects)
                {
                    UnityEngine.Object.DestroyImmediate(asset, true);
                }
            }
            if (item.Value.assetBundle)
            {
                item.Value.assetBundle.Unload(false);
                item.Value.assetBundle = null;
            }
        }
        assetBundleRefs.Clear();
        Resources.UnloadUnusedAssets();
    }

    static IEnumerator DownLoadRequest(string path) {
        AssetBundleRef abRef = assetBundleRefs[path];

        // The cache file name is the MD5 of the path under the temporary cache directory, so the
        // same path always maps to the same file.
        string filePath = cacheDirectory + Md5Hash.GetMd5Hash(path);
        bool fileExists = IOHandle.Exists(filePath);
        if (fileExists) {
            abRef.progress = 1f;
            // A cache hit never enters wwws, so it does not count against maxTaskNumber.
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var abRequest = AssetBundle.LoadFromStreamAsync(fileStream);
            while (!abRequest.isDone) {
                yield return null;
            }
            // Checked because the path may have been destroyed while loading; the result is then
            // unloaded.
            if (assetBundleRefs.ContainsKey(path)) {
                abRef.assetBundle = abRequest.assetBundle;
                abRef.progress = 1f;
                abRef.isDone = true;
            } else if (abRequest.assetBundle) {
                abRequest.assetBundle.Unload(true);
            }
        } else {
            // The URL is the configured bundle path, then the path, then the ".lanvafen"
            // extension.
            var www = new WWW(WebConfigHelper.Config.BundlePath + path + ".lanvafen");
            wwws.Add(path, www);

            // The loop also ends when Destroy or DestroyALL has removed this WWW from wwws.
            while (wwws.ContainsValue(www) && !www.isDone) {
                abRef.progress = www.progress;
                yield return null;
            }

            // Cancelled: abRef is left not done and the next queued path is started.
            if (!wwws.ContainsValue(www)) {
                CheckLoaderQueue();
                yield break;
            }
            if (www == null) {
                wwws.Remove(path);
                abRef.progress = 1f;
                abRef.isDone = true;
                CheckLoaderQueue();
                yield break;
            }
            // A failed download is marked done with no bundle, so waiting loaders stop waiting and
            // report null only when receiveNullValue is true.
            if (www.error != null) {
                www.Dispose();
                www = null;
                wwws.Remove(path);
                abRef.progress = 1f;
                abRef.isDone = true;
                CheckLoaderQueue();
                yield break;
            }

            byte[] bundleBytes = www.bytes;
            var abRequest = AssetBundle.LoadFromMemoryAsync(bundleBytes);

            //begin save bundle
            IOHandle.Save(bundleBytes, filePath);

            www.Dispose();
            www = null;
            // Removed before the async load finishes, which frees a download slot earlier.
            wwws.Remove(path);

            while (!abRequest.isDone) {
                yield return null;
            }
            if (assetBundleRefs.ContainsKey(path)) {
                abRef.assetBundle = abRequest.assetBundle;
                abRef.progress = 1f;
                abRef.isDone = true;
            } else if (abRequest.assetBundle) {
                abRequest.assetBundle.Unload(true);
            }
        }

        CheckLoaderQueue();
    }

    /// <summary>
    /// Each call starts at most one queued path; e.g. with maxTaskNumber 5, 4 entries in wwws and 3
    /// queued, one path starts and the other two wait for later completions.
    /// </summary>
    static void CheckLoaderQueue() {
        if (wwws.Count >= maxTaskNumber) {
            return;
        }

        if (toBeQueue.Count > 0) {
            string path = toBeQueue[0];
            toBeQueue.RemoveAt(0);
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(DownLoadRequest(path));
        }
        else if (toBeQueue.Count == 0 && wwws.Count == 0) {
            // Resets the batch so that the next Progress() counts only newly requested paths.
            currentBatch.Clear();
        }
    }
}
