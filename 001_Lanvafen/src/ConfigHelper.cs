/*
 * Keeps the app's configuration in static state. The static constructor runs once, on first use of
 * the class. It reads the stored local key/value list, the web config and the category config, and
 * loads the environment profile, product setting and country list from Resources. It then builds
 * the province and city lists for the product's country, the unit options and the two access-level
 * lists. User preferences go through GetConfigValue and SetConfigValue on the shared localConfig
 * list, and each write saves the whole list back to storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;

/// <summary>
/// 系统配置文件
/// </summary>
public class ConfigHelper
{
    /// <summary>
    /// Backing list for GetConfigValue and SetConfigValue. Every SetConfigValue call saves this
    /// list as a whole, not only the changed entry.
    /// </summary>
    private static List<KeyValuePair> localConfig;
    private static UnitSetting unitSetting;

    static ConfigHelper()
    {
        localConfig = StorageHelper.Read<List<KeyValuePair>>("localconfig", false);
        WebConfig = StorageHelper.Read<Config>("webconfig", false);
        Category = StorageHelper.Read<CategoryConfig>("categoryconfig", false);

        EnvironmentProfile = Resources.Load<EnvironmentProfile>("Configs/EnvironmentProfile");
        ProductSetting = Resources.Load<ProductSetting>("Configs/HouseBoxSetting");


        Countries = JsonMapper.ToObject<List<Lanvafen.HouseBox.Models.Country>>(Resources.Load<TextAsset>("Configs/Countries").text);

        // Provinces cover only the country whose Id equals ProductSetting.CountryId, so
        // ProductSetting must be loaded before this line.
        Provinces = Countries.Find(m => m.Id == ProductSetting.CountryId).Provinces;

        Citys = new List<Lanvafen.HouseBox.Models.City>();
    
        // Citys flattens the cities of every province of that one country, in province order.
        Provinces.ForEach(m =>
        {
            Citys.AddRange(m.Cities);
        });

        // Factor is relative to the m entry, whose Factor is 1. For example, 2.5 multiplied by the
        // mm Factor of 1000 and formatted with F0 gives 2500.
        UnitOptions = new List<UnitSetting>
        {
            new UnitSetting()
            {
                Name = "mm",
                Unit = "mm",
                Factor = 1000,
                Format = "F0"
            },
            new UnitSetting()
            {
                Name = "cm",
                Unit = "cm",
                Factor = 100,
                Format = "F1"
            },
            new UnitSetting()
            {
                Name = "m",
                Unit = "m",
                Factor = 1,
                Format = "F3"
            }
        };

        // The saved "Unit" string is matched against UnitOptions.Unit, with "mm" as the default
        // when nothing is saved. An unknown saved value falls back to the first option, mm.
        unitSetting = UnitOptions.Find(m => m.Unit == GetConfigValue("Unit", "mm"));
        

        if (unitSetting == null)
            unitSetting = UnitOptions.First();

        AssetAccessLevels = new List<Lanvafen.MelvoVio.Models.AccessLevel>()
        {
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=0,
                Name="个人可见"
            },
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=1,
                Name="企业内可见"
            },
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=2,
                Name="完全公开"
            }
        };

        // Plan levels run from Id 1 to 3, while asset levels run from Id 0 to 2, so the two lists
        // cannot share ids.
        PlanAccessLevels = new List<Lanvafen.MelvoVio.Models.AccessLevel>()
        {
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=1,
                Name="方案保密"
            },
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=2,
                Name="企业内公开"
            },
            new Lanvafen.MelvoVio.Models.AccessLevel()
            {
                Id=3,
                Name="方案公开"
            }
        };
    }


    public static Config WebConfig { get; internal set; }

    public static List<Lanvafen.HouseBox.Models.Country> Countries { get; private set; }

    public static List<Lanvafen.HouseBox.Models.Province> Provinces { get; private set; }

    public static List<Lanvafen.HouseBox.Models.City> Citys { get; private set; }


    public static CategoryConfig Category { get; private set; }

    public static EnvironmentProfile EnvironmentProfile { get; private set; }

    public static List<UnitSetting> UnitOptions { get; private set; }

    public static List<Lanvafen.MelvoVio.Models.AccessLevel> AssetAccessLevels { get; private set; }

    public static List<Lanvafen.MelvoVio.Models.AccessLevel> PlanAccessLevels { get; private set; }

    public static UnitSetting Unit
    {
        get
        {
            return unitSetting;
        }
        set
        {
            unitSetting = value;
            // Only the Unit string is persisted, and that is the same key the static constructor
            // matches on at the next start.
            SetConfigValue("Unit", unitSetting.Unit);
        }
    }

    public static SizeLineType SizeLineType
    {
        get
        {
            // The value is stored as the enum member name. Enum.Parse throws if the stored text is
            // not a member name of SizeLineType.
            return (SizeLineType)Enum.Parse(typeof(SizeLineType), GetConfigValue("SizeLineType", SizeLineType.CenterLine.ToString()));
        }
        set
        {
            SetConfigValue("SizeLineType", value.ToString());
        }
    }

    public static ProductSetting ProductSetting { get; private set; }


    public static string GetAliasBySortId(int sortId)
    {
        return WebConfigHelper.GetCategoryAlias(sortId);
    }

    public static void GetSortsBySecondAlias(string alias, out int firstSort, out int secondSort, out List<ThirdLevel> thirdLevels)
    {
        // Flattens every first-level and second-level category pair and takes the first pair whose
        // second-level Alias matches. When aliases are duplicated, the earliest first-level
        // category wins.
        var result = Category.Categorys.SelectMany(
            firstLevel => firstLevel.SecondLevels,
            (firstLevel, secondLevel) => new { firstLevel, secondLevel })
            .Where(a => a.secondLevel.Alias == alias)
            .Select(a => new { a.firstLevel, a.secondLevel, a.secondLevel.ThirdLevels }).FirstOrDefault();

        if (result != null)
        {
            firstSort = result.firstLevel.Id;
            secondSort = result.secondLevel.Id;
            thirdLevels = result.ThirdLevels;
        }
        else
        {
            // If no alias matches, both sort ids come back as -1 and thirdLevels as null, so
            // callers must check for these.
            firstSort = -1;
            secondSort = -1;
            thirdLevels = null;
        }
    }


    internal static string Version
    {
        get
        {
            return Application.version;
        }
    }

	internal static string DeviceModel
	{
		get
		{
            // On desktop the value is the processor type and the graphics device name joined by
            // "|". On other devices it is the device model.
            if (SystemInfo.deviceType == DeviceType.Desktop)
                return SystemInfo.processorType + "|" + SystemInfo.graphicsDeviceName;
            
            return SystemInfo.deviceModel;
		}
	}
    
    internal static string DeviceId
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    internal static string Platform
    {
        get
        {
			return Application.platform.ToString();
        }
    }

    internal static string UsageTime
    {
        get
        {
            // The value is stored and returned as a string, with "0" when nothing has been saved
            // yet.
            return GetConfigValue("UsageTime", "0");
        }

        set
        {
            SetConfigValue("UsageTime", value);
        }
    }

    internal static string Address {
        get
        {
            return GetConfigValue("Address", "http://127.0.0.1/");
        }

        set
        {
            SetConfigValue("Address", value);
        }
    }

    public static string GetConfigValue(string key,string defaultValue)
    {
        // The lookup is linear, and on a repeated key the first matching entry is the one
        // returned.
        var value = localConfig.Find(m => m.Key == key);

        if (value != null)
            return value.Value;

        return defaultValue;
    }

    public static void SetConfigValue(string key,string value)
    {
        var kv = localConfig.Find(m => m.Key == key);

        // An existing key is changed in place and a new key is appended, so the list never gains a
        // duplicate through this method.
        if (kv != null)
            kv.Value = value;
        else
            localConfig.Add(new KeyValuePair(key, value));

        StorageHelper.Save(localConfig, "localconfig");
    }

    public static void OpenURL(string url)
    {
        // Nothing opens for a null or empty url. Otherwise a non-empty ProductSetting.Link
        // replaces whatever url was passed.
        if (!string.IsNullOrEmpty(url))
        {
            if (!string.IsNullOrEmpty(ProductSetting.Link))
                url = ProductSetting.Link;

            Application.OpenURL(url);
        }
    }
}
