/*
 * Keeps the goods dictionary of one shared instance and limits thumbnail textures to a window
 * around the current index: each load frees the thumbnails half a window behind and ahead, then
 * requests the new one, while ReleaseTexture frees every entry's thumbnails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.HouseBox.Models;

public class MyGoodModel : Singleton<MyGoodModel>
{
    public MyGood myGood;
    public Dictionary<int, PersonalAsset> GoodsDetailDict = new();
    /// <summary>
    /// Window width; half of it, 64, is the distance at which a load frees thumbnails.
    /// </summary>
    public int textureCount = 128;
    
    public void LoadTexture(int index, string thumb, string name, RawImage rawImage,
        Action<Texture2D, string> texture)
    {
        // Example: index 100 gives 36, whose styles' thumbnails are freed; the dictionary indexer
        // throws if key 36 is absent.
        var i = index - textureCount / 2;
        if (i > 0)
        {
            for (int j = 0; j < GoodsDetailDict[i].Styles.Count; j++)
            {
                RawImageManager.Instance.DestroyTex(GoodsDetailDict[i].Styles[j].Thumb);
            }
        }

        i = index + textureCount / 2;
        // Ahead side: index 100 frees entry 164 only when Count exceeds 164.
        if (i < GoodsDetailDict.Count)
        {
            for (int j = 0; j < GoodsDetailDict[i].Styles.Count; j++)
            {
                RawImageManager.Instance.DestroyTex(GoodsDetailDict[i].Styles[j].Thumb);
            }
        }

        RawImageManager.Instance.SupSetRawImage(RawImageFlag.ModelBase,
            thumb,
            name,
            rawImage,
            texture, PlaceHolderType.X1x1);
    }
    public void ReleaseTexture()
    {
        foreach (var item in GoodsDetailDict.Values)
        {
            for (int i = 0; i < item.Styles.Count; i++)
            {
                RawImageManager.Instance.DestroyTex(item.Styles[i].Thumb);
            }
        }
    }
}
