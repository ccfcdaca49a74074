using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A view's row in the translation editor's list: its toggle shows the view's name ("Label"), its
/// "Icon" marks views with untranslated texts, and switching the toggle on hands the view's name
/// and the row to the change handler.
/// </summary>
public class ViewNameItem : MonoBehaviour
{
    public Toggle toggle;
    public Image icon;
    public Text label;

    private string viewName;
    private Action<string, ViewNameItem> changedAction;

    private void Awake()
    {
        if (!toggle)
        {
            toggle = GetComponent<Toggle>();
        }
        if (!icon)
        {
            Transform iconTrans = transform.Find("Icon");
            icon = iconTrans ? iconTrans.GetComponent<Image>() : null;
        }
        if (!label)
        {
            Transform labelTrans = transform.Find("Label");
            label = labelTrans ? labelTrans.GetComponent<Text>() : GetComponentInChildren<Text>(true);
        }
        if (icon)
        {
            icon.gameObject.SetActive(false);
        }
        if (toggle)
        {
            toggle.onValueChanged.AddListener(OnToggle);
        }
    }

    public void FillItem(string viewName, Action<string, ViewNameItem> changedAction)
    {
        this.viewName = viewName;
        this.changedAction = changedAction;
        name = viewName;
        if (label)
        {
            label.text = viewName;
        }
    }

    private void OnToggle(bool isOn)
    {
        if (isOn && changedAction != null)
        {
            changedAction(viewName, this);
        }
    }
}
