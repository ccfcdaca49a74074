/*
 * Holds the language panel's widgets, resolved by fixed child paths in WhenAwake.
 * MultiLanguageController clones languageToggle into content and reads the other fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiLanguageView : ViewPresenter
{
    public Button sureBtn;
    public Transform content;
    public Toggle languageToggle;
    public Toggle system;
    public Transform lineTxt;
    public Transform text;

    public List<Toggle> languageList;

    protected override void WhenAwake()
    {
        sureBtn = transform.Find("SelectPanel/SureBtn").GetComponent<Button>();
        content = transform.Find("SelectPanel/ScrollView/Viewport/Content");
        system = transform.Find("SelectPanel/ScrollView/Viewport/Content/System").GetComponent<Toggle>();
        // The template sits under Viewport, outside Content, so collecting toggles from content
        // does not pick up the template itself.
        languageToggle = transform.Find("SelectPanel/ScrollView/Viewport/LanguageToggle").GetComponent<Toggle>();
        lineTxt = transform.Find("Linetxt");
        text = transform.Find("Text");
    }
}
