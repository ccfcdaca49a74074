/*
 * Holds the material library's search state and turns it into paged server queries. SelectPubOrPri
 * points curInfo at one of three AssetInfo objects (public, private or collection), so each keeps
 * its own filters, keyword and category. The filter methods, GetAssetItems and GetFavoriteAssets
 * all read or change curInfo only, so SelectPubOrPri must run first. LoadTexture keeps a window of
 * thumbnails loaded around the current index, and the suit section queries design works for the
 * selected room.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaterialLibraryModel : Singleton<MaterialLibraryModel>
{
    /// <summary>
    /// 搜索id
    /// </summary>
    public int id = -1;
    /// <summary>
    /// 空间类型
    /// </summary>
    public string spaceID = string.Empty;
    public string keyword = string.Empty;
    public TwoItem curTwoItem;
    public string thirdFilter;
    public int brandId;
    public Dictionary<int, string> filterDict = new Dictionary<int, string> ();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string> ();

    public AssetInfo curInfo;

    public Lanvafen.HouseBox.Models.Category category;

    #region 2018_12_5 新增

    public Color selectColor = new Color (34 / 255f, 34 / 255f, 34 / 255f);

    public Color noSelectColor = new Color (28f / 255, 28f / 255, 28f / 255);

    public Color thridSelectColor = new Color (230f / 255, 130f / 255, 40f / 255);

    public Color noThridSelectColor = new Color (188f / 255, 188f / 255, 188f / 255);

    #endregion

    /// <summary>
    /// 页容量
    /// </summary>
    private int pageSize = 16;
    public Dictionary<int, AssetItem> AssetItemDict = new Dictionary<int, AssetItem>();
    /// <summary>
    /// 材质缓冲大小上限
    /// </summary>
    public int textureCount = 128;

    public AssetInfo publicInfo = new AssetInfo();

    public AssetInfo privateInfo = new AssetInfo();

    public AssetInfo collectInfo = new AssetInfo();

    /// <summary>
    /// Type 0 selects public, 1 private and 3 collection. Any other value leaves curInfo as it was.
    /// </summary>
    public void SelectPubOrPri(int type)
    {
        switch (type)
        {
            case 0:
                curInfo = publicInfo;
                break;
            case 1:
                curInfo = privateInfo;
                break;
            case 3:
                curInfo = collectInfo;
                break;
        }
    }

    /// <summary>
    /// Type 1 writes to the general filter set and type 2 to the style filter set, each keyed by
    /// id. A repeated id replaces the old text, so each id holds at most one filter. Other types
    /// are ignored.
    /// </summary>
    public void AddFileterList(int type, int id, string filter)
    {
        switch (type)
        {
            case 1:
                if (curInfo.filterDict.ContainsKey(id))
                {
                    curInfo.filterDict[id] = filter;
                }
                else
                {
                    curInfo.filterDict.Add(id, filter);
                }
                break;
            case 2:
                if (curInfo.stylefilterDict.ContainsKey(id))
                {
                    curInfo.stylefilterDict[id] = filter;
                }
                else
                {
                    curInfo.stylefilterDict.Add(id, filter);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Removing an id that is not present, or using an unknown type, does nothing.
    /// </summary>
    public void RemoveOneFileter(int type, int id)
    {
        switch (type)
        {
            case 1:
                if (curInfo.filterDict.ContainsKey(id))
                {
                    curInfo.filterDict.Remove(id);
                }
                break;
            case 2:
                if (curInfo.stylefilterDict.ContainsKey(id))
                {
                    curInfo.stylefilterDict.Remove(id);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets the current library's filters, brand and third-level filter. Keyword, category id and
    /// page size are kept.
    /// </summary>
    public void ClearFileterDict()
    {
        curInfo.filterDict.Clear();
        curInfo.stylefilterDict.Clear();
        curInfo.brandId = 0;
        curInfo.thirdFilter = string.Empty;
    }

    /// <summary>
    /// Joins the values with "_" and trims the separator from both ends, e.g. {1:"a", 2:"b"} gives
    /// "a_b_" and then "a_b". An empty dictionary gives "". The order follows the dictionary's
    /// enumeration.
    /// </summary>
    public string TransformFileter(Dictionary<int, string> fileDict)
    {
        string str = string.Empty;
        foreach (var val in fileDict.Values)
        {
            str += val + "_";
        }
        return str.Trim('_');
    }

    /// <summary>
    /// Puts the third-level filter in front of the general filters. Trimming removes the stray "_"
    /// when either part is empty or null, e.g. null plus "a_b" gives "_a_b" and then "a_b".
    /// </summary>
    private string GetFileter
    {
        get
        {
            var str = curInfo.thirdFilter + "_" + TransformFileter(curInfo.filterDict);
            return str.Trim('_');
        }
    }

    /// <summary>
    /// The selected second-level item's category id overrides curInfo.id before the request. The
    /// caller's action runs only on HTTP OK, so on failure it is never called.
    /// </summary>
    public void GetAssetItems(int page, Action<AssetItems> action)
    {
        if (curInfo.curTwoItem != null)
        {
            curInfo.id = curInfo.curTwoItem.category.Id;

        }

        Lanvafen.HouseBox.APIHelper.GetAssetItems(curInfo.id, page, curInfo.pageSize, curInfo.keyword, GetFileter,
        TransformFileter(curInfo.stylefilterDict), curInfo.spaceID,
        curInfo.tag, string.Empty,
        WebConfigHelper.GetLibraryTypeId(LibraryType.Goods), curInfo.brandId, curInfo.brandsortid,
        (assetItems, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                action(assetItems);
            }
        });
    }

    /// <summary>
    /// Frees the thumbnail of every cached asset item, not just those in the loaded window.
    /// </summary>
    public void ReleaseTexture()
    {
        foreach (var val in AssetItemDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(val.Thumb);
        }
    }

    /// <summary>
    /// 加载材质
    /// </summary>
    /// <param name="index"></param>
    /// <param name="thumb"></param>
    /// <param name="name"></param>
    /// <param name="rawImage"></param>
    /// <param name="texture"></param>
    public void LoadTexture(int index, string thumb, string name, RawImage rawImage, Action<Texture2D, string> texture)
    {
        // Keeps about textureCount thumbnails alive around index. With 128 and index 100, the item
        // at key 36 (64 behind) is destroyed, and if more than 164 items are cached, so is the one
        // at key 164.
        var exceeds = index - (textureCount / 2);
        if (exceeds > 0)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(AssetItemDict[exceeds].Thumb);
        }

        exceeds = index + (textureCount / 2);
        if (exceeds < AssetItemDict.Count)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(AssetItemDict[exceeds].Thumb);
        }

        // The new thumbnail is loaded after the window trim, with a 1x1 placeholder.
        Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Goods, thumb, name,
        rawImage, texture, PlaceHolderType.X1x1);
    }
    #region 套装
    public Dictionary<int, DesignWork> DesignWorkDict = new Dictionary<int, DesignWork>();
    public int styleId = -1;
    public string suitKeyword = string.Empty;

    public int suitPageSize = 8;

    /// <summary>
    /// Style, keyword, page and suitPageSize come from the fields below. The room name narrows the
    /// search, and the action runs only on HTTP OK.
    /// </summary>
    public void GetGetDesignWorks(int curPage, Action<DesignWorks> action)
    {
        Lanvafen.MelvoVio.APIHelper.GetDesignWorks(0, styleId, 0, 0, 0,
            GetWithRoom(), suitKeyword, curPage, suitPageSize, 0, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                action(list);
            }
        });
    }

    /// <summary>
    /// Returns the name of the room selected in the current plan, or an empty string when none is
    /// selected.
    /// </summary>
    private string GetWithRoom()
    {
        string room = string.Empty;
        if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
        {
            RoomController mRoom = Singleton<RoomManager>.Instance.rooms[
                HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId];
            room = mRoom.RoomName;
        }
        return room;
    }

    public void SuitReleaseTexture()
    {
        foreach (var val in DesignWorkDict.Values)
        {
            Singleton<RawImageManager>.Instance.DestroyTex(val.Thumb);
        }
    }

    #endregion
    public GameObject tagItem;
    /// <summary>
    /// 收藏
    /// </summary>
    /// <param name="curpage"></param>
    /// <param name="action"></param>
    public void GetFavoriteAssets(int curpage, Action<AssetItems> action)
    {
        if (curInfo.curTwoItem != null)
        {
            curInfo.id = curInfo.curTwoItem.category.Id;
        }
        Lanvafen.HouseBox.APIHelper.GetFavoriteAssets(curInfo.id, curpage, curInfo.pageSize, curInfo.keyword,
            curInfo.brandId, GetFileter, TransformFileter(curInfo.stylefilterDict), string.Empty,
            0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Goods),
        (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                action(list);
            }
        });
    }
}

/// <summary>
/// Search and filter state for one library tab. The model keeps three instances and switches
/// between them through curInfo.
/// </summary>
public class AssetInfo
{

    /// <summary>
    /// 搜索id
    /// </summary>
    public int id = -1;

    //材料库传这个
    public int category = -1;

    public int page = 1;

    /// <summary>
    /// 页容量
    /// </summary>
    public int pageSize = 24;
    /// <summary>
    /// 搜索词
    /// </summary>
    public string keyword = string.Empty;
    /// <summary>
    /// 空间类型
    /// </summary>
    public string spaceID = string.Empty;

    //品牌
    public int brandId = -1;

    public TwoItem curTwoItem;
    public string thirdFilter;
    public Dictionary<int, string> filterDict = new Dictionary<int, string>();
    public Dictionary<int, string> stylefilterDict = new Dictionary<int, string>();
    public string filters = string.Empty;
    public string stylefilters = string.Empty;
    #region V2.0可能需要更改


    //品牌标签
    public int tag = -1;

    //为公有或者私有 可能还有总品牌
    public string memberid = string.Empty;

    //品牌的第几个
    public int brandsortid = -1;

    public int librarytype = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);

    #endregion
}
