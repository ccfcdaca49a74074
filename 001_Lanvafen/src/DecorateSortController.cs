using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Decorate category menu (装修产品分类列表): the first- and second-level categories of the
/// category config and a keyword search; a second-level entry or a search opens the goods list.
/// </summary>
public class DecorateSortController : UIController
{
    public DecorateSortController() : base(UIType.DecorateSortView, UILayer.Back, UIDepth.Forward) { }

    protected override void SetView()
    {
        if (view != null)
        {
            DecorateSortView sortView = view as DecorateSortView;
            sortView.close.AddClickListener(Close);
            sortView.searchExcute.AddClickListener(SearchClick);
            sortView.search.inputField.onEndEdit.AddListener(Search);
            sortView.InitGroup(BuildMenu(ConfigHelper.Category.Categorys), SecondMenuClick);
            base.SetView();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            DecorateSortView sortView = view as DecorateSortView;
            sortView.close.RemoveClickListener(Close);
            sortView.searchExcute.RemoveClickListener(SearchClick);
            sortView.search.inputField.onEndEdit.RemoveListener(Search);
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// One menu group per first-level category, its second levels as the entries; ids become the
    /// entries' names.
    /// </summary>
    public static List<MenuGroup> BuildMenu(List<FirstLevel> categorys)
    {
        List<MenuGroup> groups = new List<MenuGroup>();
        if (categorys == null)
        {
            return groups;
        }
        foreach (FirstLevel first in categorys)
        {
            List<SecondLevel> seconds = first.SecondLevels ?? new List<SecondLevel>();
            MenuGroup group = new MenuGroup();
            group.firstLevel = first.Name;
            group.firstLevelId = first.Id.ToString();
            group.secondLevel = seconds.ConvertAll(s => s.Name).ToArray();
            group.secondLevelId = seconds.ConvertAll(s => s.Id.ToString()).ToArray();
            groups.Add(group);
        }
        return groups;
    }

    /// <summary>
    /// Hides the menu. MainController calls it with null to put the menu away in the VR view.
    /// </summary>
    public void Close(GameObject go)
    {
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateSortView);
    }

    /// <summary>
    /// Opens the goods list of the clicked second-level category (its name is the category id).
    /// </summary>
    private void SecondMenuClick(GameObject go)
    {
        int id;
        if (int.TryParse(go.name, out id))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateGoodsView, null, id);
        }
    }

    private void SearchClick(GameObject go)
    {
        Search((view as DecorateSortView).search.TextContent);
    }

    /// <summary>
    /// Opens the goods list for a keyword; an empty keyword does nothing.
    /// </summary>
    private void Search(string keyword)
    {
        if (!string.IsNullOrEmpty(keyword))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateGoodsView, null, keyword);
        }
    }
}
