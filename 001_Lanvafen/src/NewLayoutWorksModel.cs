/*
 * Holds the layout-works list's shared state: the style filter, the search keyword and the loaded
 * works keyed by row. LoadTexture frees thumbnails outside a window around the requested row
 * before loading one. ReleaseTexture frees every held thumbnail.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class NewLayoutWorksModel : Singleton<NewLayoutWorksModel> {
    public int selectId;//风格ID
    public string searchName;
    public Dictionary<int,DesignWork> designWorKDict = new Dictionary<int, DesignWork>();
    public int textureCount = 128;

    protected override void Init() {
        base.Init();
        selectId = -1;
        searchName = string.Empty;
    }

    public void LoadTexture(int index,string thumb, string name, RawImage rawImage, Action<Texture2D,string> texture)
    {
        // With textureCount 128 and index 100, the key 36 behind and the key 164 ahead (only if
        // under Count) have their thumbnails freed before this one loads.
        int grayIndex = index - textureCount / 2;
        if (grayIndex > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWorKDict[grayIndex].Thumb);
        }
        grayIndex = index + textureCount / 2;
        if(grayIndex < designWorKDict.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWorKDict[grayIndex].Thumb);
        }
        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.None, thumb, name, rawImage, texture, PlaceHolderType.X4x3);
    }

    public void ReleaseTexture()
    {
        // The layout controller calls this before it replaces the dictionary, so the old
        // thumbnails are freed.
        foreach (DesignWork designWork in designWorKDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(designWork.Thumb);
        }
    }
}
