/*
 * Limits how many list thumbnails stay loaded. Loading the item at an index frees the textures of
 * the items 64 positions before and after it, then requests the new thumbnail. ReleaseTexture
 * frees every texture in the dictionary.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class JoinGoodsModel : Singleton<JoinGoodsModel>
{

    public Dictionary<int, AssetItem> goodsItemDict = new Dictionary<int, AssetItem>();

    public int textureCount = 128;

    public void LoadTexture(int index, string thumb, string name, RawImage rawImage, Action<Texture2D, string> texture)
    {
        // With index 100 this frees key 36, and it frees key 164 only if the dictionary holds more
        // than 164 entries. Index 64 gives key 0, which is skipped.
        int i = index - textureCount / 2;
        if (i > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(goodsItemDict[i].Thumb);
        }

        i = index + textureCount / 2;

        if (i < goodsItemDict.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(goodsItemDict[i].Thumb);
        }

        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Goods, thumb, name, rawImage, texture);

    }

    public void ReleaseTexture()
    {
        foreach (var item in goodsItemDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(item.Thumb);

        }
    }
}
