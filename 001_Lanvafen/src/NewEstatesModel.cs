/*
 * Singleton holding the estates-screen state: the current city, the selected estate id (-1 for
 * none), the search text and the loaded house layouts keyed by list index. LoadTexture limits
 * thumbnail memory by freeing textures that lie far from the cell being loaded, and ReleaseTexture
 * frees every loaded thumbnail.
 */
using Lanvafen;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewEstatesModel : Singleton<NewEstatesModel>
{
    public Lanvafen.MelvoVio.Models.City curCity { get; private set; }

    public int selectEstatesID;

    public string curSearchName;

    public Dictionary<int, HouseLayout> houseLayoutDic = new Dictionary<int, HouseLayout>();

    /// <summary>
    /// Width of the window of kept thumbnails; half of it lies on each side of the index being
    /// loaded.
    /// </summary>
    public int textureCount = 128;
    protected override void Init()
    {
        selectEstatesID = -1;
        curSearchName = string.Empty;
        curCity = new Lanvafen.MelvoVio.Models.City() { Id = -1 };
    }

    /// <summary>
    /// 选定城市
    /// </summary>
    public void SetCity(string name)
    {
        // curCity starts with Id -1 and no Name set, so the first real city name always passes
        // this check.
        if (curCity.Name == name)
        {
            return;
        }
        var city = (Lanvafen.MelvoVio.Models.City)ConfigHelper.Citys.Find(c => c.Name == name);
        // An unknown name keeps the previous city.
        if (city != null)
        {
            curCity = city;
        }
    }

    public void LoadTexture(int index, string thumb, string name, RawImage rawImage, Action<Texture2D, string> texture)
    {
        // For example, loading index 100 with textureCount 128 frees the thumbnail at 36, and also
        // the one at 164 if the dictionary holds more than 164 entries.
        int curIndex = index - textureCount / 2;
        if (curIndex > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(houseLayoutDic[curIndex].Thumb);
        }
        curIndex = index + textureCount / 2;
        if (curIndex < houseLayoutDic.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(houseLayoutDic[curIndex].Thumb);
        }
        //调用加载图片
        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Picture, thumb, name, rawImage, texture, PlaceHolderType.X4x3);
    }

    /// <summary>
    /// Thumbnails are freed, but the dictionary entries remain until the caller replaces the
    /// dictionary.
    /// </summary>
    public void ReleaseTexture()
    {
        foreach (var item in houseLayoutDic.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(item.Thumb);
        }
    }
}
