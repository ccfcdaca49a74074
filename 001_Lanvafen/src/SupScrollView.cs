using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll list loaded page by page. The owner fills entries through FillItem(index, entry) and
/// loads more through BeginChangePage: when the last row comes into view and fewer entries are
/// loaded (CurCount) than exist (the total given to FillCurScrollView), BeginChangePage asks for
/// page CurPage; the owner adds the entries, sets CurCount and calls AddNewInfo. Entries are copies
/// of the template child (a child of this object whose name ends with "Template", else the
/// content's first child) laid out in rows under the ScrollRect's content; each entry is named by
/// its index.
/// </summary>
public class SupScrollView : MonoBehaviour
{
    public Action<int, Transform> FillItem;
    public Action BeginChangePage;
    /// <summary>
    /// The page BeginChangePage asks for next; 1 before anything is loaded.
    /// </summary>
    public int CurPage = 1;
    /// <summary>
    /// How many entries are loaded.
    /// </summary>
    public int CurCount;
    public RectTransform content;
    public GameObject template;

    private ScrollRect scrollRect;
    private readonly List<Transform> items = new List<Transform>();
    private int totalCount;
    private bool waitingPage;
    private bool ready;
    /// <summary>
    /// The first entry to fill once the list is shown again (-1 for none).
    /// </summary>
    private int pendingFill = -1;

    private void Awake()
    {
        Init();
    }

    private void OnEnable()
    {
        if (pendingFill >= 0)
        {
            int first = pendingFill;
            pendingFill = -1;
            SyncItems(first);
        }
    }

