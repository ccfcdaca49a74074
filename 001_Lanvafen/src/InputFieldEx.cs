/*
 * Init runs lazily, from Awake or from the first FillLabel, and caches the InputField and the
 * "Labels" list with its hidden template. Each FillLabel throws away the previous rows and builds
 * one per name, cloned from the template or made by NewRow. A row click copies its name into the
 * field, clears and hides the list, then calls SelectAction. The list is created by EnsureList
 * only when the prefab has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An input field with suggestions: FillLabel shows a list of names under the field, clicking one
/// puts it into the field. SelectAction gets the text when a suggestion is chosen (an ended edit
/// is the field's own onEndEdit). The list's entries are copies of the "Labels/Label" child when
/// the prefab has one, otherwise plain text rows made here.
/// </summary>
public class InputFieldEx : MonoBehaviour
{
    public Action<string> SelectAction;

    private const float RowHeight = 40f;

    private InputField inputField;
    private RectTransform labels;
    private GameObject labelTemplate;
    private readonly List<GameObject> rows = new List<GameObject>();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        // The guard keys on the InputField, so a prefab without one repeats the lookups on every
        // call. Because FillLabel calls Init too, it works even before Awake.
        if (inputField)
        {
            return;
        }
        inputField = GetComponentInChildren<InputField>(true);
        labels = transform.Find("Labels") as RectTransform;
        if (labels)
        {
            Transform template = labels.Find("Label");
            if (template)
            {
                labelTemplate = template.gameObject;
                // The template stays hidden and is only cloned; each clone is switched on as its
                // row is filled.
                labelTemplate.SetActive(false);
            }
            labels.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the names as suggestions; an empty list hides them.
    /// </summary>
    public void FillLabel(string[] names)
    {
        Init();
        ClearRows();
        if (names == null || names.Length == 0)
        {
            if (labels)
            {
                labels.gameObject.SetActive(false);
            }
            return;
        }
        EnsureList();
        for (int i = 0; i < names.Length; i++)
        {
            GameObject row = labelTemplate ? Instantiate(labelTemplate, labels) : NewRow();
            // The row's name holds the suggestion, and LabelClick reads it back from there rather
            // than from the Text.
            row.name = names[i];
            row.SetActive(true);
            Text text = row.GetComponentInChildren<Text>(true);
            if (text)
            {
                text.text = names[i];
            }
            RectTransform rect = row.transform as RectTransform;
            // Template clones keep the template's own placement, while built rows are stacked by
            // hand: the third row (i = 2) goes to y = -80.
            if (rect && !labelTemplate)
            {
                rect.anchoredPosition = new Vector2(0, -RowHeight * i);
            }
            UIClickListener.Get(row).ClickHandler = LabelClick;
            rows.Add(row);
        }
        labels.gameObject.SetActive(true);
        // As the last sibling, the list is drawn above this object's other children.
        labels.SetAsLastSibling();
    }

    private void LabelClick(GameObject row)
    {
        // The name is read before ClearRows destroys the row. The field is filled before
        // SelectAction runs, so the callback already sees the chosen text in it.
        string name = row.name;
        if (inputField)
        {
            inputField.text = name;
        }
        ClearRows();
        labels.gameObject.SetActive(false);
        if (SelectAction != null)
        {
            SelectAction(name);
        }
    }

    private void ClearRows()
    {
        foreach (GameObject row in rows)
        {
            // Rows already destroyed elsewhere compare as null under Unity's check and are
            // skipped.
            if (row)
            {
                Destroy(row);
            }
        }
        rows.Clear();
    }

    private void EnsureList()
    {
        if (labels)
        {
            return;
        }
        GameObject list = new GameObject("Labels", typeof(RectTransform));
        labels = list.GetComponent<RectTransform>();
        labels.SetParent(transform, false);
        // Stretched along the bottom edge with a top pivot, the list's top sits on this object's
        // lower edge, so the rows hang below it.
        labels.anchorMin = new Vector2(0, 0);
        labels.anchorMax = new Vector2(1, 0);
        labels.pivot = new Vector2(0.5f, 1);
        labels.anchoredPosition = Vector2.zero;
    }

    private GameObject NewRow()
    {
        GameObject row = new GameObject("Label", typeof(RectTransform));
        RectTransform rect = row.GetComponent<RectTransform>();
        rect.SetParent(labels, false);
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(1, 1);
        rect.pivot = new Vector2(0.5f, 1);
        rect.sizeDelta = new Vector2(0, RowHeight);
        Image background = row.AddComponent<Image>();
        background.color = Color.white;
        GameObject textObject = new GameObject("Text", typeof(RectTransform));
        RectTransform textRect = textObject.GetComponent<RectTransform>();
        textRect.SetParent(rect, false);
        textRect.anchorMin = Vector2.zero;
        textRect.anchorMax = Vector2.one;
        textRect.offsetMin = new Vector2(10, 0);
        textRect.offsetMax = Vector2.zero;
        Text text = textObject.AddComponent<Text>();
        text.color = Color.black;
        // The text lets raycasts through, so the row's white background is what a click lands on.
        text.raycastTarget = false;
        return row;
    }
}
