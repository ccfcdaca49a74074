using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One text of a view in the translation editor: shows the Chinese text ("Source") and, in its
/// input field ("InputField"), the text of the current language, which is the entry of the
/// editable copy (LanguageEntryModel.GetCopyData). Editing the field writes the copy entry and
/// saves the view's language file; the view's row marks with its icon that texts are still
/// untranslated. UpdateData shows the copy entry again (after translating or resetting).
/// </summary>
public class TextItem : MonoBehaviour
{
    public Text sourceText;
    public InputField valueInput;

    private string viewName;
    private KeyValuesNode source;
    private KeyValuesNode copy;
    private ViewNameItem viewItem;

    private void Awake()
    {
        if (!sourceText)
        {
            Transform t = transform.Find("Source");
            sourceText = t ? t.GetComponent<Text>() : GetComponentInChildren<Text>(true);
        }
        if (!valueInput)
        {
            Transform t = transform.Find("InputField");
            valueInput = t ? t.GetComponent<InputField>() : GetComponentInChildren<InputField>(true);
        }
        if (valueInput)
        {
            valueInput.onEndEdit.AddListener(OnEndEdit);
        }
    }

    public void FillInfo(string viewName, KeyValuesNode source, ViewNameItem viewItem)
    {
        this.viewName = viewName;
        this.source = source;
        this.viewItem = viewItem;
        if (sourceText)
        {
            sourceText.text = source.Value;
        }
        UpdateData();
    }

    /// <summary>
    /// Shows the copy entry's text and marks the view's row when it is untranslated.
    /// </summary>
    public void UpdateData()
    {
        if (source == null)
        {
            return;
        }
        copy = Singleton<LanguageEntryModel>.Instance.GetCopyData(viewName, source);
        if (valueInput)
        {
            valueInput.text = copy.Value;
        }
        MarkUntranslated();
    }

    private void OnEndEdit(string text)
    {
        if (copy == null || copy.Value == text)
        {
            return;
        }
        copy.Value = text;
        Singleton<LanguageEntryModel>.Instance.SaveJsonFile(viewName);
        MarkUntranslated();
    }

    private void MarkUntranslated()
    {
        if (viewItem && viewItem.icon && string.IsNullOrEmpty(copy.Value))
        {
            viewItem.icon.gameObject.SetActive(true);
        }
    }
}
