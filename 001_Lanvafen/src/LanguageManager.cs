using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current language and its texts. Texts are keyed by their path in a view ("View.Child.Text",
/// "InfoStrView.&lt;key&gt;") and come from the LanguageProfile assets under Resources/Language/&lt;language&gt;/,
/// overlaid by the edits the translation editor saved for that language and view. Chinese is the
/// source language: every other language falls back to it.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
    private const string ProfileFolder = "Language/";

    private LauguageType lauguage;
    private Dictionary<string, string> dicLauguageCache_CN;
    private Dictionary<string, string> dicLauguageCache;
    private Dictionary<string, string> keyByChinese;
    private List<string> viewNames;

    /// <summary>
    /// The offered languages by code (the LauguageType name).
    /// </summary>
    public Dictionary<string, LanguageCodeSetting> languageSetDict;

    protected override void Init()
    {
        languageSetDict = new Dictionary<string, LanguageCodeSetting>();
        foreach (LanguageCodeSetting setting in CodeSettings())
        {
            languageSetDict[setting.Code] = setting;
        }

        dicLauguageCache_CN = new Dictionary<string, string>();
        viewNames = new List<string>();
        LoadProfiles(LauguageType.Chinese, dicLauguageCache_CN, viewNames);

        // The stored choice wins; without one the product's own language is used.
        LauguageType type = ConfigHelper.ProductSetting != null ? ConfigHelper.ProductSetting.Lauguage : LauguageType.Chinese;
        LauguageType stored;
        if (Enum.TryParse(ConfigHelper.GetConfigValue("Language", type.ToString()), out stored))
        {
            type = stored;
        }
        SetLauguage(type);
    }

    public LauguageType Lauguage
    {
        get { return lauguage; }
    }

    public bool LauageTypeIsChinese
    {
        get { return lauguage == LauguageType.Chinese; }
    }

    /// <summary>
    /// Chinese texts by key.
    /// </summary>
    public Dictionary<string, string> DicLauguageCache_CN
    {
        get { return dicLauguageCache_CN; }
    }

    /// <summary>
    /// Texts of the current language by key (the Chinese ones when Chinese is current).
    /// </summary>
    public Dictionary<string, string> DicLauguageCache
    {
        get { return dicLauguageCache; }
    }

    public LanguageCodeSetting GetCurlanguageCodeSetting
    {
        get
        {
            LanguageCodeSetting setting;
            if (!languageSetDict.TryGetValue(lauguage.ToString(), out setting))
            {
                setting = new LanguageCodeSetting(lauguage.ToString(), lauguage.ToString(), lauguage.ToString().ToLowerInvariant());
            }
            return setting;
        }
    }

    /// <summary>
    /// Makes the language current and loads its texts. Callers refresh the open views
    /// (LanguageHelper.LauguageTypeControl).
    /// </summary>
    public void SetLauguage(LauguageType type)
    {
        lauguage = type;
        keyByChinese = null;
        if (type == LauguageType.Chinese)
        {
            dicLauguageCache = dicLauguageCache_CN;
            return;
        }
        dicLauguageCache = new Dictionary<string, string>();
        List<string> names = new List<string>(viewNames);
        LoadProfiles(type, dicLauguageCache, names);
        // Texts saved by the translation editor replace the shipped ones, view by view.
        foreach (string view in names)
        {
            KeyValuesInfo edited = StorageHelper.Read<KeyValuesInfo>(type + view, true);
            if (edited == null || edited.ConfigInfo == null)
            {
                continue;
            }
            foreach (KeyValuesNode node in edited.ConfigInfo)
            {
                if (node != null && !string.IsNullOrEmpty(node.Key) && !string.IsNullOrEmpty(node.Value))
                {
                    dicLauguageCache[node.Key] = node.Value;
                }
            }
        }
    }

    /// <summary>
    /// The text for a key in the current language, else in Chinese; null when neither has one.
    /// </summary>
    public string GetText(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        string text;
        if (dicLauguageCache.TryGetValue(key, out text) && !string.IsNullOrEmpty(text))
        {
            return text;
        }
        if (dicLauguageCache_CN.TryGetValue(key, out text) && !string.IsNullOrEmpty(text))
        {
            return text;
        }
        return null;
    }

    /// <summary>
    /// The text for a message key such as "InfoStrView.Create_Num_Plan"; the key itself when no
    /// language has it.
    /// </summary>
    public string GetInfoStr(string key)
    {
        return GetText(key) ?? key;
    }

    /// <summary>
    /// The key whose Chinese text is exactly the given text, or null.
    /// </summary>
    public string FindKeyByChinese(string chinese)
    {
        if (string.IsNullOrEmpty(chinese))
        {
            return null;
        }
        if (keyByChinese == null)
        {
            keyByChinese = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in dicLauguageCache_CN)
            {
                if (!string.IsNullOrEmpty(pair.Value) && !keyByChinese.ContainsKey(pair.Value))
                {
                    keyByChinese.Add(pair.Value, pair.Key);
                }
            }
        }
        string key;
        return keyByChinese.TryGetValue(chinese, out key) ? key : null;
    }

    private static void LoadProfiles(LauguageType type, Dictionary<string, string> texts, List<string> names)
    {
        LanguageProfile[] profiles = Resources.LoadAll<LanguageProfile>(ProfileFolder + type + "/");
        if (profiles == null)
        {
            return;
        }
        foreach (LanguageProfile profile in profiles)
        {
            if (profile == null)
            {
                continue;
            }
            if (!names.Contains(profile.name))
            {
                names.Add(profile.name);
            }
            if (profile.Items == null)
            {
                continue;
            }
            foreach (LanguageItemProfile item in profile.Items)
            {
                if (item != null && !string.IsNullOrEmpty(item.chKey))
                {
                    texts[item.chKey] = item.otherValue;
                }
            }
        }
    }

    /// <summary>
    /// Every LauguageType with its own name and its code at the translation service.
    /// </summary>
    private static IEnumerable<LanguageCodeSetting> CodeSettings()
    {
        yield return new LanguageCodeSetting("Chinese", "简体中文", "zh");
        yield return new LanguageCodeSetting("English", "English", "en");
        yield return new LanguageCodeSetting("ChineseTraditional", "繁體中文", "cht");
        yield return new LanguageCodeSetting("Cantonese", "粵語", "yue");
        yield return new LanguageCodeSetting("Japanese", "日本語", "jp");
        yield return new LanguageCodeSetting("Korean", "한국어", "kor");
        yield return new LanguageCodeSetting("Spanish", "Español", "spa");
        yield return new LanguageCodeSetting("French", "Français", "fra");
        yield return new LanguageCodeSetting("Thai", "ไทย", "th");
        yield return new LanguageCodeSetting("Arabic", "العربية", "ara");
        yield return new LanguageCodeSetting("Russian", "Русский", "ru");
        yield return new LanguageCodeSetting("Portuguese", "Português", "pt");
        yield return new LanguageCodeSetting("German", "Deutsch", "de");
        yield return new LanguageCodeSetting("Italian", "Italiano", "it");
        yield return new LanguageCodeSetting("Greek", "Ελληνικά", "el");
        yield return new LanguageCodeSetting("Dutch", "Nederlands", "nl");
        yield return new LanguageCodeSetting("Polish", "Polski", "pl");
        yield return new LanguageCodeSetting("Bulgarian", "Български", "bul");
        yield return new LanguageCodeSetting("Estonia", "Eesti", "est");
        yield return new LanguageCodeSetting("Danish", "Dansk", "dan");
        yield return new LanguageCodeSetting("Finnish", "Suomi", "fin");
        yield return new LanguageCodeSetting("Czech", "Čeština", "cs");
        yield return new LanguageCodeSetting("Romanian", "Română", "rom");
        yield return new LanguageCodeSetting("Slovenia", "Slovenščina", "slo");
        yield return new LanguageCodeSetting("Swedish", "Svenska", "swe");
        yield return new LanguageCodeSetting("Hungarian", "Magyar", "hu");
        yield return new LanguageCodeSetting("Vietnamese", "Tiếng Việt", "vie");
    }
}
