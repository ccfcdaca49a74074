/*
 * Keeps process-wide copies of the server config, the category config and the hot city list. They
 * are read from local storage when the class is first touched and refreshed by Sync. Sync fetches
 * the config first. Inside its callback, the locally stored category and city flags are compared
 * with the new config's flags, and each dataset is downloaded again only when they differ. Once
 * category data is present, InitCategory builds derived lists from it and copies parts into the
 * older model's ConfigHelper.Category. Most lookup methods read Category directly, so category
 * data must already be loaded before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;

public class WebConfigHelper
{
    /// <summary>
    /// Sync reads Config.Flag before sending any request, so a config must already exist in storage
    /// or have been assigned.
    /// </summary>
    public static Config Config { get; private set; }
    public static CategoryConfig Category { get; private set; }
    public static List<City> HotCities { get; private set; }
    public static bool SyncDone { get; private set; }
    /// <summary>
    /// Runs once, before the first access to any static member. InitCategory runs only when stored
    /// category data exists; otherwise the derived lists stay null until a download succeeds.
    /// </summary>
    static WebConfigHelper()
    {
        Config = StorageHelper.Read<Config>("webconfig");
        Category = StorageHelper.Read<CategoryConfig>("categoryconfig", true);
        if (Category != null)
            InitCategory();
        HotCities = StorageHelper.Read<List<City>>("hotcities");
    }

    public static void Sync()
    {
        // An empty flag leads to APIHelper.DoWaiting before the request, and the request is sent
        // in both cases.
        if (string.IsNullOrEmpty(Config.Flag))
        {
            APIHelper.DoWaiting();
        }
        // UsageTime is parsed as a float and truncated, so "12.7" is sent as 12; a non-numeric
        // string makes float.Parse throw before the request.
        APIHelper.GetConfig(Config.Flag, ConfigHelper.Platform, ConfigHelper.Version, ConfigHelper.DeviceModel,
                ConfigHelper.DeviceId, (int)float.Parse(ConfigHelper.UsageTime), Application.unityVersion, ConfigHelper.ProductSetting.Channel, SystemInfo.operatingSystem, (result, status) =>
                {
                    // A null result keeps the previous Config, and the later flag comparisons use
                    // it.
                    if (result != null)
                    {
                        Config = result;
                        StorageHelper.Save(Config, "webconfig");
                        // The older model's copy (picture and bundle paths) was read at start only.
                        ConfigHelper.WebConfig = StorageHelper.Read<Lanvafen.MelvoVio.Models.Config>("webconfig", false);
                    }
                    // Marks only that the config round trip has finished; category and city
                    // downloads finish later, in their own callbacks.
                    SyncDone = true;
                    string categoryConfigFlag = ConfigHelper.GetConfigValue("CategoryConfigFlag", string.Empty);
                    if (string.IsNullOrEmpty(categoryConfigFlag))
                    {
                        APIHelper.DoWaiting();
                    }
                    // On a first run the stored flag is empty, so any non-empty server
                    // CategoryFlag triggers a download. The flag is saved only after a successful
                    // download, so a failed download is attempted again on the next Sync.
                    if (categoryConfigFlag != WebConfigHelper.Config.CategoryFlag)
                    {
                        APIHelper.GetCategoryConfig((_result, _status) =>
                        {
                            if (_result != null)
                            {
                                Category = _result;
                                foreach (var _item in Category.Categorys)
                                {
                                    // Joins the name, its lowercased initials and its lowercased
                                    // full pinyin with no separator, for example "沙发" becomes
                                    // "沙发sfshafa". A substring search can then match any of the
                                    // three forms.
                                    _item.Keywords = _item.Name + NPinyin.Pinyin.GetInitials(_item.Name).ToLower()
                                        + NPinyin.Pinyin.GetPinyin(_item.Name, string.Empty).ToLower();
                                }
                                foreach (var _item in Category.Brands)
                                {
                                    _item.Keywords = _item.Name + NPinyin.Pinyin.GetInitials(_item.Name).ToLower()
                                        + NPinyin.Pinyin.GetPinyin(_item.Name, string.Empty).ToLower();      
                                }
                                // Saved before InitCategory and before the flag is stored, so a
                                // newer flag is never recorded without its data on disk.
                                StorageHelper.Save(Category, "categoryconfig");
                                InitCategory();
                                ConfigHelper.SetConfigValue("CategoryConfigFlag", WebConfigHelper.Config.CategoryFlag);
                            }
                        });
                    }
                    string hotCitiesFalg = ConfigHelper.GetConfigValue("HotCitiesFlag", string.Empty);
                    if (string.IsNullOrEmpty(hotCitiesFalg))
                    {
                        APIHelper.DoWaiting();
                    }
                    // Same flag comparison as for categories, this time using CityFlag and the
                    // stored HotCitiesFlag.
                    if (hotCitiesFalg != WebConfigHelper.Config.CityFlag)
                    {
                        APIHelper.GetHotCities((_result, _status) =>
                        {
                            if (_result != null)
                            {
                                HotCities = _result;
                                StorageHelper.Save(HotCities, "hotcities");
                                ConfigHelper.SetConfigValue("HotCitiesFlag", WebConfigHelper.Config.CityFlag);
                            }
                        });
                    }
                });
    }



    public static int GetLibraryTypeId(LibraryType libraryType)
    {
        // Each Find returns null when nothing matches, so a missing TopSort attribute or an option
        // whose alias differs from the enum name throws NullReferenceException. The same applies
        // to the two methods below.
        return Category.Attributes.Find(m => m.Alias == "TopSort").Options.Find(m => m.Alias == libraryType.ToString()).Id;
    }
    public static int GetAssetTypeId(AssetType assetType)
    {
        return Category.Attributes.Find(m => m.Alias == "CombinationCategory").Options.Find(m => m.Alias == assetType.ToString()).Id;
    }
    public static int GetAttachLayerId(AttachLayer attachLayer)
    {
        return Category.Attributes.Find(m => m.Alias == "AttachLayer").Options.Find(m => m.Alias == attachLayer.ToString()).Id;
    }

    /// <summary>
    /// This and the other category lists are filled by InitCategory and stay null until it runs.
    /// </summary>
    public static List<AttributeOption> MajorCategorys { get; private set; }
    public static List<AttributeOption> HardCategorys { get; private set; }
    public static List<AttributeOption> SoftCategorys { get; private set; }
    public static List<AttributeOption> SpaceCategorys { get; private set; }
    public static List<Category> HydropowerCategorys { get; private set; }


    /// <summary>
    /// Returns null for an unknown id. SecondId and Seletx are set only when a MajorSort option is
    /// found; Seletx joins the two names, so major "Hard" and category "Floor" give "Hard-Floor".
    /// </summary>
    public static ThirdLevelDto GetCategoryById(int categoryId)
    {
        Debug.Log(categoryId);
        Category category = Category.Categorys.Find(m => m.Id == categoryId);
        if (category != null)
        {
            ThirdLevelDto result = new ThirdLevelDto();
            result.Id = category.Id;
            result.Name = category.Name;
            result.Layer = GetAttachLayer(category);
            AttributeOption option = GetMajorSortByCategory(category);
            if (option != null)
            {
                result.SecondId = option.Id;
                result.Seletx = option.Name + "-" + result.Name;
            }
            result.ResType = (int)GetResType(category);
            return result;
        }
        return null;
    }

    /// <summary>
    /// 根据ID获取分类
    /// </summary>
    public static Category GetCategory(int categoryId)
    {
        return Category.Categorys.Find(m => m.Id == categoryId);
    }

    /// <summary>
    /// 根据专业ID获取下属分类列表
    /// </summary>
    public static List<Category> GetCategorysByMajorId(int majorId)
    {
        // majorId is compared with every option id on the category, whatever its attribute.
        // GetCategorysBySpaceId does the same with spaceId.
        return (from category in Category.Categorys
                where category.AttributeOptions.Exists(m => m == majorId)
                select category).ToList();
    }
    public static List<Category> GetCategoriesByLibraryType(LibraryType libraryType)
    {
        // Cross-joins each category's option ids with the TopSort options whose alias equals the
        // enum name, keeping categories where any pair has the same id.
        return (from category in Category.Categorys
                from attributeOption in category.AttributeOptions
                from a in Category.Attributes
                from o in a.Options
                where a.Alias == "TopSort" && attributeOption == o.Id && o.Alias == libraryType.ToString()
                select category).ToList();
    }
    public static Category GetCategoryByAlias(string alias)
    {
        return Category.Categorys.Find(m => m.Alias == alias);
    }
    /// <summary>
    /// 根据分类查找专业
    /// </summary>
    public static AttributeOption GetMajorSortByCategory(Category category)
    {
        // Returns the first MajorSort option whose id appears in the category's option list, or
        // null when there is none.
        return (from attribute in Category.Attributes
                from option in attribute.Options
                where category.AttributeOptions.Exists(m => m == option.Id && attribute.Alias == "MajorSort")
                select option).FirstOrDefault();
    }
    public static List<AttributeOption> GetSubCategorys(Category category)
    {
        return null;
    }
    public static List<Category> GetCategorysBySpaceId(int spaceId)
    {
        return (from category in Category.Categorys
                where category.AttributeOptions.Exists(m => m == spaceId)
                select category).ToList();
    }

    public static List<Brand> GetBrandsByCategorys(Category category)
    {
        // Keeps the order of Category.Brands, not the order of BrandIds.
        return (from brand in Category.Brands
                where category.BrandIds.Exists(m => m == brand.Id)
                select brand).ToList();
    }
    public static List<CategoryAttribute> GetFilters(Category category)
    {
        return (from filter in Category.Attributes
                where category != null && category.FilterIds.Exists(m => m == filter.Id)
                select filter).ToList();
    }
    public static List<CategoryAttribute> GetStyleFilters(Category category)
    {
        List<CategoryAttribute> result = (from filter in Category.Attributes
                                          where category != null && category.StyleFilterIds.Exists(m => m == filter.Id)
                                          select filter).ToList();
        // The AssetStyle and ColorsSeries attributes cached by InitCategory are put at positions 0
        // and 1, ahead of the category's own style filters, even when category is null.
        result.Insert(0, assetStyle);
        result.Insert(1, colorsSeries);
        return result;
    }
    public static ResType GetResType(Category category)
    {
        AttributeOption option = (from attribute in Category.Attributes
                                  from o in attribute.Options
                                  where attribute.Alias == "ClassifyResType" && category != null && category.AttributeOptions.Exists(m => m == o.Id)
                                  select o).FirstOrDefault();
        ResType result;
        // Falls back to Model when the category has no ClassifyResType option or the option alias
        // is not an enum name.
        if (option != null && Enum.TryParse(option.Alias, out result))
        {
            return result;
        }
        return ResType.Model;
    }
    public static AssetType GetAssetType(int typeId)
    {
        AttributeOption option = (from attribute in Category.Attributes
                                  from o in attribute.Options
                                  where attribute.Alias == "CombinationCategory" && o.Id == typeId
                                  select o).FirstOrDefault();
        AssetType result;
        if (option != null && Enum.TryParse(option.Alias, out result))
        {
            return result;
        }
        else
        {
            Debug.Log("获取素材类型失败！");
        }
        // Unknown ids or aliases that are not enum names are logged and return None.
        return AssetType.None;
    }
    public static AttachLayer GetAttachLayer(int layerId)
    {
        AttributeOption option = (from attribute in Category.Attributes
                                  from o in attribute.Options
                                  where attribute.Alias == "AttachLayer" && o.Id == layerId
                                  select o).FirstOrDefault();
        AttachLayer result;
        if (option != null && Enum.TryParse(option.Alias, out result))
        {
            return result;
        }
        // Falls back to DM, without logging, when the id or alias does not resolve.
        return AttachLayer.DM;
    }
    public static string GetCategoryAlias(int categoryId)
    {
        Category category = Category.Categorys.Find(m => m.Id == categoryId);
        if (category != null)
        {
            return category.Alias;
        }
        return string.Empty;
    }
    public static int GetOptionIdByAlias(string alias)
    {
        // Searches the options of every attribute and returns the first alias match; 0 means not
        // found.
        AttributeOption option = (from attribute in Category.Attributes
                                  from o in attribute.Options
                                  where o.Alias == alias
                                  select o).FirstOrDefault();
        if (option != null)
        {
            return option.Id;
        }
        return 0;
    }

    /// <summary>
    /// This overload returns the alias string, or null when nothing matches, whereas the int
    /// overload parses the alias into the enum.
    /// </summary>
    public static string GetAttachLayer(Category category)
    {
        return (from attribute in Category.Attributes
                from o in attribute.Options
                where attribute.Alias == "AttachLayer" && category != null && category.AttributeOptions.Exists(m => m == o.Id)
                select o.Alias).FirstOrDefault();
    }

    public static List<Category> GetCategoriesByKeyword(string keyword, LibraryType libraryType = LibraryType.Goods)
    {
        // Keywords are lowercased before the test but keyword is used as given, so "sf" matches
        // "沙发sfshafa" while "SF" does not.
        return GetCategoriesByLibraryType(libraryType)
            .FindAll(m => m.Keywords.ToLower().Contains(keyword));
    }
    public static List<Brand> GetBrandsByKeyword(string keyword)
    {
        // Unlike the category search, neither side is lowercased here, so the match is
        // case-sensitive.
        return Category.Brands
            .FindAll(m => m.Keywords.Contains(keyword));
    }
    public static List<AttributeOption> DecorStyles { get; private set; }
    public static List<AttributeOption> RoomTypes { get; private set; }
    /// <summary>
    /// Reads through to Category, so access throws while Category is null.
    /// </summary>
    public static List<DefaultDecor> DefaultDecors { get { return Category.DefaultDecors; } }
    public static void InitCategory()
    {
        // Takes the options of the first MajorSort attribute. If that attribute is absent this is
        // null and the next line throws.
        MajorCategorys =
            (from attribute in Category.Attributes 
             where attribute.Alias == "MajorSort"
             select attribute.Options).FirstOrDefault();
        // Split by alias prefix; options with neither H_ nor S_ appear in neither list.
        HardCategorys = MajorCategorys.FindAll(m => m.Alias.StartsWith("H_"));
        SoftCategorys = MajorCategorys.FindAll(m => m.Alias.StartsWith("S_"));
        // The older model's decorate menu (ConfigHelper.Category.Categorys): each major category,
        // the categories carrying its option as its second levels.
        ConfigHelper.Category.Categorys = MajorCategorys.ConvertAll(m => new Lanvafen.MelvoVio.Models.FirstLevel
        {
            Id = m.Id, Name = m.Name, Alias = m.Alias,
            SecondLevels = Category.Categorys.FindAll(c => c.AttributeOptions.Contains(m.Id))
                .ConvertAll(c => new Lanvafen.MelvoVio.Models.SecondLevel { Id = c.Id, Name = c.Name, Alias = c.Alias })
        });
        // Keeps categories that carry any option aliased H_SD, from any attribute.
        HydropowerCategorys = (from a in Category.Attributes
                from o in a.Options
                from category in Category.Categorys
                from attributeOption in category.AttributeOptions
                where attributeOption == o.Id && o.Alias == "H_SD"
                select category).ToList();
        SpaceCategorys =
            (from attribute in Category.Attributes
             where attribute.Alias == "SpaceSort"
             select attribute.Options).FirstOrDefault();
        // Find followed by .Options throws if the DecorStyle or RoomType attribute is missing.
        DecorStyles = Category.Attributes.Find(m => m.Alias == "DecorStyle").Options;
        assetStyle = Category.Attributes.Find(m => m.Alias == "AssetStyle");
        assetColor = Category.Attributes.Find(m => m.Alias == "AssetColor");
        colorsSeries = Category.Attributes.Find(m => m.Alias == "ColorsSeries");
        RoomTypes = Category.Attributes.Find(m => m.Alias == "RoomType").Options;
        ConfigHelper.Category.Styles = Category.Styles;
        ConfigHelper.Category.RoomTypes = Category.RoomTypes;
        // Replaced with an empty list before the asynchronous sync, so callers see no default
        // goods until the callback succeeds.
        ConfigHelper.Category.DefaultGoods = new List<Lanvafen.MelvoVio.Models.GoodsItem>();
        List<AssetSubItem> assetItems = new List<AssetSubItem>();
        foreach (DefaultDecor item in DefaultDecors)
        {
            assetItems.Add(new AssetSubItem() { Id = item.Id,Flag = item.Flag });
        }
        // Each default decor is sent as an Id/Flag pair. When the sync reports failure the list
        // stays empty.
        AssetHelper.SyncAssetDetails(assetItems, (success) =>
        {
            if (success)
            {
                foreach (var dd in DefaultDecors)
                {
                    AssetDetail ad = AssetHelper.GetAssetDetail(dd.Id);
                    // The check keeps the DefaultDecor key from being added twice when
                    // InitCategory runs again on a detail it has already tagged.
                    if (!ad.Groups.ContainsKey("DefaultDecor"))
                    {
                        ad.Groups.Add("DefaultDecor",1);
                    }
                    // Converted from the asset detail, then renamed to the decor's alias before
                    // being listed.
                    Lanvafen.MelvoVio.Models.GoodsItem goodsItem = ad;
                    goodsItem.Name = dd.Alias;
                    ConfigHelper.Category.DefaultGoods.Add(goodsItem);
                }
            }
        });
    }
    /// <summary>
    /// Set by InitCategory and reused by GetStyleFilters.
    /// </summary>
    static CategoryAttribute assetStyle;
    static CategoryAttribute assetColor;
    static CategoryAttribute colorsSeries;
}
