/*
 * Loads images into RawImages through one MJTextureLoader and records the paths requested under
 * each RawImageFlag, so DestroyCacheTex can release a whole group later. Relative paths get
 * UIManager's picturePath in front, and paths containing "://" are used as given. An empty path,
 * or an avatar with auth level 0, gets a fixed placeholder and no load. Init builds the loader,
 * placeholders and path map that every other member uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RawImageManager : Singleton<RawImageManager>
{
    MJTextureLoader textureLoader;


    Texture loadingTex;
    Texture noTex;
    Texture defaultavatar;
    Texture loadingTex4x3, noTex4x3;
    Texture loadingTex16x9, noTex16x9;

    /// <summary>
    /// Maps each flag to the paths requested under it, stored before prefixing and once per flag;
    /// DestroyTex resolves them again when releasing.
    /// </summary>
    Dictionary<RawImageFlag, List<string>> cacheTex;

    protected override void Init()
    {
        loadingTex = UIManager.Instance.GetSprite("loading_tex").texture;
        loadingTex4x3 = UIManager.Instance.GetSprite("loading_tex4x3").texture;
        loadingTex16x9 = UIManager.Instance.GetSprite("loading_tex16x9").texture;
        noTex = UIManager.Instance.GetSprite("no_tex").texture;
        noTex4x3 = UIManager.Instance.GetSprite("no_tex4x3").texture;
        noTex16x9 = UIManager.Instance.GetSprite("no_tex16x9").texture;
        defaultavatar = UIManager.Instance.GetSprite("default_avatar").texture;

        // The loader gets the three loading textures, one per aspect; the no-texture ones stay
        // here for NoTexture.
        textureLoader = new MJTextureLoader((Texture2D)loadingTex, false, (Texture2D)loadingTex4x3, (Texture2D)loadingTex16x9);
        cacheTex = new Dictionary<RawImageFlag, List<string>>();
    }

    /// <summary>
    /// 设置RawIamge的方法 支持回调
    /// </summary>
    /// <param name="flag">标记</param>
    /// <param name="path">图片路径</param>
    /// <param name="rawImage">需要设置的RawImage</param>
    /// <param name="callback">回调</param>
    public void SupSetRawImage(RawImageFlag flag, string path, string curName, RawImage rawImage, System.Action<Texture2D, string> callback = null, PlaceHolderType placeholderType = PlaceHolderType.X1x1)
    {
        if (string.IsNullOrEmpty(path))
        {
            rawImage.texture = NoTexture(placeholderType);
        }
        else
        {
            // The indexer's immediate return goes on the image now. The loaded texture is not
            // assigned here but handed to the callback with curName, and only while the RawImage
            // still exists.
            rawImage.texture = textureLoader[path.Contains("://") ? path : UIManager.Instance.picturePath + path, (tex) =>
            {
                if (rawImage && callback != null)
                {
                    callback(tex, curName);
                }

                // Recorded in the completion callback, not at request time as in GetTex.
                CacheTex(flag, path);
            }, placeholderType: placeholderType];
        }
    }

    /// <summary>
    /// 设置RawIamge的方法 支持回调
    /// </summary>
    /// <param name="flag">标记</param>
    /// <param name="path">图片路径</param>
    /// <param name="rawImage">需要设置的RawImage</param>
    /// <param name="avatar">是否是头像</param>
    /// <param name="callback">回调</param>
    public void SetRawImage(RawImageFlag flag, string path, RawImage rawImage, bool avatar = false, System.Action callback = null, PlaceHolderType placeHolderType = PlaceHolderType.X1x1)
    {
        if (!avatar)
        {
            // An empty path gets the no-texture placeholder matching the aspect, with no load and
            // no callback.
            if (string.IsNullOrEmpty(path))
            {
                rawImage.texture = NoTexture(placeHolderType);
            }
            else
            {
                rawImage.texture = textureLoader[path.Contains("://") ? path : UIManager.Instance.picturePath + path, (tex) =>
                {
                    if (rawImage)
                    {
                        rawImage.texture = tex;

                        if (callback != null)
                        {
                            callback();
                        }
                    }

                    CacheTex(flag, path);
                }, placeholderType: placeHolderType];
            }
        }
        else
        {
            // 用户权限为0
            if (UserHelper.AuthLevel == 0 || string.IsNullOrEmpty(path))
            {
                rawImage.texture = defaultavatar;
            }
            else
            {
                rawImage.texture = textureLoader[UIManager.Instance.picturePath + path, (tex) =>
                {
                    if (rawImage)
                    {
                        rawImage.texture = tex;
                        if (callback != null)
                        {
                            callback();
                        }
                    }

                    CacheTex(flag, path);
                }];
            }

        }
    }

    /// <summary>
    /// Placeholder types not listed fall back to the 1x1 texture.
    /// </summary>
    Texture NoTexture(PlaceHolderType placeholderType)
    {
        switch (placeholderType)
        {
            case PlaceHolderType.X1x1:
                return noTex;
            case PlaceHolderType.X4x3:
                return noTex4x3;
            case PlaceHolderType.X16x9:
                return noTex16x9;
            default:
                return noTex;
        }
    }

    public Texture2D GetTex(RawImageFlag flag, string path, bool isReadable = false, Priority priority = Priority.Normal)
    {
        // Recorded before the load starts, so the path is cached even if the load does not finish.
        CacheTex(flag, path);

        return textureLoader[path.Contains("://") ? path : UIManager.Instance.picturePath + path, isReadable, priority];
    }

    public Texture2D GetTex(RawImageFlag flag, string path, System.Action<Texture2D> callback, bool isReadable = false, Priority priority = Priority.Normal)
    {
        CacheTex(flag, path);

        Debug.Log(path.Contains("://") ? path : UIManager.Instance.picturePath + path);
        return textureLoader[path.Contains("://") ? path : UIManager.Instance.picturePath + path, callback, isReadable, priority, PlaceHolderType.X1x1];
    }

    public void DestroyCacheTex(RawImageFlag flag)
    {
        // A flag with no recorded paths does nothing; the recorded list itself is kept.
        if (cacheTex.ContainsKey(flag))
        {
            DestroyTex(cacheTex[flag].ToArray());
        }
    }

    public void DestroyTex(string path)
    {
        // Resolved the same way as for non-avatar loads, so the key matches the one the loader
        // used.
        textureLoader.DestroyTexture(path != null && path.Contains("://") ? path : UIManager.Instance.picturePath + path);
    }

    public void DestroyTex(string[] path)
    {
        if (path == null)
            return;
        for (int i = 0; i < path.Length; i++)
        {
            DestroyTex(path[i]);
        }
    }

    public void CacheTex(RawImageFlag flag, string path)
    {
        if (!cacheTex.ContainsKey(flag))
        {
            cacheTex.Add(flag, new List<string>());
        }

        // Each path is kept once per flag, and the same path under two flags is stored under both.
        if (!cacheTex[flag].Contains(path))
        {
            cacheTex[flag].Add(path);
        }
    }
}
