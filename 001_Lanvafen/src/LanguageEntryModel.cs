/*
 * Keeps two dictionaries keyed by view name: viewLanguageDict holds Chinese source entries from
 * bundled profiles, and copyLanguageDict holds working translations for the current language,
 * aligned by GetLanguageJson to the same keys and order. The editor reads and edits working nodes
 * in place; SaveJsonFile and ResetAllViewLanguage persist them per view under the language name
 * plus the view name, and pack export and import move the whole working dictionary through a
 * binary file. Machine translation sends each view's Chinese values to BaiduTranslator and writes
 * the results back by list index, which depends on that alignment. LauguageTypeControl walks live
 * UI hierarchies and puts working values into Text components as a preview.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
public class LanguageEntryModel : Singleton<LanguageEntryModel>
{
    private string saveFile;
    /// <summary>
    /// Chinese source per view: Key is each entry's chKey and Value its Chinese text from
    /// otherValue.
    /// </summary>
    public Dictionary<string, KeyValuesInfo> viewLanguageDict = new Dictionary<string, KeyValuesInfo>();
    /// <summary>
    /// Working translations for the current language; GetCopyData hands out these node objects, and
    /// they are edited in place.
    /// </summary>
    public Dictionary<string, KeyValuesInfo> copyLanguageDict = new Dictionary<string, KeyValuesInfo>();

    public LanguageEntryModel()
    {
    }

    public string SaveFile { get => saveFile; set => saveFile = value; }


    public void GetLanguageJson()
    {
        string path = $"Language/Chinese/";
        // Each profile under Language/Chinese stands for one view, and its asset name is that
        // view's key in both dictionaries.
        LanguageProfile[] profiles = Resources.LoadAll<LanguageProfile>(path);
        KeyValuesInfo dic = null;
        foreach (var item in profiles)
        {
            ///第1步 中文库
            if (item != null)
            {
                dic = new KeyValuesInfo();
                dic.ConfigInfo = new List<KeyValuesNode>();
                foreach (LanguageItemProfile item1 in item.Items)
                {
                    KeyValuesNode node = new KeyValuesNode();
                    node.Key = item1.chKey;
                    node.Value = item1.otherValue;
                    dic.ConfigInfo.Add(node);
                }
            }
            // A view already loaded keeps its first source list; repeat calls do not replace it.
            if (!viewLanguageDict.ContainsKey(item.name))
            {
                viewLanguageDict.Add(item.name, dic);
            }
            //第2步 多语言JSON文件
            KeyValuesInfo keyPairs = StorageHelper.Read<KeyValuesInfo>(Singleton<LanguageManager>.Instance.Lauguage + item.name, nullable: true);
            if (keyPairs == null)
            {
                //这里我们第一次加载的是JSON文件，但是还没有文件，所以只能手动加载一次
                string filePath = $"Language/{Singleton<LanguageManager>.Instance.Lauguage}/{item.name}";
                LanguageProfile langeProfile = Resources.Load<LanguageProfile>(filePath);
                //然后第二次加载我们内置的多语言，所以加载不存在问题
                if (langeProfile != null)
                {
                    keyPairs = new KeyValuesInfo();
                    keyPairs.ConfigInfo = new List<KeyValuesNode>();
                    foreach (LanguageItemProfile item1 in langeProfile.Items)
                    {
                        KeyValuesNode node = new KeyValuesNode();
                        node.Key = item1.chKey;
                        node.Value = item1.otherValue;
                        keyPairs.ConfigInfo.Add(node);
                    }
                }
                // With neither stored nor bundled data, every Chinese key starts with an empty
                // value.
                if (keyPairs == null)
                {
                    keyPairs = new KeyValuesInfo();
                    keyPairs.ConfigInfo = new List<KeyValuesNode>();
                    foreach (KeyValuesNode p in dic.ConfigInfo)
                    {
                        KeyValuesNode node = new KeyValuesNode();
                        node.Key = p.Key;
                        node.Value = string.Empty;
                        keyPairs.ConfigInfo.Add(node);
                    }
                }
            }
            // Rebuilds the working list in Chinese key order, reusing nodes with matching keys and
            // adding blanks. Example: Chinese keys A, B, C and working nodes B="x", D="y" give
            // A="", B="x", C=""; D is dropped.
            List<KeyValuesNode> newKeyValueList = new List<KeyValuesNode>();
            KeyValuesNode resultNode = null;
            foreach (KeyValuesNode p in dic.ConfigInfo)
            {
                resultNode = null;
                foreach (KeyValuesNode q in keyPairs.ConfigInfo)
                {
                    if (q.Key == p.Key)
                    {
                        resultNode = q;
                        break;
                    }
                }
                if (resultNode == null)
                {
                    resultNode = new KeyValuesNode();
                    resultNode.Key = p.Key;
                    resultNode.Value = string.Empty;
                }
                newKeyValueList.Add(resultNode);
            }
            keyPairs.ConfigInfo = newKeyValueList;

            // Unlike the source entry, the working entry is replaced on every call, discarding
            // unsaved in-memory edits.
            if (!copyLanguageDict.ContainsKey(item.name))
            {
                copyLanguageDict.Add(item.name, keyPairs);
            }
            else
            {
                copyLanguageDict[item.name] = keyPairs;
            }
        }
    }

    /// <summary>
    /// 导出txt
    /// </summary>
    public void ExportTxt()
    {
        string path = FileBrowser.SaveFileDialog("语言(*.txt)\0*.txt", "导出文本",
      Singleton<LanguageManager>.Instance.Lauguage + ".txt");
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        //拷贝中文
        Dictionary<string, KeyValuesInfo> txtLanguageDict =
        new Dictionary<string, KeyValuesInfo>();

        // Deep copy, so the translations merged below never change the working dictionary the
        // editor shows.
        foreach (var p in copyLanguageDict)
        {
            KeyValuesInfo keyValue = new KeyValuesInfo();
            keyValue.ConfigInfo = new List<KeyValuesNode>();
            foreach (KeyValuesNode keyValues in copyLanguageDict[p.Key].ConfigInfo)
            {
                KeyValuesNode node = new KeyValuesNode();
                node.Key = keyValues.Key;
                node.Value = keyValues.Value;
                keyValue.ConfigInfo.Add(node);
            }
            txtLanguageDict.Add(p.Key, keyValue);
        }
        List<string> traList = null;
        LanguageCodeSetting setting = Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        //执行的次数
        int leng = 0;
        // Sends one request per view, from "zh" to the current language's TranslateCode; replies
        // may arrive in any order.
        foreach (var item in viewLanguageDict.Keys)
        {
            traList = new List<string>();
            foreach (KeyValuesNode p in viewLanguageDict[item].ConfigInfo)
            {
                traList.Add(p.Value);
            }
            //百度翻译
            BaiduTranslator.Get(traList.ToArray(), "zh",
                setting.TranslateCode,
                (bool bol, string[] list) =>
                {
                    List<KeyValuesNode> valuePairs =
                    new List<KeyValuesNode>();
                    for (int i = 0; i < list.Length; i++)
                    {
                        KeyValuesNode node = new KeyValuesNode();
                        // Pairing by index i assumes the source and working lists have the same
                        // order and length, as GetLanguageJson arranges.
                        node.Key = viewLanguageDict[item].ConfigInfo[i].Key;
                        //不需要替换的话，英文翻译原来的值
                        if (string.IsNullOrEmpty(txtLanguageDict[item].ConfigInfo[i].Value))
                        {
                            node.Value = list[i];
                        }
                        else
                        {
                            node.Value = txtLanguageDict[item].ConfigInfo[i].Value;
                        }
                        valuePairs.Add(node);
                    }
                    txtLanguageDict[item].ConfigInfo = valuePairs;
                    // Counts replies and writes the file once the count equals the number of views
                    // in the copy, so it relies on both dictionaries having the same keys. With
                    // three views, the third reply triggers Export.
                    leng++;
                    if (leng == txtLanguageDict.Count)
                    {
                        Export(txtLanguageDict, path);
                    }
                });
        }
    }


    /// <summary>
    /// Builds text with a dashed header per view, taken from its first source node's value. Each
    /// remaining node then gets one line: a short MD5 of its key, a tab, its Chinese text padded by
    /// PadRightWhileDouble to width 16, a tab, and the merged translation. The loop starts at 1
    /// because node 0 served as the header.
    /// </summary>
    private void Export(Dictionary<string, KeyValuesInfo> txtLanguageDict, string path)
    {
        string strTxt = string.Empty;
        foreach (var item in viewLanguageDict)
        {
            strTxt += "\r\n\r\n--------------" + item.Value.ConfigInfo[0].Value + "----------------------";
            for (int i = 1; i < item.Value.ConfigInfo.Count; i++)
            {
                strTxt += "\r\n" + Md5Hash.ShortMd5Hash(item.Value.ConfigInfo[i].Key) + "\t" + StringUtility.PadRightWhileDouble(item.Value.ConfigInfo[i].Value, 16) + "\t";
                strTxt += txtLanguageDict[item.Key].ConfigInfo[i].Value;
            }
        }

        // Overwrites any existing file at the path.
        File.WriteAllText(path, strTxt);
    }

    /// <summary>
    /// 保存当前面板多语言JSON
    /// </summary>
    public void SaveJsonFile(string viewName)
    {
        // Throws if viewName is not in copyLanguageDict; GetLanguageJson reads back this same key.
        StorageHelper.Save(copyLanguageDict[viewName], Singleton<LanguageManager>.Instance.Lauguage + viewName);
    }

    /// <summary>
    /// 导出语言包
    /// （全部游戏）
    /// </summary>
    public void ExportLanguage()
    {
        string path = FileBrowser.SaveFileDialog("语言(*.lang)\0*.lang", "导出语言包",
          Singleton<LanguageManager>.Instance.Lauguage + ".lang");

        if (!string.IsNullOrEmpty(path))
        {
            LanguageSetting languageSetting = new LanguageSetting();
            languageSetting.languageType = Singleton<LanguageManager>.Instance.Lauguage.ToString();
            // The working dictionary itself is assigned, not copied, before writing.
            languageSetting.keyValueInfoDict = copyLanguageDict;
            StorageHelper.SaveBinary(languageSetting, path);
            HTTPEvents.InfoTipsHandle(InfoStr.Export_Success);
        }
    }

    public string ImportLanguage()
    {
        string path = FileBrowser.OpenFileDialog("语言(*.lang)\0*.lang", "打开");
        if (!string.IsNullOrEmpty(path))
        {
            var _lang = StorageHelper.ReadBinary<LanguageSetting>(path);
            // The whole working dictionary is replaced with the file's contents, so views missing
            // from the pack disappear from it; the file's languageType is not used here.
            copyLanguageDict = _lang.keyValueInfoDict;
        }
        // Returns the chosen path, empty on cancel, so the caller can tell whether to rebuild its
        // lists.
        return path;
    }
    private void CreateJsonFile(string path, List<KeyValuesNode> keyValueList)
    {
        if (File.Exists(path))
        {
            File.WriteAllText(path, CreateJsonData(keyValueList));
            Debug.Log("创建完成");
        }
        else
        {
            // The stream from File.Create is closed before WriteAllText opens the file again; both
            // branches end with the same write.
            FileStream fileStream = File.Create(path);
            fileStream.Close();
            File.WriteAllText(path, CreateJsonData(keyValueList));
        }
    }

    private string CreateJsonData(List<KeyValuesNode> keyValueList)
    {
        KeyValuesInfo keyValuesInfo = new KeyValuesInfo();
        keyValuesInfo.ConfigInfo = new List<KeyValuesNode>();
        // The list passed in is serialized as given; it replaces the empty list created just
        // before.
        keyValuesInfo.ConfigInfo = keyValueList;
        return JsonUtility.ToJson(keyValuesInfo);
    }

    /// <summary>
    /// 获取拷贝数据
    /// </summary>
    /// <param name="viewName"></param>
    /// <param name="keyValuePair"></param>
    /// <returns></returns>
    public KeyValuesNode GetCopyData(string viewName, KeyValuesNode keyValuePair)
    {
        // Returns the live node from the working dictionary, so setting its Value edits the data
        // SaveJsonFile persists; with duplicate keys the first match wins.
        if (copyLanguageDict.ContainsKey(viewName))
        {
            foreach (KeyValuesNode dict in copyLanguageDict[viewName].ConfigInfo)
            {
                if (dict.Key == keyValuePair.Key)
                {
                    return dict;
                }
            }
        }
        KeyValuesNode value = new KeyValuesNode();
        value.Key = keyValuePair.Key;
        value.Value = string.Empty;
        // For a missing view or key, a blank node is appended (and the view entry created if
        // needed), so later lookups return that same node.
        if (!copyLanguageDict.ContainsKey(viewName))
        {
            copyLanguageDict[viewName] = new KeyValuesInfo { ConfigInfo = new List<KeyValuesNode>() };
        }
        copyLanguageDict[viewName].ConfigInfo.Add(value);
        return value;
    }

    public void ResetOneViewLanguage(string name)
    {
        KeyValuesInfo keyPairs = null;
        string filePath =
            $"Language/{Singleton<LanguageManager>.Instance.Lauguage}/{name}";
        LanguageProfile langeProfile = Resources.Load<LanguageProfile>(filePath);
        // With no bundled profile for this view, the working entry is left as it was. The result
        // is not saved here; it is persisted by the controller's save on switch or close.
        if (langeProfile != null)
        {
            keyPairs = new KeyValuesInfo();
            keyPairs.ConfigInfo = new List<KeyValuesNode>();
            foreach (LanguageItemProfile item1 in langeProfile.Items)
            {
                KeyValuesNode node = new KeyValuesNode();
                node.Key = item1.chKey;
                node.Value = item1.otherValue;
                keyPairs.ConfigInfo.Add(node);
            }
            copyLanguageDict[name] = keyPairs;
        }
    }

    public void ResetAllViewLanguage()
    {
        foreach (var item in viewLanguageDict.Keys)
        {
            string filePath =
            $"Language/{Singleton<LanguageManager>.Instance.Lauguage}/{item}";
            LanguageProfile langeProfile = Resources.Load<LanguageProfile>(filePath);
            if (langeProfile != null)
            {
                KeyValuesInfo keyPairs = new KeyValuesInfo();
                keyPairs.ConfigInfo = new List<KeyValuesNode>();
                foreach (LanguageItemProfile item1 in langeProfile.Items)
                {
                    KeyValuesNode node = new KeyValuesNode();
                    node.Key = item1.chKey;
                    node.Value = item1.otherValue;
                    keyPairs.ConfigInfo.Add(node);
                }
                copyLanguageDict[item] = keyPairs;
                //存储
                StorageHelper.Save(copyLanguageDict[item],
                    Singleton<LanguageManager>.Instance.Lauguage + item);
            }
        }
    }


    public void TranslateOneView(string view, System.Action TranslateAction)
    {
        List<string> traList = new List<string>();
        LanguageCodeSetting setting =
            Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        // The Chinese source values are the text sent for translation.
        foreach (KeyValuesNode p in viewLanguageDict[view].ConfigInfo)
        {
            traList.Add(p.Value);
        }
        BaiduTranslator.Get(traList.ToArray(), "zh",
            setting.TranslateCode, (bool bol, string[] list) =>
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // Only empty working values are filled, so manual translations are kept; index
                    // i pairs reply and working node, relying on matching order.
                    if (string.IsNullOrEmpty(copyLanguageDict[view].ConfigInfo[i].Value))
                    {
                        copyLanguageDict[view].ConfigInfo[i].Value = list[i];
                    }
                }
                TranslateAction.Invoke();
            });
    }

    public void TranslateAllView(string curView, System.Action action)
    {
        List<string> traList = null;
        LanguageCodeSetting setting =
            Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting;
        foreach (var item in viewLanguageDict.Keys)
        {
            traList = new List<string>();
            foreach (KeyValuesNode p in viewLanguageDict[item].ConfigInfo)
            {
                traList.Add(p.Value);
            }
            BaiduTranslator.Get(traList.ToArray(), "zh",
                setting.TranslateCode, (bool bol, string[] list) =>
                {
                    // Unlike TranslateOneView, every working value of the view is replaced, manual
                    // edits included, by fresh nodes keyed by the source keys.
                    List<KeyValuesNode> valuePairs = new List<KeyValuesNode>();
                    for (int i = 0; i < list.Length; i++)
                    {
                        KeyValuesNode node = new KeyValuesNode();
                        node.Key = viewLanguageDict[item].ConfigInfo[i].Key;
                        node.Value = list[i];
                        valuePairs.Add(node);
                    }
                    copyLanguageDict[item].ConfigInfo = valuePairs;
                    // Only the reply for curView triggers the callback; the others update data
                    // only.
                    if (curView == item)
                    {
                        action.Invoke();
                    }
                });
        }
    }

    public void LauguageTypeControl()
    {
        // Applies values to the ViewHelper view if there is one, and then to every view the UI
        // manager holds.
        if (ViewHelper.View != null)
        {
            var gameObject = (ViewHelper.View as MonoBehaviour).gameObject;
            ChangeLauguage(gameObject.transform);
        }
        foreach (KeyValuePair<UIType, GameObject> item in Singleton<UIManager>.Instance.UIViews)
        {
            // Unity's bool conversion of a GameObject skips destroyed entries.
            if (item.Value)
            {
                ChangeLauguage(item.Value.transform);
            }
        }
    }

    /// <summary>
    /// Objects with a LanguageView first have every child LanguageItem set from
    /// LanguageHelper.Lang. Then a dotted path is built from object names with "(Clone)" removed:
    /// under "ShopView(Clone)", a Text named "Title" is looked up as "ShopView.Title", and a Text
    /// "Buy" under a child "Panel" as "ShopView.Panel.Buy". Children that have children are
    /// recursed into before their own Text is checked.
    /// </summary>
    public void ChangeLauguage(Transform trasform, string path = null)
    {
        if (trasform.GetComponent<LanguageView>())
        {
            LanguageItem[] items = trasform.GetComponentsInChildren<LanguageItem>();
            foreach (LanguageItem i in items)
            {
                i.Text.text = LanguageHelper.Lang(i.Key);
            }
        }
        string str = path + trasform.name + ".";
        str = str.Replace("(Clone)", string.Empty);
        foreach (Transform tra in trasform)
        {
            if (tra.childCount > 0)
            {
                ChangeLauguage(tra, str);
            }
            Text text = tra.GetComponent<Text>();
            if (text != null)
            {
                string result = ShowText(str + text.gameObject.name);
                // A Text keeps its current content when no non-empty value is found.
                if (!string.IsNullOrEmpty(result))
                {
                    text.text = result;
                }
            }
        }
    }


    /// <summary>
    /// The first dot-separated segment picks the view in copyLanguageDict, and the full id must
    /// then equal a node key. Returns null for an empty id, an empty dictionary, an unknown view or
    /// an unknown key.
    /// </summary>
    private string ShowText(string lauguageID)
    {
        string[] dicKeyArray = lauguageID.Split('.');
        KeyValuesInfo keyValues = null;
        if (string.IsNullOrEmpty(lauguageID))
        {
            return null;
        }
        if (copyLanguageDict != null && copyLanguageDict.Count >= 1)
        {
            copyLanguageDict.TryGetValue(dicKeyArray[0], out keyValues);
            if (keyValues == null)
            {
                return null;
            }
            foreach (var item in keyValues.ConfigInfo)
            {
                if (item.Key == lauguageID)
                {
                    return item.Value;
                }
            }
        }
        return null;
    }
}
