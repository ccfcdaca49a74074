/*
 * Holds the material browser's query state (category id, keyword, brand) and the loaded items
 * keyed by scroll position. It also wraps the asset API and manages thumbnail textures. Callbacks
 * run only when a request returns HTTPStatus.Success; on any other status the caller's action is
 * never invoked.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaterialModuleModel:Singleton<MaterialModuleModel>
{
    /// <summary>
    /// Category to query; -1 is the id the controller uses for all categories.
    /// </summary>
    public int id;
    private int pageSize = 32;
    public string keyword = string.Empty;
    public int brandId = -1;

    /// <summary>
    /// Keys are scroll positions 0..n-1; the controller rebuilds the dictionary on each new query
    /// and extends it as pages arrive.
    /// </summary>
    public Dictionary<int, AssetItem> AssetItemDict = new Dictionary<int, AssetItem>();
    /// <summary>
    /// 最多加载多少贴图
    /// </summary>
    public int textureCount=128;
    //不传值则查询所有数据
    public void GetAssetItems(int page, Action<AssetItems> action)
    {
        // Page size comes from pageSize and the filters come from the fields above, so every page
        // follows the last stored query.
        APIHelper.GetAssetItems(id, page, pageSize, keyword, string.Empty, string.Empty, string.Empty,0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Material), brandId, -1, (assetItems, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                action.Invoke(assetItems);
            }
        });
    }
    public void GetAssetItems(int category,int page,int pagesize, string keyword,string filters,string stylefilters, string spaceid , int tag ,string memberid,int librarytype ,int brandid ,int brandsortid , Action<AssetItems> action)
    {
        APIHelper.GetAssetItems(category, page, pagesize, keyword, filters, stylefilters, spaceid,tag,memberid, librarytype, brandid, brandsortid, (assetItems, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                action.Invoke(assetItems);
            }
        });
    }
    /// <summary>
    /// 释放贴图资源
    /// </summary>
    public void ReleaseTexture()
    {
        // Destroys every thumbnail in the current dictionary; the controller calls this before
        // replacing the dictionary.
        foreach (var item in AssetItemDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(item.Thumb);
        }
    }
   /// <summary>
   /// item加载图片,等同上下滑动的scrollrect
   /// </summary>
    public void LoadTexture(int index,string thumb,string name,RawImage rawImage, Action<Texture2D, string> texture)
    {
        //上面的数据
        int delIndex = index - textureCount / 2;
        // Keeps about textureCount thumbnails around the shown index. With 128 and index 100, the
        // thumbnail at 36 (100-64) is destroyed, and the one at 164 as well if the dictionary
        // holds more than 164 items. Then this item's thumbnail is loaded into rawImage.
        if (delIndex > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(AssetItemDict[delIndex].Thumb);
        }

        delIndex = index + textureCount / 2;
        if (delIndex < AssetItemDict.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(AssetItemDict[delIndex].Thumb);
        }
        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Goods, thumb, name, rawImage, texture, PlaceHolderType.X1x1);
    }
}
