// Stand-in for the Baidu machine translation service (an outside web service that is not part of this project):
// no translation is fetched; every request reports failure and hands the texts back unchanged.
using System;
using UnityEngine;

/// <summary>
/// Machine translation of a batch of texts for the translation editor. The outside service is not
/// reachable from this build, so each request answers at once with success false and the source
/// texts, one per input, in input order.
/// </summary>
public static class BaiduTranslator
{
    /// <param name="texts">the texts to translate</param>
    /// <param name="from">source language code, e.g. "zh"</param>
    /// <param name="to">target language code, e.g. "en"</param>
    /// <param name="callback">success flag and the texts, one per input</param>
    public static void Get(string[] texts, string from, string to, Action<bool, string[]> callback)
    {
        string[] result = texts == null ? new string[0] : (string[])texts.Clone();
        Debug.LogWarning(string.Format("BaiduTranslator: no translation service; {0} text(s) {1}->{2} left untranslated", result.Length, from, to));
        if (callback != null)
        {
            callback(false, result);
        }
    }
}
