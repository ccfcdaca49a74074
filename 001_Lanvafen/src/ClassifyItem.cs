using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A category toggle that reports its id and label text when it is switched on.
/// </summary>
public class ClassifyItem : MonoBehaviour
{
    public int id;
    public ResType type;
    public Toggle toggle;
    Text label;
    public string layer = string.Empty;
    public Action<int, string> action; 
    void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(ToggleChanged);
        label = transform.Find("Label").GetComponent<Text>();
    }

    /// <summary>
    /// Switching off reports nothing. action must be set (through FillInfo, or by the screen that
    /// builds the item) before the first switch, or this throws.
    /// </summary>
    void ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            action(id, label.text);
        }
    }

    /// <summary>
    /// Needs Awake to have run so that label is set. Each call adds one more LanguageItem.
    /// </summary>
    public void FillInfo(int id, string txtName, Action<int, string> action)
    {
        this.id = id;
        label.text = txtName;
        label.gameObject.AddComponent<LanguageItem>();
        this.action = action;
    }
}
