/*
 * Runs a translation editor panel. On opening it asks the model to load its source and working
 * dictionaries, wires every button, and lists selectable view entries: either the views the UI
 * manager currently shows or, with the show-all toggle on, every view the model knows. Selecting
 * an entry saves the previously selected view to storage, records the new one in curViewName and
 * fills the content area with one TextItem per entry. Translate and reset buttons change the
 * model's working dictionary and then refresh the shown TextItems, and closing saves the selected
 * view once more.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Serialized container for a language pack: a language name plus the working dictionary keyed by
/// view name, written by ExportLanguage and read back by ImportLanguage.
/// </summary>
public class LanguageSetting
{
    public string languageType;
    public Dictionary<string, KeyValuesInfo> keyValueInfoDict =
     new Dictionary<string, KeyValuesInfo>();
}

public class LanguageEntryController : UIController
{
    /// <summary>
    /// View whose entries are shown; empty until the first selection, and after that it is the view
    /// saved on switch and on close.
    /// </summary>
    private string curViewName;
    private LanguageEntryView languageEntryView;
    public LanguageEntryController() : base(UIType.LanguageEntryView, UILayer.Top, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        languageEntryView = view as LanguageEntryView;
        // Must run before CreateItem, because listing and filling entries index the model's
        // dictionaries by view name.
        Singleton<LanguageEntryModel>.Instance.GetLanguageJson();
        languageEntryView.exportBtn.onClick.AddListener(ExportBtnOnClick);
        languageEntryView.importBtn.onClick.AddListener(ImportBtnOnClick);
        languageEntryView.showAllToggle.onValueChanged.AddListener(ShowAllToggleChanged);
        languageEntryView.titleTxt.text = languageEntryView.titleTxt.text + "(" + Singleton<LanguageManager>.Instance.GetCurlanguageCodeSetting.Name + ")";
        languageEntryView.close.onClick.AddListener(CloseBtnClick);
        languageEntryView.traAllBtn.onClick.AddListener(TranAllBtnClick);
        languageEntryView.resetAllBtn.onClick.AddListener(ResetAllBtnClick);
        languageEntryView.oneTraBtn.onClick.AddListener(OneTraBtnClick);
        languageEntryView.oneResteBtn.onClick.AddListener(OneResteBtnClick);
        languageEntryView.preBtn.onClick.AddListener(PreBtnClick);
        CreateItem();
    }

    private void PreBtnClick()
    {
        Debug.Log("预览按钮");
        Singleton<LanguageEntryModel>.Instance.LauguageTypeControl();
    }

    private void OneResteBtnClick()
    {
        Debug.Log("重置单个");

        Singleton<LanguageEntryModel>.Instance.ResetOneViewLanguage(curViewName);
        // The reset replaced the view's list in the model, so the shown items are redrawn
        // afterwards.
        UpdateCurView();
    }

    /// <summary>
    /// Asks every TextItem under the content area to redraw; it neither adds nor removes items, so
    /// the current view's set of entries stays as built.
    /// </summary>
    private void UpdateCurView()
    {
        //构建面板信息
        foreach (Transform tra in languageEntryView.viewInfoContent)
        {
            tra.GetComponent<TextItem>().UpdateData();
        }
    }

    private void OneTraBtnClick()
    {
        Debug.Log("翻译单个");
        // Translation completes asynchronously, so the refresh runs in the callback rather than
        // right after the call.
        Singleton<LanguageEntryModel>.Instance.
            TranslateOneView(curViewName, () =>
            {
                UpdateCurView();
            });

    }

    private void ResetAllBtnClick()
    {
        Debug.Log("重置所有");
        Singleton<LanguageEntryModel>.Instance.ResetAllViewLanguage();
        UpdateCurView();
    }

    private void TranAllBtnClick()
    {
        Debug.Log("翻译所有");
        // Passing curViewName makes the model invoke the callback only when the reply for the
        // shown view arrives; other views change without a refresh.
        Singleton<LanguageEntryModel>.Instance.TranslateAllView(curViewName, () =>
        {
            UpdateCurView();
        });

    }

    private void ImportBtnOnClick()
    {
        string path = Singleton<LanguageEntryModel>.Instance.ImportLanguage();
        // An empty path means the dialog was cancelled; otherwise the working dictionary was
        // replaced, so both lists are rebuilt with the current toggle state.
        if (!string.IsNullOrEmpty(path))
        {
            ShowAllToggleChanged(languageEntryView.showAllToggle.isOn);
        }
    }

    private void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.LanguageEntryView);
    }

    public override void DestroyView(System.Action callback = null)
    {
        // Persists the selected view's edits before destruction; nothing is saved if no view was
        // ever selected.
        if (!string.IsNullOrEmpty(curViewName))
        {
            Singleton<LanguageEntryModel>.Instance.SaveJsonFile(curViewName);
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// 创建其他Item
    /// </summary>
    /// <param name="arg0"></param>
    private void ShowAllToggleChanged(bool arg0)
    {
        // Both lists are cleared first so entries are not duplicated when the toggle flips or an
        // import rebuilds the panel.
        languageEntryView.ClearItem();
        languageEntryView.ClearViewName();
        if (arg0)
        {
            foreach (var item in Singleton<LanguageEntryModel>.Instance.viewLanguageDict.Keys)
            {
                CreateViewItemPanel(item);
            }
            // Marks the first listed view as selected.
            languageEntryView.viewNameContent.GetChild(0).GetComponent<ViewNameItem>().toggle.isOn = true;
        }
        else
        {
            CreateItem();
        }
    }

    private void CreateItem()
    {
        GetCurExistView();
        // Guards GetChild, which would throw when none of the shown views has language data.
        if (languageEntryView.viewNameContent.childCount > 0)
        {
            languageEntryView.viewNameContent.GetChild(0).GetComponent<ViewNameItem>().toggle.isOn = true;
        }
    }

    private void ExportBtnOnClick()
    {
        Singleton<LanguageEntryModel>.Instance.ExportLanguage();
    }

    /// <summary>
    /// Scans uiTop first. The child-count threshold is 2, raised to 3 when MultiLanguageView is
    /// loaded; if uiTop has more children than that, only its views are listed. Otherwise the back,
    /// forward and middle layers are scanned in that order, which is also the order of the entries.
    /// </summary>
    private void GetCurExistView()
    {
        ForeachTra(Singleton<UIManager>.Instance.uiTop);
        int length = 2;
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MultiLanguageView))
        {
            length = 3;
        }
        //第1个节点没有变化，也就是语言界面不处于显示状态
        if (Singleton<UIManager>.Instance.uiTop.childCount > length)
        {
            return;
        }

        ForeachTra(Singleton<UIManager>.Instance.uiBack);
        ForeachTra(Singleton<UIManager>.Instance.uiForward);
        ForeachTra(Singleton<UIManager>.Instance.uiMiddle);
    }

    private void ForeachTra(Transform traTol)
    {
        // An inactive layer contributes no views even if its children are active.
        if (!traTol.gameObject.activeSelf) return;
        foreach (Transform tra in traTol)
        {
            ViewPresenter viewPresenter = tra.GetComponent<ViewPresenter>();
            if (viewPresenter != null && viewPresenter.gameObject.activeSelf)
            {
                // Instantiated objects carry a "(Clone)" suffix, so "ShopView(Clone)" becomes
                // "ShopView" before the dictionary lookup.
                string name = viewPresenter.transform.name.Replace("(Clone)", string.Empty);
                Debug.Log(name);
                // Views without Chinese source data get no entry.
                if (Singleton<LanguageEntryModel>.Instance.viewLanguageDict.ContainsKey(name))
                {
                    CreateViewItemPanel(name);
                }
            }
        }
    }

    private void CreateViewItemPanel(string viewName)
    {
        Transform item = languageEntryView.viewNameItem;
        ViewNameItem vien_Item = GameObject.Instantiate(item.gameObject, languageEntryView.viewNameContent).GetComponent<ViewNameItem>();
        vien_Item.gameObject.SetActive(true);
        vien_Item.FillItem(viewName, ChangedHandle);
        // viewName must be a key of copyLanguageDict, or the indexer throws.
        KeyValuesInfo keyValuePairs = Singleton<LanguageEntryModel>.Instance.copyLanguageDict[viewName];
        // The icon flags a view that has no working entries or at least one empty value; the loop
        // stops at the first empty value.
        if (keyValuePairs.ConfigInfo.Count == 0)
        {
            vien_Item.icon.gameObject.SetActive(true);
        }
        foreach (KeyValuesNode item1 in keyValuePairs.ConfigInfo)
        {
            if (string.IsNullOrEmpty(item1.Value))
            {
                vien_Item.icon.gameObject.SetActive(true);
                break;
            }
        }
    }

    private void ChangedHandle(string viewName, ViewNameItem viewItem)
    {
        // The previous view is saved before switching, so edits made there survive the switch.
        if (!string.IsNullOrEmpty(curViewName))
        {
            Singleton<LanguageEntryModel>.Instance.SaveJsonFile(curViewName);
        }
        curViewName = viewName;
        languageEntryView.ClearItem();
        CreateTextItem(viewName, viewItem);
    }

    private void CreateTextItem(string viewName, ViewNameItem viewItem)
    {
        // Items follow the Chinese source list and its order.
        KeyValuesInfo keyValuePairs = Singleton<LanguageEntryModel>.Instance.viewLanguageDict[viewName];
        foreach (KeyValuesNode dict in keyValuePairs.ConfigInfo)
        {
            // A node whose key equals the view name is not shown as an entry.
            if (dict.Key != viewName)
            {
                TextItem textItem = GameObject.Instantiate(languageEntryView.textItem.GetComponent<TextItem>(), languageEntryView.viewInfoContent);
                textItem.gameObject.SetActive(true);
                textItem.FillInfo(viewName, dict, viewItem);
            }
        }
    }
}