    private void Init()
    {
        if (ready)
        {
            return;
        }
        ready = true;
        scrollRect = GetComponent<ScrollRect>();
        if (!scrollRect)
        {
            scrollRect = GetComponentInChildren<ScrollRect>(true);
        }
        if (!content)
        {
            content = scrollRect && scrollRect.content ? scrollRect.content : transform.Find("Viewport/Content") as RectTransform;
        }
        if (!template)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.EndsWith("Template"))
                {
                    template = transform.GetChild(i).gameObject;
                    break;
                }
            }
            if (!template && content && content.childCount > 0)
            {
                template = content.GetChild(0).gameObject;
            }
        }
        if (template)
        {
            template.SetActive(false);
        }
    }

    private void Update()
    {
        if (waitingPage || BeginChangePage == null || CurCount >= totalCount || items.Count == 0)
        {
            return;
        }
        if (LastRowVisible())
        {
            waitingPage = true;
            BeginChangePage();
        }
    }

    /// <summary>
    /// Starts the list again with the first page loaded: total entries exist, loaded of them are
    /// here. The list scrolls back to the top.
    /// </summary>
    public void FillCurScrollView(int total, int loaded)
    {
        Init();
        DestoryItem();
        totalCount = total;
        CurCount = loaded;
        CurPage = 2;
        SyncItems(0);
        if (content)
        {
            content.anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Refreshes every entry in place with new counts; the scroll position and page are kept.
    /// </summary>
    public void UpdateCurScrollView(int total, int loaded)
    {
        Init();
        totalCount = total;
        CurCount = loaded;
        waitingPage = false;
        SyncItems(0);
    }

    /// <summary>
    /// Fills the entries from startIndex up to (not including) endIndex again.
    /// </summary>
    public void UpdateCurTwoScrollView(int startIndex, int endIndex)
    {
        Init();
        SyncItems(items.Count);
        for (int i = Mathf.Max(0, startIndex); i < Mathf.Min(endIndex, items.Count); i++)
        {
            Fill(i);
        }
    }

    /// <summary>
    /// Adds entries for what the owner loaded since the last call (up to CurCount) and moves on
    /// to the next page.
    /// </summary>
    public void AddNewInfo()
    {
        Init();
        int first = items.Count;
        if (CurCount > totalCount)
        {
            totalCount = CurCount;
        }
        SyncItems(first);
        CurPage++;
        waitingPage = false;
    }

    /// <summary>
    /// Removes the entry at index; the entries after it move up and are filled again. total is the
    /// new number of entries that exist.
    /// </summary>
    public void DelItem(int index, int total)
    {
        Init();
        totalCount = total;
        if (index >= 0 && index < items.Count)
        {
            if (items[index])
            {
                Destroy(items[index].gameObject);
            }
            items.RemoveAt(index);
        }
        if (CurCount > totalCount)
        {
            CurCount = totalCount;
        }
        waitingPage = false;
        SyncItems(Mathf.Max(0, index));
    }

    /// <summary>
    /// Removes every entry and forgets the counts.
    /// </summary>
    public void DestoryItem()
    {
        foreach (Transform item in items)
        {
            if (item)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();
        CurCount = 0;
        totalCount = 0;
        CurPage = 1;
        waitingPage = false;
        Layout();
    }

    /// <summary>
    /// The row shown at the top of the view (0 for the first).
    /// </summary>
    public int GetCurScrollPerLineIndex()
    {
        Init();
        float rowHeight = RowHeight();
        if (!content || rowHeight <= 0)
        {
            return 0;
        }
        return Mathf.Max(0, Mathf.FloorToInt(content.anchoredPosition.y / rowHeight));
    }

    /// <summary>
    /// Makes the entry count match CurCount and fills the entries from firstToFill on.
    /// </summary>
    private void SyncItems(int firstToFill)
    {
        if (!template || !content)
        {
            return;
        }
        // Entries made while the list is hidden would be filled before they wake (a page that
        // arrives after its screen was closed): the list is synced when it is shown again.
        if (!gameObject.activeInHierarchy)
        {
            pendingFill = pendingFill < 0 ? firstToFill : Mathf.Min(pendingFill, firstToFill);
            return;
        }
        while (items.Count > CurCount)
        {
            Transform last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            if (last)
            {
                Destroy(last.gameObject);
            }
        }
        while (items.Count < CurCount)
        {
            GameObject go = Instantiate(template, content);
            go.SetActive(true);
            items.Add(go.transform);
        }
        Layout();
        for (int i = Mathf.Max(0, firstToFill); i < items.Count; i++)
        {
            Fill(i);
        }
    }

    private void Fill(int index)
    {
        Transform item = items[index];
        item.name = index.ToString();
        TableViewItem row = item.GetComponent<TableViewItem>();
        if (row)
        {
            row.Index = index;
        }
        if (FillItem != null)
        {
            FillItem(index, item);
        }
    }

    /// <summary>
    /// Places the entries in rows (the content's GridLayoutGroup gives cell size, spacing and
    /// columns when it has one) and sizes the content to hold them.
    /// </summary>
    private void Layout()
    {
        if (!content)
        {
            return;
        }
        Vector2 cell;
        Vector2 spacing;
        int columns = Columns(out cell, out spacing);
        bool ownLayout = !content.GetComponent<LayoutGroup>();
        for (int i = 0; i < items.Count; i++)
        {
            RectTransform rect = items[i] as RectTransform;
            if (!rect)
            {
                continue;
            }
            rect.SetSiblingIndex(i);
            if (ownLayout)
            {
                rect.anchorMin = new Vector2(0, 1);
                rect.anchorMax = new Vector2(0, 1);
                rect.pivot = new Vector2(0, 1);
                rect.anchoredPosition = new Vector2(i % columns * (cell.x + spacing.x), -(i / columns) * (cell.y + spacing.y));
            }
        }
        int rows = (items.Count + columns - 1) / columns;
        content.sizeDelta = new Vector2(content.sizeDelta.x, Mathf.Max(0, rows * (cell.y + spacing.y) - spacing.y));
    }

    private int Columns(out Vector2 cell, out Vector2 spacing)
    {
        GridLayoutGroup grid = content ? content.GetComponent<GridLayoutGroup>() : null;
        RectTransform templateRect = template ? template.transform as RectTransform : null;
        cell = grid ? grid.cellSize : (templateRect ? templateRect.rect.size : Vector2.zero);
        spacing = grid ? grid.spacing : Vector2.zero;
        if (grid && grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {
            return Mathf.Max(1, grid.constraintCount);
        }
        float width = content ? content.rect.width : 0;
        if (cell.x + spacing.x <= 0 || width <= 0)
        {
            return 1;
        }
        return Mathf.Max(1, Mathf.FloorToInt((width + spacing.x) / (cell.x + spacing.x)));
    }

    private float RowHeight()
    {
        Vector2 cell;
        Vector2 spacing;
        Columns(out cell, out spacing);
        return cell.y + spacing.y;
    }

    private bool LastRowVisible()
    {
        if (!content)
        {
            return false;
        }
        RectTransform viewport = scrollRect && scrollRect.viewport ? scrollRect.viewport : content.parent as RectTransform;
        float viewHeight = viewport ? viewport.rect.height : 0;
        return content.anchoredPosition.y + viewHeight >= content.rect.height - RowHeight();
    }
}
