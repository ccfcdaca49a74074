/*
 * Builds the screen where a user picks which of their house plans to recommend. SetView first
 * fetches the designer home, whose DesignsOrder lists the recommended plan ids joined by '_'. It
 * then fetches the plan list, or reuses the copy cached in PersonalModel, and builds two lists
 * from one template. The select list has one entry per plan. The recommended list holds one entry
 * per id in the order. Clicking a select entry copies it into the recommended list (OnWorkClick),
 * and its Delete button removes it again with a slide animation. Both dictionaries map entries to
 * plan ids and are cleared in DestroyView.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Controller for AddProductionView, opened on the top UI layer at the last depth.
/// </summary>
public class AddProductionController : UIController {

    AddProductionView addProductionView;

    /// <summary>
    /// Plans in the reverse of the order the server returns them; either built in SetView or taken
    /// from the PersonalModel cache.
    /// </summary>
    List<HousePlanInfo> myHousePlans;

    /// <summary>
    /// True until this view's selectable list is built (set again when the view is destroyed);
    /// OnDeleteRecommendWorkBtnClick skips re-enabling a selectable entry while still true.
    /// </summary>
    bool isFirstSelect = true;

    /// <summary>
    /// Registers the view type, layer and depth with the UIController base; there is no other
    /// set-up.
    /// </summary>
    public AddProductionController() : base(UIType.AddProductionView, UILayer.Top, UIDepth.LastDepth) {

    }
    /// <summary>
    /// Runs only when a view exists; all list building happens inside the asynchronous callbacks,
    /// after a waiting indicator is started.
    /// </summary>
    protected override void SetView() {
        if (view != null) {

            addProductionView = view as AddProductionView;
            APIHelper.DoWaiting();
            APIHelper.GetDesignerHome((DesignerHome r, HTTPStatus s) => {
                if (s == HTTPStatus.OK) {
                    // The plan list is cached in PersonalModel; it is fetched again while this
                    // view's selectable list is not built, as only the fetch builds it.
                    if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList || isFirstSelect)
                    {
                        // Called with 0 as its first argument; the list built from the result
                        // replaces both myHousePlans and the PersonalModel cache.
                        APIHelper.GetHousePlans(0, (List<HousePlanInfo> result, HTTPStatus status) => {
                            if (status == HTTPStatus.OK)
                            {
                                List<HousePlanInfo> infos = new List<HousePlanInfo>();
                                // Copies the result back to front, e.g. a result of [A, B, C]
                                // becomes [C, B, A], so entries are built in reversed order.
                                for (int i = result.Count - 1; i >= 00; i--)
                                {
                                    infos.Add(result[i]);
                                }
                                myHousePlans = infos;
                                Debug.Log(myHousePlans);
                                Singleton<PersonalModel>.Instance.designList = infos;
                                // Clearing the flag makes later SetView calls take the cached
                                // branch below, unless this view's select list still has to be
                                // built.
                                Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;

                                // Entries are greyed out using dicRecommendWorks, which on this
                                // pass is still empty because the recommended list is built below,
                                // so recommended entries are greyed out again as that list is built.
                                if (isFirstSelect)
                                {
                                    for (int i = 0; i < myHousePlans.Count; i++)
                                    {
                                        // Each plan gets one select entry in workSelectGrid,
                                        // registered in dicAllWorks so GetWorkByID and OnWorkClick
                                        // can map it back to the plan id.
                                        Transform workselect = InstantiateTemplate(addProductionView.recommendWorkTemplate, addProductionView.workSelectGrid);
                                        UIClickListener.Get(workselect.gameObject).ClickHandler += OnWorkClick;

                                        dicAllWorks.Add(workselect.gameObject, myHousePlans[i].Id);

                                        RawImage rawImage = workselect.Find("RawImage").GetComponent<RawImage>();
                                        // The thumbnail loads into the entry's RawImage with the
                                        // 4x3 placeholder.
                                        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, myHousePlans[i].Thumb, rawImage,false, null, PlaceHolderType.X4x3);

                                        // A plan whose CityId matches no configured city keeps an
                                        // empty name and shows the placeholder text instead.
                                        City city = (City)ConfigHelper.Citys.Find(x =>
                                        {
                                            return x.Id == myHousePlans[i].CityId;
                                        });
                                        string cityName = string.Empty;
                                        if (city != null)
                                        {
                                            cityName = city.Name;
                                        }

                                        workselect.Find("Title").GetComponent<Text>().text = myHousePlans[i].Name;
                                        workselect.Find("Location").GetComponent<Text>().text = cityName == string.Empty ? "未知" : cityName;
                                        workselect.Find("HouseType").GetComponent<Text>().text = myHousePlans[i].HouseLayoutName;
                                        workselect.Find("Area").GetComponent<Text>().text = myHousePlans[i].InnerArea.ToString() + "㎡";
                                        workselect.Find("DetailDescribe").GetComponent<Text>().text = myHousePlans[i].Description;

                                        // Select entries never show Delete; OnWorkClick turns it
                                        // on only for the copy it makes.
                                        workselect.Find("Delete").gameObject.SetActive(false);

                                        if (IsRecommendWork(myHousePlans[i].Id))
                                        {
                                            workselect.Find("UnableSelectFlag").gameObject.SetActive(true);
                                            workselect.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "已推荐";
                                            // Both the click listener and the Button are switched
                                            // off, so the entry cannot be added again.
                                            UIClickListener.Get(workselect.gameObject).ClickHandler = null;
                                            workselect.GetComponent<Button>().enabled = false;
                                        }
                                        else if (myHousePlans[i].AccessLevel == 1) // 1 = 方案保密, the first of ConfigHelper.PlanAccessLevels
                                        {
                                            workselect.Find("UnableSelectFlag").gameObject.SetActive(true);
                                            workselect.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "方案保密";
                                            UIClickListener.Get(workselect.gameObject).ClickHandler = null;
                                            workselect.GetComponent<Button>().enabled = false;
                                        }
                                    }

                                    // The grid and content are set only after every entry exists.
                                    SetSelectViewGrid();
                                    SetSelectViewContent();

                                    isFirstSelect = false;
                                }

                                // DesignsOrder holds plan ids joined by '_', e.g. "12_7_30"
                                // becomes ["12", "7", "30"], and recommended entries are built in
                                // that order.
                                if (!string.IsNullOrEmpty(r.DesignsOrder))
                                {
                                    string[] designArray = r.DesignsOrder.Split('_');
                                    for (int i = 0; i < designArray.Length; i++)
                                    {
                                        var plan = myHousePlans.Find(x =>
                                        {
                                            return x.Id == designArray[i];
                                        });
                                        // The first id that is not among the user's plans ends the
                                        // loop, so ids after it are not shown.
                                        if (plan == null) break;
                                        // A removed plan is skipped, but the ids after it are
                                        // still processed.
                                        if (plan.Removed) continue;
                                        Transform recommendWork = InstantiateTemplate(addProductionView.recommendWorkTemplate, addProductionView.recommendWorksGrid);

                                        // The Delete child carries the removal handler; the entry
                                        // itself is not clickable and is shown at full opaque
                                        // white.
                                        UIClickListener.Get(recommendWork.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                                        recommendWork.GetComponent<Button>().enabled = false;
                                        recommendWork.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                        // This mapping is what IsRecommendWork checks and what
                                        // OnDeleteRecommendWorkBtnClick uses to find the plan id
                                        // of a deleted entry.
                                        dicRecommendWorks.Add(recommendWork.gameObject, designArray[i]);
                                        // GetWorkByID returns null when no select entry has this
                                        // id, hence the check.
                                        GameObject selectWork = GetWorkByID(designArray[i]);
                                        if (selectWork != null)
                                        {
                                            selectWork.transform.Find("UnableSelectFlag").gameObject.SetActive(true);
                                            selectWork.transform.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "已推荐";
                                            UIClickListener.Get(selectWork).ClickHandler = null;
                                            selectWork.GetComponent<Button>().enabled = false;
                                        }

                                        RawImage rawImage = recommendWork.Find("RawImage").GetComponent<RawImage>();
                                        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, plan.Thumb, rawImage, false, null, PlaceHolderType.X4x3);

                                        if (ConfigHelper.WebConfig != null)
                                        {
                                            // A CityId above zero with no matching city also shows
                                            // "未知".
                                            string cityName = plan.CityId <= 0 || !ConfigHelper.Citys.Exists(x => x.Id == plan.CityId) ? "未知" : ConfigHelper.Citys.Find(x =>
                                            {
                                                return x.Id == plan.CityId;
                                            }).Name;

                                            recommendWork.Find("Title").GetComponent<Text>().text = plan.Name;
                                            recommendWork.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(cityName) ? "未知" : cityName + plan.Name;
                                            recommendWork.Find("HouseType").GetComponent<Text>().text = plan.HouseLayoutName;
                                            recommendWork.Find("Area").GetComponent<Text>().text = plan.InnerArea.ToString() + "㎡";
                                            recommendWork.Find("DetailDescribe").GetComponent<Text>().text = plan.Description;
                                        }
                                    }

                                    // Moves the add button behind the entries just created in its
                                    // parent's child order.
                                    addProductionView.addRecommendWorkBtn.transform.SetAsLastSibling();
                                }

                                // The layout helpers run once, after both lists are filled.
                                SetRecommendedWorksGrid();
                                SetViewContent();
                                SetSaveBtnPos();
                            }
                        });
                    }

                    else
                    {
                        // This branch builds only the recommended list, from the cached plans; it
                        // does not create select entries.
                        myHousePlans = Singleton<PersonalModel>.Instance.designList;
                        if (!string.IsNullOrEmpty(r.DesignsOrder))
                        {
                            string[] designArray = r.DesignsOrder.Split('_');
                            for (int i = 0; i < designArray.Length; i++)
                            {
                                var plan = myHousePlans.Find(x =>
                                {
                                    return x.Id == designArray[i];
                                });
                                // As in the first branch, the first unknown id stops the loop.
                                if (plan == null) break;
                                Transform recommendWork = InstantiateTemplate(addProductionView.recommendWorkTemplate, addProductionView.recommendWorksGrid);

                                UIClickListener.Get(recommendWork.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                                recommendWork.GetComponent<Button>().enabled = false;
                                recommendWork.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                dicRecommendWorks.Add(recommendWork.gameObject, designArray[i]);

                                RawImage rawImage = recommendWork.Find("RawImage").GetComponent<RawImage>();
                                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, plan.Thumb, rawImage, false, null, PlaceHolderType.X4x3);

                                if (ConfigHelper.WebConfig != null)
                                {
                                    // A CityId of zero or below, or one matching no configured
                                    // city, shows the placeholder text.
                                    string cityName = plan.CityId <= 0 || !ConfigHelper.Citys.Exists(x => x.Id == plan.CityId) ? "未知" : ConfigHelper.Citys.Find(x =>
                                    {
                                        return x.Id == plan.CityId;
                                    }).Name;

                                    recommendWork.Find("Title").GetComponent<Text>().text = plan.Name;
                                    recommendWork.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(cityName) ? "未知" : cityName + plan.Name;
                                    recommendWork.Find("HouseType").GetComponent<Text>().text = plan.HouseLayoutName;
                                    recommendWork.Find("Area").GetComponent<Text>().text = plan.InnerArea.ToString() + "㎡";
                                    recommendWork.Find("DetailDescribe").GetComponent<Text>().text = plan.Description;
                                }
                            }
                            addProductionView.addRecommendWorkBtn.transform.SetAsLastSibling();
                        }
                        SetRecommendedWorksGrid();
                        SetViewContent();
                        SetSaveBtnPos();
                    }
                }
            });

            addProductionView.close.AddClickListener(Back);
        } 
    }

    /// <summary>
    /// Resets the flag and clears both maps because their GameObject keys go away with the view.
    /// The next SetView then rebuilds the select list, and lookups cannot return entries from a
    /// destroyed view.
    /// </summary>
    public override void DestroyView(Action callback = null) {
        if (view != null) {
            isFirstSelect = true;
            dicAllWorks.Clear();
            dicRecommendWorks.Clear();
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Asks UIManager to destroy this view.
    /// </summary>
    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.AddProductionView);
    }

    /// <summary>
    /// Recommended-list entry to plan id; an id may appear only once in practice, because its
    /// select entry is disabled once added.
    /// </summary>
    Dictionary<GameObject, string> dicRecommendWorks = new Dictionary<GameObject, string>();
    /// <summary>
    /// Select-list entry to plan id, filled only while the select list is built.
    /// </summary>
    Dictionary<GameObject, string> dicAllWorks = new Dictionary<GameObject, string>();
    /// <summary>
    /// Copies the clicked select entry into the recommended grid, keeping its image and texts. The
    /// copy fades in from alpha 0 to 1 over 1.5 seconds.
    /// </summary>
    void OnWorkClick(GameObject go)
    {
        GameObject workshow = UnityEngine.Object.Instantiate(go);
        workshow.transform.SetParent(addProductionView.recommendWorksGrid, false);

        CanvasGroup canvasGroup = workshow.transform.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 1.5f).Play();

        workshow.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        // The copy is not clickable itself; only its Delete child reacts, through
        // OnDeleteRecommendWorkBtnClick.
        workshow.GetComponent<Button>().enabled = false;

        GameObject close = workshow.transform.Find("Delete").gameObject;
        close.SetActive(true);
        UIClickListener.Get(close).ClickHandler = OnDeleteRecommendWorkBtnClick;

        // Looks up the clicked entry in dicAllWorks, which holds every entry that has this
        // handler, and stores the copy under the same plan id.
        dicRecommendWorks.Add(workshow, dicAllWorks[go]);
        GameObject unablesSelect = go.transform.Find("UnableSelectFlag").gameObject;
        // Clearing the original's handler stops the same plan being added twice. The delete
        // handler sets it back.
        UIClickListener.Get(go).ClickHandler = null;

        SetSelectViewContent();
        SetSelectViewGrid();

        SetRecommendedWorksGrid();
        SetViewContent();
        SetSaveBtnPos();
    }

    /// <summary>
    /// go is the Delete button, so its parent is the recommended entry being removed.
    /// </summary>
    void OnDeleteRecommendWorkBtnClick(GameObject go)
    {
        // The sibling index is read before the entry is destroyed, because the entries after it
        // are animated from that index.
        int originSibling = go.transform.parent.GetSiblingIndex();
        // A select entry is restored only once the select list exists, and its id must have an
        // entry in dicAllWorks, since the lookup result is used directly.
        if (!isFirstSelect)
        {
            GameObject workObj = GetWorkByID(dicRecommendWorks[go.transform.parent.gameObject]);
            workObj.transform.Find("UnableSelectFlag").gameObject.SetActive(false);
            UIClickListener.Get(workObj).ClickHandler = OnWorkClick;
            workObj.GetComponent<Button>().enabled = true;
        }

        dicRecommendWorks.Remove(go.transform.parent.gameObject);

        // A count of one or less means the deleted entry has no siblings to slide, so it is
        // removed and the layout refreshed at once.
        if (addProductionView.recommendWorksGrid.childCount <= 1)
        {
            GameObject.DestroyImmediate(go.transform.parent.gameObject);
            SetViewContent();
            SetRecommendedWorksGrid();
        }
        else
        {
            // The grid layout is switched off so it does not reposition the children while they
            // are tweened.
            addProductionView.recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = false;

            // DestroyImmediate drops childCount right away, which the loop below relies on to see
            // only the remaining entries.
            UnityEngine.Object.DestroyImmediate(go.transform.parent.gameObject);

            // Every entry after the deleted one moves up by 333.34 units over 0.5 seconds. For
            // example, deleting index 1 of 4 leaves 3 children and tweens indices 1 and 2. Only
            // the last tween re-enables the grid and refreshes the layout.
            for (int i = originSibling; i < addProductionView.recommendWorksGrid.childCount; i++)
            {
                if (i == (addProductionView.recommendWorksGrid.childCount - 1))
                {
                    addProductionView.recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(addProductionView.recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, 0.5f).
                        OnComplete(() =>
                        {
                            addProductionView.recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = true;
                            SetViewContent();
                            SetRecommendedWorksGrid();
                        }).
                        Play();
                }
                else
                {
                    addProductionView.recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(addProductionView.recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, 0.5f).Play();
                }
            }
            // When the deleted entry was the last child, e.g. index 2 of 3, the loop does not run,
            // so the grid is re-enabled here.
            if (originSibling >= addProductionView.recommendWorksGrid.childCount)
            {
                addProductionView.recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = true;
                SetViewContent();
                SetRecommendedWorksGrid();
            }
        }
    }

    /// <summary>
    /// Linear scan of dicAllWorks that returns the first entry with the id, or null if none
    /// matches.
    /// </summary>
    GameObject GetWorkByID(string id)
    {
        GameObject workObj = null;

        foreach (var item in dicAllWorks)
        {
            if (item.Value == id) { workObj = item.Key; break; }
        }

        return workObj;
    }

    void SetSelectViewGrid()
    {
    }

    void SetSelectViewContent()
    {
    }

    void SetRecommendedWorksGrid()
    {
    }

    void SetViewContent()
    {
    }

    void SetSaveBtnPos()
    {
    }

    /// <summary>
    /// Linear scan of the recommended ids; true on the first match.
    /// </summary>
    bool IsRecommendWork(string id)
    {
        bool result = false;
        foreach (var item in dicRecommendWorks.Values)
        {
            if (item == id) { result = true; break; }
        }

        return result;
    }

    /// <summary>
    /// Clones the template under the parent with worldPositionStays false, so the clone keeps its
    /// local layout values. It is activated whatever the template's own active state is.
    /// </summary>
    Transform InstantiateTemplate(GameObject template, Transform parent)
    {
        GameObject temp = GameObject.Instantiate(template);
        temp.transform.SetParent(parent, false);
        temp.gameObject.SetActive(true);

        return temp.transform;
    }
}
