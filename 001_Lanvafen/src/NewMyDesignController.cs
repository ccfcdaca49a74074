/*
 * Shows the user's saved house plans in a recycling scroll view and keeps that list current
 * through filtering, sorting, searching, copying and deleting. Each rebuild asks
 * PersonalModel.ScreenInfo to fill a fresh list for the filter fields held statically on
 * NewMyDesignView. The list is sorted newest first by ModifyTime unless isSort is set, then passed
 * to FillDesignInfo. That method toggles the empty-state text and rebuilds housePlanDict, keyed
 * 0..n-1, before telling the scroll view how many rows to draw; the scroll view then calls
 * FillItem for each row, which reads the plan back from that dictionary. SetView must run first,
 * since it wires the view, row and search callbacks that drive all of this.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NewMyDesignController : UIController
{
    /// <summary>
    /// Set in SetView from the base view; the other members that use designView assume SetView has
    /// run with a non-null view.
    /// </summary>
    NewMyDesignView designView;

    /// <summary>
    /// Registers the controller for the NewMyDesignView UI type on the forward layer and depth.
    /// </summary>
    public NewMyDesignController() : base(UIType.NewMyDesignView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            designView = view as NewMyDesignView;
            // The view calls back through ChangListAction when its filters change.
            designView.ChangListAction = OnChangList;
            UIClickListener.Get(designView.recycleBin.gameObject).ClickHandler = RecycleBin;
            UIClickListener.Get(designView.newDesign.gameObject).ClickHandler = NewDesign;
            // These hooks are static, so every NewSingleDesignView row shares them and they point
            // at whichever controller ran SetView last.
            NewSingleDesignView.DeleteDesign = FillImageGrid;
            NewSingleDesignView.StickUp = FillDesignInfo;
            designView.supScrollView.FillItem = FillItem;
            designView.searchInput.onValueChanged.AddListener(SearchInputOnValueChangedHandler);
            // Refresh runs last so that FillItem is already wired when the scroll view is first
            // filled.
            Refresh();
        }
    }

    /// <summary>
    /// Matches against the list stored by the last OnChangList using a case-sensitive Contains, so
    /// "room" does not match "Living Room". An empty box matches every plan and restores the full
    /// list in its stored order.
    /// </summary>
    private void SearchInputOnValueChangedHandler(string value)
    {
        List<HousePlanInfo> searchHousePlanList = new List<HousePlanInfo>();
        foreach (var item in designView.housePlanInfoList)
        {
            if (item.Name.Contains(value))
            {
                searchHousePlanList.Add(item);
            }
        }
        FillDesignInfo(searchHousePlanList);
    }

    /// <summary>
    /// Maps row index to plan for the rows now shown. It is replaced rather than cleared on each
    /// rebuild, and its keys run 0..count-1 so they line up with the scroll view's row indices.
    /// </summary>
    private Dictionary<int, HousePlanInfo> housePlanDict = new Dictionary<int, HousePlanInfo>();

    /// <summary>
    /// arg1 is the row index from the scroll view. An index not in the dictionary throws
    /// KeyNotFoundException, so the dictionary must be rebuilt before any fill, update or delete
    /// call on the scroll view.
    /// </summary>
    private void FillItem(int arg1, Transform tra)
    {
        NewSingleDesignView single = tra.GetComponent<NewSingleDesignView>();
        single.FillData(housePlanDict[arg1], DeleteOne, CopyOne);
    }

    /// <summary>
    /// Rebuilds the row map from a fresh query with the same newest-first ordering as OnChangList,
    /// then refreshes the visible rows in place.
    /// </summary>
    private void CopyOne(int index)
    {
        housePlanDict = new Dictionary<int, HousePlanInfo>();
        List<HousePlanInfo> housePlanInfoList = new List<HousePlanInfo>();

        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, NewMyDesignView.designTagID, housePlanInfoList);
        if (!NewMyDesignView.isSort)
        {
            housePlanInfoList.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        }
        for (int i = 0; i < housePlanInfoList.Count; i++)
        {
            housePlanDict.Add(i, housePlanInfoList[i]);
        }
        designView.supScrollView.UpdateCurScrollView(housePlanDict.Count, housePlanDict.Count);
    }

    /// <summary>
    /// Requeries first so the map already reflects the removal. The scroll view then drops the row
    /// at index using the new count, and the removed plan is handed to the recycle bin model.
    /// </summary>
    private void DeleteOne(int index, HousePlanInfo planeInfo)
    {
        housePlanDict = new Dictionary<int, HousePlanInfo>();

        List<HousePlanInfo> designList = new List<HousePlanInfo>();

        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort,
            NewMyDesignView.designLimitId, NewMyDesignView.designTagID, designList);
        if (!NewMyDesignView.isSort)
        {
            designList.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        }

        for (int i = 0; i < designList.Count; i++)
        {
            housePlanDict.Add(i, designList[i]);
        }
        designView.supScrollView.DelItem(index, designList.Count);
        Singleton<NewRecycleBinModel>.Instance.AddDeleteInfo(planeInfo);
    }

    /// <summary>
    /// Re-queries with the current filters and stores the result as the search source.
    /// </summary>
    private void OnEnable()
    {
        designView.housePlanInfoList = OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort,
            NewMyDesignView.designLimitId, NewMyDesignView.designTagID);
        Debug.Log("onEnable");
    }

    public override void Refresh()
    {
        // On the first request the list is reloaded through PersonalModel and drawn in the
        // callback. The flag is cleared as soon as the request is issued, not when it completes,
        // so a second Refresh before the reply reads whatever the model already holds.
        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
        {
            Singleton<PersonalModel>.Instance.UpdateDesignList(
                delegate(List<HousePlanInfo> list)
                {
                    designView.housePlanInfoList= OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort,
                        NewMyDesignView.designLimitId, NewMyDesignView.designTagID);
                }
            );
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            designView.housePlanInfoList = OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort,
                NewMyDesignView.designLimitId, NewMyDesignView.designTagID);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        // Unsubscribes the view and scroll callbacks before the base tears the view down; nothing
        // happens when no view was set.
        if (view != null)
        {
            designView.ChangListAction -= OnChangList;
            designView.supScrollView.FillItem-= FillItem;
            base.DestroyView(callback);
        }
    }

    public void UpdateDesignList()
    {
        DestroyShow();
        designView.housePlanInfoList = OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort,
            NewMyDesignView.designLimitId, NewMyDesignView.designTagID);
    }

    public void UpdateThumb(string infoId)
    {
    }

    /// <summary>
    /// Opens the plan design tab on the personal view, then starts a new plan only when the main
    /// view is not loaded or has no plans.
    /// </summary>
    private void NewDesign(GameObject go)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).
            AddTitle(Tabpage.PlanDesign, null, true);
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) ||
            Singleton<MainModel>.Instance.plans.Count == 0)
        {
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    /// <summary>
    /// Predicate for FindIndex: a plan counts as topped only when Topped is exactly 1.
    /// </summary>
    public bool FindToppedIndex(HousePlanInfo s)
    {
        if (s.Topped == 1)
        {
            return true;
        }
        return false;
    }

    public void FillDesignInfo(List<HousePlanInfo> designLists)
    {
        if (view as NewMyDesignView == null)
        {
            return;
        }
        if (designLists.Count == 0)
        {
            (view as NewMyDesignView).noDataText.gameObject.SetActive(true);
        }
        else
        {
            (view as NewMyDesignView).noDataText.gameObject.SetActive(false);
        }
        FillScrollItem(designLists);
    }

    private void FillScrollItem(List<HousePlanInfo> designLists)
    {
        housePlanDict = new Dictionary<int, HousePlanInfo>();
        for (int i = 0; i < designLists.Count; i++)
        {
            housePlanDict.Add(i, designLists[i]);
        }
        designView.supScrollView.FillCurScrollView(designLists.Count, designLists.Count);
    }

    /// <summary>
    /// Moves the first topped plan to the front of the given list in place; the view is not redrawn
    /// here.
    /// </summary>
    private void FillImageGrid(List<HousePlanInfo> designList)
    {
        int index = designList.FindIndex(FindToppedIndex);
        // FindIndex gives -1 when no plan is topped, and 0 means the topped plan is already first,
        // so both leave the list unchanged.
        if (index <= 0)
        {
            return;
        }
        else
        {
            HousePlanInfo topSingle = designList[index];
            designList.Insert(0, topSingle);
            // The insert shifts the original entry to index+1, so that slot is removed. For
            // [A,B,C] with C topped at 2, the insert gives [C,A,B,C] and RemoveAt(3) leaves
            // [C,A,B].
            designList.RemoveAt(index + 1);
        }
    }

    /// <summary>
    /// Hides the clicked control and the image list; HorizontalClick hides its control and shows
    /// the list again.
    /// </summary>
    public void ImageClick(GameObject go)
    {
        go.SetActive(false);
        designView.imageList.gameObject.SetActive(false);
    }

    public void HorizontalClick(GameObject go)
    {
        go.SetActive(false);
        designView.imageList.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-queries the model and compares lower-cased names, so "room" matches "Living Room".
    /// Results keep ScreenInfo's order without the time sort.
    /// </summary>
    public void OnValueChange(string s)
    {
        List<HousePlanInfo> styleList = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, 
            NewMyDesignView.designLimitId, NewMyDesignView.designTagID, styleList);
        s = s.ToLower();
        List<HousePlanInfo> searchList = new List<HousePlanInfo>();
        foreach (var t in styleList)
        {
            if (t.Name.ToLower().Contains(s))
            {
                searchList.Add(t);
            }
        }
        FillDesignInfo(searchList);
    }

    /// <summary>
    /// Both branches end in FillDesignInfo, so calling this redraws the list as well as returning
    /// it. Callers store the result as designView.housePlanInfoList, the search box's source.
    /// </summary>
    public List<HousePlanInfo> OnChangList(int styleId, bool isSort, int accesslevel, int tagID)
    {
        List<HousePlanInfo> housePlanInfoList = new List<HousePlanInfo>();
        Singleton<PersonalModel>.Instance.ScreenInfo(styleId, isSort, accesslevel, tagID, housePlanInfoList);
        if (!isSort)
        {
            TimeSortList(housePlanInfoList);
        }
        else
        {
            FillDesignInfo(housePlanInfoList);
        }
        return housePlanInfoList;
    }

    public void TimeSortList(List<HousePlanInfo> list)
    {
        // Comparing y to x reverses the usual ascending order, giving newest first.
        list.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        FillDesignInfo(list);
    }

    /// <summary>
    /// Makes parent hold exactly count children cloned from initObj; a negative count is treated as
    /// 0.
    /// </summary>
    public void CheckItem(int count, GameObject initObj, Transform parent)
    {
        if (count < 0)
        {
            count = 0;
        }
        if (parent.childCount < count)
        {
            // Pads from the current child count. Every child must carry a CanvasGroup or the reset
            // below throws; the reset makes each child visible and clickable.
            for (int i = parent.childCount; i < count; i++)
            {
                GameObject go = Instantiate(initObj);
                go.transform.SetParent(parent, false);
                go.transform.localScale = Vector3.one;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
        else if (parent.childCount > count)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

            // Removes from the end backwards so lower indices stay valid. DestroyImmediate drops
            // each child at once, so the scale loop sees the reduced childCount: with 5 children
            // and count 3, children 4 and 3 go.
            for (int i = parent.childCount - 1; i >= count; i--)
            {
                DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        // Runs in every case, including when the count already matches and the CanvasGroup reset
        // is skipped.
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).localScale = Vector3.one;
        }
    }

    public void RecycleBin(GameObject go)
    {
        // Hands the recycle bin action to MyDesignModel.
        Singleton<MyDesignModel>.Instance.RecycelBin();
    }

    public void DestroyShow()
    {
    }

    public void UpdateInfo()
    {
        // Unlike Refresh, this always asks PersonalModel to reload, whatever
        // isFirstRequestDesignList holds, and leaves that flag unchanged.
        Singleton<PersonalModel>.Instance.UpdateDesignList(
            delegate(List<HousePlanInfo> list)
            {
                // The reload callback can arrive after the view has been torn down, or while it is
                // hidden behind another tab, where new rows would not run Awake before being
                // filled; the list is only rebuilt while the view is shown (showing the tab again
                // rebuilds it from the reloaded list).
                if (designView != null && designView.gameObject.activeInHierarchy)
                {
                    designView.housePlanInfoList = OnChangList(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId,
                        NewMyDesignView.designTagID);
                }
            }
        );
    }
}
