using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put on a Text whose content is set by code: the text it holds when added becomes its Key (a
/// text key or the Chinese source text), it is shown in the current language at once and again
/// after every language change.
/// </summary>
public class LanguageItem : MonoBehaviour
{
    public string Key;
    public Text Text;

    private void Awake()
    {
        Text = GetComponent<Text>();
        if (Text != null && string.IsNullOrEmpty(Key))
        {
            Key = Text.text;
        }
        Refresh();
        EventDispatcher.AddListener<LauguageType>(MyEventType.ChangeLanguage, OnChangeLanguage);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<LauguageType>(MyEventType.ChangeLanguage, OnChangeLanguage);
    }

    private void OnChangeLanguage(LauguageType type)
    {
        Refresh();
    }

    /// <summary>
    /// Shows the key's text in the current language.
    /// </summary>
    public void Refresh()
    {
        if (Text != null && !string.IsNullOrEmpty(Key))
        {
            Text.text = LanguageHelper.Lang(Key);
        }
    }
}
