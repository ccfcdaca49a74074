/*
 * Builds the language selection panel. SetView hooks up the follow-system toggle and the confirm
 * button, clones one toggle per languageSetDict entry, turns on the toggle matching the current
 * language, then calls HideNoNeedLanguage. Turning on a cloned toggle applies that language at
 * once through LanguageHelper. The correction hint appears only for languages other than System
 * and Chinese. The choice is held in curLauguageType and written to config only when the confirm
 * button is pressed, which also destroys the view. Toggle names double as enum names, so a
 * language is applied only when its Code equals a LauguageType name.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

public class MultiLanguageController : UIController
{

    /// <summary>
    /// Tracks the language chosen so far; SureBtnClick persists it.
    /// </summary>
    private LauguageType curLauguageType;
    private Toggle[] toggleList;

    public MultiLanguageController() : base(UIType.MultiLanguageView, UILayer.Top, UIDepth.Forward)
    {

    }

    protected override void SetView()
    {
        (view as MultiLanguageView).system.onValueChanged.AddListener(SystemChanged);
        (view as MultiLanguageView).sureBtn.onClick.AddListener(SureBtnClick);

        //UI界面底部提示纠错
        UIClickListener.Get((view as MultiLanguageView).lineTxt.gameObject).ClickHandler = LineTextClick;

        curLauguageType = LanguageManager.Instance.Lauguage;//获取当前的语言

        CreateLanguageToggle();

        // Collected after the clones exist, so the list holds them plus the System toggle already
        // in content; GetComponentsInChildren without includeInactive skips inactive toggles.
        toggleList = (view as MultiLanguageView).content.GetComponentsInChildren<Toggle>();

        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].name.ToString() == curLauguageType.ToString())
            {
                // Setting isOn invokes the toggle's onValueChanged listeners when the value
                // changes, so the matching language is applied again here.
                toggleList[i].isOn = true;
            }
        }

        // Sets the active state of every toggle other than System, Chinese, ChineseTraditional and
        // English to the argument, here true.
        HideNoNeedLanguage(true);
    }

    private void LineTextClick(GameObject obj)
    {
        UIManager.Instance.ShowUI(UIType.LanguageEntryView);
    }

    /// <summary>
    /// 动态创建语言Toggle按钮
    /// </summary>
    private void CreateLanguageToggle()
    {
        var dict = LanguageManager.Instance.languageSetDict;
        Toggle T = (view as MultiLanguageView).languageToggle;
        //动态创建
        foreach (var item in dict.Values)
        {
            Toggle toggle = Object.Instantiate(T, (view as MultiLanguageView).content);
            // Naming each clone by its Code lets SetView and SetLauguageType match the toggle
            // against LauguageType names.
            toggle.name = item.Code;
            toggle.transform.Find("Label").GetComponent<Text>().text = item.Name;
            toggle.onValueChanged.AddListener(LanguageChanged);
        }
    }

    /// <summary>
    /// 隐藏不需要的语言
    /// </summary>
    /// <param name="isTrue"></param>
    private void HideNoNeedLanguage(bool isTrue)
    {
        foreach (var item in toggleList)
        {
            if (item.name != "System")
            {
                if (item.name != LauguageType.Chinese.ToString())
                {
                    if (item.name != LauguageType.ChineseTraditional.ToString())
                    {
                        if (item.name != LauguageType.English.ToString())
                        {
                            item.gameObject.SetActive(isTrue);
                        }
                    }
                }
            }
        }
    }

    private void LanguageChanged(bool arg0)
    {
        // Only the switch-on event is handled, and the loop below acts on the first toggle in
        // toggleList that is on, not necessarily the sender.
        if (!arg0) { return; }

        foreach (var item in toggleList)
        {
            if (item.isOn)
            {
                Debug.Log("设置当前语言" + item.name);
                SetLauguageType(item.name);
                if(item.name == "System" || item.name == LauguageType.Chinese.ToString())
                {
                    (view as MultiLanguageView).lineTxt.gameObject.SetActive(false);
                    (view as MultiLanguageView).text.gameObject.SetActive(false);
                }
                else {
                    (view as MultiLanguageView).lineTxt.gameObject.SetActive(true);
                    (view as MultiLanguageView).text.gameObject.SetActive(true);
                }

                break;
            }
        }
    }

    private void SetLauguageType(string name)
    {
        // Linear match on enum names; a name with no matching member leaves curLauguageType
        // unchanged and applies nothing.
        foreach (LauguageType item in System.Enum.GetValues(typeof(LauguageType)))
        {
            if (item.ToString() == name)
            {
                curLauguageType = item;
                LanguageHelper.LauguageTypeControl(curLauguageType);
                return;
            }
        }
    }

    private void SystemChanged(bool isTrue)
    {
        // Unchecking does nothing. When checked, the system language is matched by enum name
        // (SystemLanguage.English gives "English"), and Chinese is the fallback when no name
        // matches.
        if (isTrue)
        {
            foreach (LauguageType item in System.Enum.GetValues(typeof(LauguageType)))
            {
                if (item.ToString() == Application.systemLanguage.ToString())
                {
                    Debug.Log("跟随系统" + item.ToString());
                    curLauguageType = item;
                    LanguageHelper.LauguageTypeControl(curLauguageType);
                    return;
                }
            }
            curLauguageType = LauguageType.Chinese;
            LanguageHelper.LauguageTypeControl(curLauguageType);
        }
    }

    private void SureBtnClick()
    {
        LanguageHelper.LauguageTypeControl(curLauguageType);
        // The language is saved as its enum name under the "Language" key.
        ConfigHelper.SetConfigValue("Language", curLauguageType.ToString());
        UIManager.Instance.DestroyUI(UIType.MultiLanguageView);
    }
}
