/*
 * Holds the paving tool's shared state as a singleton: the selected paving name, the search
 * filters, brand and keyword, and the loaded items by index. The query methods turn the selection
 * into a category id, option ids and a resource type before calling the asset or favourites API.
 * The texture methods release thumbnails outside a window around the index being loaded.
 */
using System;
using System.Collections.Generic;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class JoinToolModel : Singleton<JoinToolModel>
{
    /// <summary>
    /// CZ and DB select goods categories; any other value is treated as a paving option alias.
    /// </summary>
    public string selectPavingName;
    public Dictionary<int, AssetItem> PavingDict = new Dictionary<int, AssetItem>();
    public string spaceID = string.Empty;
    public int brandID = -1;
    public int brandsortid = -1;
    public int tag = -1;
    public string keyword = string.Empty;

    /// <summary>
    /// Width of the thumbnail window used by LoadTexture; half of it, 64, lies on each side of the
    /// index.
    /// </summary>
    public int textureCount = 128;

    public Dictionary<int, string> filterDict = new Dictionary<int, string>();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string>();

    /// <summary>
    /// Joins the values with underscores and trims underscores from both ends: values "a" and "b"
    /// give "a_b_" and then "a_b", while an empty dictionary gives an empty string.
    /// </summary>
    public string TransformFileter(Dictionary<int, string> fileDict)
    {
        string filetr = string.Empty;
        foreach (var item in fileDict.Values)
        {
            filetr += item + "_";
        }

        return filetr.Trim(new char[] { '_' });
    }

    public Category GetCategory()
    {
       Category  category;
        // Only CZ and DB have a category; any other selection returns null.
        if (selectPavingName == "CZ")
        {
            category = WebConfigHelper.GetCategoryByAlias("CZ");
        }
        else if (selectPavingName == "DB")
        {
            category = WebConfigHelper.GetCategoryByAlias("DB");
        }
        else
        {
            category = null;
        }

        return category;
    }

    public void GetCollectItems(int page,Action<AssetItems> action)
    {
        int cateid;
        string optionIds;
        int resType;
        // CZ and DB query goods by category with no option ids; other names query pavings with
        // category 0 and the option id of the name's alias.
        if (selectPavingName == "CZ")
        {
            cateid = WebConfigHelper.GetCategoryByAlias("CZ").Id;
            optionIds = string.Empty;
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
        }
        else if (selectPavingName == "DB")
        {
            cateid = WebConfigHelper.GetCategoryByAlias("DB").Id;
            optionIds = string.Empty;
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
        }
        else
        {
            cateid = 0;
            optionIds = WebConfigHelper.GetOptionIdByAlias(selectPavingName).ToString();
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Paving); 
        }

        // A non-empty filterDict replaces the option ids chosen above.
        if (filterDict.Count!=0)
        {
            optionIds = TransformFileter(filterDict);
        }

        // Requests pages of 16; the action runs only on an OK status.
        APIHelper.GetFavoriteAssets(cateid, page, 16, keyword, brandID, optionIds, TransformFileter(stylefilterDict), string.Empty, 0, string.Empty, resType, (list,status) =>
        {
            if (status==HTTPStatus.OK)
            {
                action.Invoke(list);
            }
        });
    }


    /// <summary>
    /// Uses the same selection mapping as GetCollectItems, but queries the full catalogue and also
    /// passes spaceID, tag and brandID.
    /// </summary>
    public void GetAssetItems(int page,Action<AssetItems> action)
    {
        int cateid;
        string optionIds;
        int resType;
        if (selectPavingName == "CZ")
        {
            cateid = WebConfigHelper.GetCategoryByAlias("CZ").Id;

            optionIds = string.Empty;
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
        }
        else if (selectPavingName == "DB")
        {
            cateid = WebConfigHelper.GetCategoryByAlias("DB").Id;
            optionIds = string.Empty;
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
        }
        else
        {
            cateid = 0;
            optionIds = WebConfigHelper.GetOptionIdByAlias(selectPavingName).ToString();
            resType = WebConfigHelper.GetLibraryTypeId(LibraryType.Paving);
        }

        if (filterDict.Count!=0)
        {
            optionIds = TransformFileter(filterDict);
        }

        APIHelper.GetAssetItems(cateid, page, 16, keyword, TransformFileter(stylefilterDict), optionIds, spaceID, tag, string.Empty, resType, brandID,-1, (list, status) =>
        {
            if (status==HTTPStatus.OK)
            {
                Debug.Log(list.Items.Count+ "获取数据成功!!!!"+list.Count);
                action.Invoke(list);
            }
        });
    }

    public void LoadTexture(int index,string thumb, string name, RawImage rawImage, Action<Texture2D, string> texture)
    {
       // Before loading, frees the thumbnails textureCount/2 before and after index: with 128 and
       // an index of 100, entries 36 and 164 are freed, the first only when its index is above 0
       // and the second only when it is below PavingDict.Count.
       int dex= index - textureCount / 2;
        if (dex>0)
        {
            RawImageManager.Instance.DestroyTex(PavingDict[dex].Thumb);
        }
        dex = index + textureCount / 2;
        if (dex<PavingDict.Count)
        {
            RawImageManager.Instance.DestroyTex(PavingDict[dex].Thumb);
        }

        RawImageManager.Instance.SupSetRawImage(RawImageFlag.Paving, thumb, name, rawImage, texture);
    }
    /// <summary>
    /// Frees the thumbnail of every entry in PavingDict; the dictionary itself is not cleared.
    /// </summary>
    public void ReleaseTexture()
    {
        foreach (var item in PavingDict.Values)
        {
            RawImageManager.Instance.DestroyTex(item.Thumb);
        }
    }
}
