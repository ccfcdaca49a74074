using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts texts into the current language: single strings (a text key or a Chinese source text),
/// message keys (InfoStr, MessageInfoStr), and whole views, whose Text components are looked up by
/// their path in the view.
/// </summary>
public static class LanguageHelper
{
    private const string InfoPrefix = "InfoStrView.";
    private const string MessagePrefix = "MessageInfoStrView.";

    private static readonly Regex numberPattern = new Regex(@"-?\d+(\.\d+)?");

    /// <summary>
    /// The text in the current language for a key, or for a Chinese source text; the argument
    /// itself when there is no translation.
    /// </summary>
    public static string Lang(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }
        LanguageManager manager = LanguageManager.Instance;
        string text = manager.GetText(key);
        if (text != null)
        {
            return text;
        }
        if (!manager.LauageTypeIsChinese)
        {
            string path = manager.FindKeyByChinese(key);
            if (path != null)
            {
                string translated;
                if (manager.DicLauguageCache.TryGetValue(path, out translated) && !string.IsNullOrEmpty(translated))
                {
                    return translated;
                }
            }
        }
        return key;
    }

    /// <summary>
    /// The text of an InfoStr key (tips and errors); any other text is translated as by Lang.
    /// </summary>
    public static string GetInfoString(string tips)
    {
        if (string.IsNullOrEmpty(tips))
        {
            return tips;
        }
        return LanguageManager.Instance.GetText(InfoPrefix + tips) ?? Lang(tips);
    }

    /// <summary>
    /// The text of a MessageInfoStr key (message box titles, texts and buttons); any other text is
    /// translated as by Lang.
    /// </summary>
    public static string Messlang(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }
        return LanguageManager.Instance.GetText(MessagePrefix + key) ?? Lang(key);
    }

    public static void GetMessageInfo(ref string titleStr, ref string contextStr, ref string trueStr, ref string falseStr, ref string cancelStr)
    {
        contextStr = Messlang(contextStr);
        GetMessageInfo(ref titleStr, ref trueStr, ref falseStr, ref cancelStr);
    }

    public static void GetMessageInfo(ref string titleStr, ref string trueStr, ref string falseStr, ref string cancelStr)
    {
        titleStr = Messlang(titleStr);
        trueStr = Messlang(trueStr);
        falseStr = Messlang(falseStr);
        cancelStr = Messlang(cancelStr);
    }

    /// <summary>
    /// Turns a label showing a number back into a format template: the first number becomes {0}
    /// ("共 12 张" gives "共 {0} 张"), so a label can be filled again after it was filled once. A
    /// text that already has {0}, or has no number, is returned as it is.
    /// </summary>
    public static string ChangeDynamicStr(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Contains("{0}"))
        {
            return text;
        }
        string escaped = text.Replace("{", "{{").Replace("}", "}}");
        return numberPattern.Replace(escaped, "{0}", 1);
    }

    /// <summary>
    /// Switches the app to a language: its texts are loaded, every loaded screen is translated
    /// again and MyEventType.ChangeLanguage is raised with the new language.
    /// </summary>
    public static void LauguageTypeControl(LauguageType type)
    {
        LanguageManager.Instance.SetLauguage(type);
        MonoBehaviour control = ViewHelper.View as MonoBehaviour;
        if (control)
        {
            ChangeLauguage(control.transform, null);
        }
        foreach (KeyValuePair<UIType, GameObject> item in new List<KeyValuePair<UIType, GameObject>>(Singleton<UIManager>.Instance.UIViews))
        {
            if (item.Value)
            {
                ChangeLauguage(item.Value.transform, null);
            }
        }
        EventDispatcher.TriggerEvent(MyEventType.ChangeLanguage, type);
    }

    /// <summary>
    /// Translates a view: each Text below the transform gets the text keyed by its path
    /// ("View.Child.Text", "(Clone)" left out) when the current language has one, and on a view
    /// marked with LanguageView every LanguageItem is translated too.
    /// </summary>
    public static void ChangeLauguage(Transform trans, string path)
    {
        if (!trans)
        {
            return;
        }
        if (trans.GetComponent<LanguageView>())
        {
            foreach (LanguageItem item in trans.GetComponentsInChildren<LanguageItem>(true))
            {
                item.Refresh();
            }
        }
        TranslateTexts(trans, path);
    }

    private static void TranslateTexts(Transform trans, string path)
    {
        string localPath = (path + trans.name + ".").Replace("(Clone)", string.Empty);
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (child.childCount > 0)
            {
                TranslateTexts(child, localPath);
            }
            Text text = child.GetComponent<Text>();
            if (text != null)
            {
                string value = LanguageManager.Instance.GetText(localPath + child.name);
                if (!string.IsNullOrEmpty(value))
                {
                    text.text = value;
                }
            }
        }
    }
}
