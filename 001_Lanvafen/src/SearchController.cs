/*
 * Drives the search screen by wiring SearchView's buttons and input to navigation and to a
 * SearchModel that queries estates, then shows the model's results as suggestion labels. SetView
 * creates the model and subscribes listeners. Last, it fires the city button's SelectAction with a
 * default city, which updates the button text and sets the model's city before any estate query.
 * Typing in or clicking the input asks the model for matching estates. Ending an edit on a
 * returned estate name opens the estates view for it.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchController : UIController
{
    SearchModel model;

    public SearchController() : base(UIType.SearchView, UILayer.Forward, UIDepth.Forward) { }

    protected override void SetView()
    {
        if (view != null)
        {
            // A fresh model is made on each SetView, so city, estate lists and names start empty
            // each time the view is built.
            this.model = new SearchModel();
            model.EstateCallback += FillLabel;

            (view as SearchView).back.AddClickListener(Back);
            // The main close button is shown only when HousePlanHelper.PlanInfo is set.
            if (HousePlanHelper.PlanInfo == null)
            {
                (view as SearchView).mainclose.gameObject.SetActive(false);
            }
            else
            {
                (view as SearchView).mainclose.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            }
            (view as SearchView).find.button.onClick.AddListener(GoFind);
            (view as SearchView).draw.button.onClick.AddListener(GoDraw);
            (view as SearchView).upload.button.onClick.AddListener(UpLoad);
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction += (view as SearchView).city.GetComponent<SelectAreaBtn>().SetContent;
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction += model.SetCity;
            (view as SearchView).search.inputField.onValueChanged.AddListener(model.EstateValueChange);
            (view as SearchView).search.GetComponent<InputFieldEx>().SelectAction += OnEndEdit;
            (view as SearchView).search.inputField.onEndEdit.AddListener(OnEndEdit);
            // Clicking the field re-runs the estate query. Empty text queries with an empty
            // keyword; otherwise the suggestion list is re-shown at full opacity first.
            UIClickListener.Get((view as SearchView).search.inputField.gameObject).ClickHandler += (gameObject) =>
            {
                if ((view as SearchView).search.GetComponentInChildren<InputField>().text == string.Empty)
                {
                    model.EstateValueChange(string.Empty);
                }
                else
                {
                    var list = (view as SearchView).search.gameObject.transform.Find("List").gameObject;
                    if (!list.activeSelf)
                    {
                        list.SetActive(true);
                        list.GetComponent<CanvasGroup>().alpha = 1f;
                    }
                    model.EstateValueChange((view as SearchView).search.GetComponentInChildren<InputField>().text);
                }
            };
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction("厦门");
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            this.model.EstateCallback -= FillLabel;
            (view as SearchView).back.RemoveClickListener(Back);
            (view as SearchView).find.button.onClick.RemoveListener(GoFind);
            (view as SearchView).draw.button.onClick.RemoveListener(GoDraw);
            (view as SearchView).upload.button.onClick.RemoveListener(UpLoad);
            (view as SearchView).city.GetComponent<SelectAreaBtn>().SelectAction -= model.SetCity;
            (view as SearchView).search.GetComponent<InputFieldEx>().SelectAction -= OnEndEdit;
            (view as SearchView).search.inputField.onEndEdit.RemoveListener(OnEndEdit);
            (view as SearchView).search.inputField.onValueChanged.RemoveListener(model.EstateValueChange);
            // Runs after the unsubscriptions above, all of which read view.
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void FillLabel(string[] names)
    {
        (view as SearchView).search.GetComponent<InputFieldEx>().FillLabel(names);
    }

    void GoFind()
    {
        // The keyword is read before DestroyView tears the view down, then passed to
        // FindDesignView as its argument.
        string keyword = (view as SearchView).search.TextContent;
        DestroyView();
        Singleton<UIManager>.Instance.ShowUI(UIType.FindDesignView, null, keyword);
    }

    void GoDraw()
    {
        // A new plan is started only when MainModel.CheckCapacity returns true.
        if (MainModel.Instance.CheckCapacity())
        {
            GlobalFunc.NewPlan();
        }
    }

    void UpLoad()
    {
        // Flags a new design before raising UploadButton, so handlers of that event see the flag.
        TakePic.isNewDesign = true;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    void OnEndEdit(string s)
    {
        // Matches only against names from the last estate query, not a fresh lookup; a name not
        // among them does nothing, and the loop stops at the first match.
        if(model.estateNames.Length>0){
            foreach(string estateName in model.estateNames){
            if (s == estateName)
            {
                model.SetCurEstate(s);
                    Singleton<UIManager>.Instance.ShowUI(UIType.EstatesView, null, model.curEstate);
                    break;
                }
            }
        }
       
    }
}
