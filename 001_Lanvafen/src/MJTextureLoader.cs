using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads pictures by URL or file path and keeps them. Asking for a picture (the indexer) answers at
/// once: the picture when it is loaded, otherwise the loading placeholder for its shape while the
/// download runs; the callback gets the picture once it is there (at once when it already is).
/// Downloads run a few at a time on the shared MiniMonoBehaviour, High priority first; an Aborted
/// request only answers from what is already loaded. DestroyTexture frees pictures of this loader.
/// </summary>
public class MJTextureLoader
{
    private const int MaxDownloads = 4;

    private readonly Texture2D loading;
    private readonly Texture2D loading4x3;
    private readonly Texture2D loading16x9;
    private readonly bool defaultReadable;

    private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    private readonly Dictionary<string, Request> requests = new Dictionary<string, Request>();
    /// <summary>The bytes each unreadable texture was loaded from, for a readable copy asked later.</summary>
    private readonly Dictionary<string, byte[]> sources = new Dictionary<string, byte[]>();
    private readonly List<Request> queue = new List<Request>();
    private int running;

    private class Request
    {
        public string Path;
        public bool IsReadable;
        public Action<Texture2D> Callbacks;
        public bool Cancelled;
    }

    public MJTextureLoader() : this(null, false, null, null)
    {
    }

    public MJTextureLoader(Texture2D loading) : this(loading, false, loading, loading)
    {
    }

    /// <param name="loading">placeholder for square pictures</param>
    /// <param name="isReadable">whether loaded pictures keep their pixels readable by default</param>
    /// <param name="loading4x3">placeholder for 4:3 pictures</param>
    /// <param name="loading16x9">placeholder for 16:9 pictures</param>
    public MJTextureLoader(Texture2D loading, bool isReadable, Texture2D loading4x3, Texture2D loading16x9)
    {
        this.loading = loading;
        defaultReadable = isReadable;
        this.loading4x3 = loading4x3 ?? loading;
        this.loading16x9 = loading16x9 ?? loading;
    }

    public Texture2D this[string path, Action<Texture2D> callback, bool isReadable = false, Priority priority = Priority.Normal, PlaceHolderType placeholderType = PlaceHolderType.X1x1]
    {
        get { return Get(path, callback, isReadable, priority, placeholderType); }
    }

    public Texture2D this[string path, bool isReadable = false, Priority priority = Priority.Normal]
    {
        get { return Get(path, null, isReadable, priority, PlaceHolderType.X1x1); }
    }

    /// <summary>
    /// Loads the picture and hands it to the callback; the callback gets null when it cannot be
    /// loaded.
    /// </summary>
    public void LoadTexture(string path, Action<Texture2D> callback, bool isReadable = false, Priority priority = Priority.Normal)
    {
        Get(path, callback, isReadable, priority, PlaceHolderType.X1x1, true);
    }

    /// <summary>
    /// Frees every picture this loader holds and drops the downloads still waiting.
    /// </summary>
    public void DestroyTexture()
    {
        foreach (Texture2D texture in textures.Values)
        {
            if (texture)
            {
                UnityEngine.Object.Destroy(texture);
            }
        }
        textures.Clear();
        sources.Clear();
        foreach (Request request in requests.Values)
        {
            request.Cancelled = true;
        }
        requests.Clear();
        queue.Clear();
    }

    /// <summary>
    /// Frees one picture; a download of it still waiting is dropped.
    /// </summary>
    public void DestroyTexture(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        Texture2D texture;
        if (textures.TryGetValue(path, out texture))
        {
            if (texture)
            {
                UnityEngine.Object.Destroy(texture);
            }
            textures.Remove(path);
            sources.Remove(path);
        }
        Request request;
        if (requests.TryGetValue(path, out request))
        {
            request.Cancelled = true;
            requests.Remove(path);
            queue.Remove(request);
        }
    }

    private Texture2D Get(string path, Action<Texture2D> callback, bool isReadable, Priority priority, PlaceHolderType placeholderType, bool reportFailure = false)
    {
        Texture2D placeholder = Placeholder(placeholderType);
        if (string.IsNullOrEmpty(path))
        {
            if (reportFailure && callback != null)
            {
                callback(null);
            }
            return placeholder;
        }
        Texture2D texture;
        if (textures.TryGetValue(path, out texture))
        {
            byte[] source;
            if (texture && !texture.isReadable && (isReadable || defaultReadable) && sources.TryGetValue(path, out source))
            {
                // A readable one is decoded again from the same bytes and cached instead; the
                // unreadable one stays with whatever shows it.
                Texture2D readable = new Texture2D(2, 2);
                ImageConversion.LoadImage(readable, source, false);
                readable.name = path;
                textures[path] = texture = readable;
                sources.Remove(path);
            }
            if (texture)
            {
                if (callback != null)
                {
                    callback(texture);
                }
                return texture;
            }
            textures.Remove(path);
        }
        if (priority == Priority.Aborted)
        {
            return placeholder;
        }
        Request request;
        if (!requests.TryGetValue(path, out request))
        {
            request = new Request { Path = path, IsReadable = isReadable || defaultReadable };
            requests.Add(path, request);
            if (priority == Priority.High)
            {
                queue.Insert(0, request);
            }
            else
            {
                queue.Add(request);
            }
        }
        else if (priority == Priority.High && queue.Remove(request))
        {
            queue.Insert(0, request);
        }
        if (callback != null)
        {
            request.Callbacks += reportFailure ? callback : tex => { if (tex) callback(tex); };
        }
        StartNext();
        return placeholder;
    }

    private Texture2D Placeholder(PlaceHolderType placeholderType)
    {
        switch (placeholderType)
        {
            case PlaceHolderType.X4x3:
                return loading4x3;
            case PlaceHolderType.X16x9:
                return loading16x9;
            default:
                return loading;
        }
    }

    private void StartNext()
    {
        while (running < MaxDownloads && queue.Count > 0)
        {
            Request request = queue[0];
            queue.RemoveAt(0);
            running++;
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Download(request));
        }
    }

    private IEnumerator Download(Request request)
    {
        byte[] bytes = null;
        if (request.Path.Contains("://"))
        {
            using (UnityWebRequest www = UnityWebRequest.Get(request.Path))
            {
                yield return www.SendWebRequest();
                if (string.IsNullOrEmpty(www.error) && www.downloadHandler != null)
                {
                    bytes = www.downloadHandler.data;
                }
                else
                {
                    Debug.LogWarning("MJTextureLoader: " + request.Path + " " + www.error);
                }
            }
        }
        else if (File.Exists(request.Path))
        {
            bytes = File.ReadAllBytes(request.Path);
        }
        running--;

        Texture2D texture = null;
        if (!request.Cancelled && bytes != null && bytes.Length > 0)
        {
            texture = new Texture2D(2, 2);
            if (ImageConversion.LoadImage(texture, bytes, !request.IsReadable))
            {
                texture.name = request.Path;
                textures[request.Path] = texture;
                if (!request.IsReadable)
                {
                    sources[request.Path] = bytes;
                }
            }
            else
            {
                UnityEngine.Object.Destroy(texture);
                texture = null;
            }
        }
        if (!request.Cancelled)
        {
            requests.Remove(request.Path);
            if (request.Callbacks != null)
            {
                request.Callbacks(texture);
            }
        }
        StartNext();
    }
}
