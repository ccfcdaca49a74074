/*
 * Controls the saved-designs page. SetView wires the new-design button to the search view and the
 * close control, then calls Refresh. The first Refresh asks PersonalModel to fetch the list
 * asynchronously, and later calls reuse the cached designList. FillDesignInfo sizes the grid from
 * initDesign and fills child i with entry i, so grid order must follow list order.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class MyDesignController : UIController
{
    public MyDesignController() : base(UIType.MyDesignView, UILayer.Forward, UIDepth.LastDepth)
    {
    }
    protected override void SetView()
    {
        if (null != view)
        {
            (view as MyDesignView).goAhead.button.onClick.AddListener(NewDesign);
            (view as MyDesignView).close.AddClickListener( Driver.globalFunc.UIPageCloseClick);
            Refresh();
        }
    }
    public override void Refresh()
    {
        if (PersonalModel.Instance.isFirstRequestDesignList)
        {
            PersonalModel.Instance.UpdateDesignList((list) =>
            {
                FillDesignInfo(list);
            });
            // The flag is cleared as soon as the request is sent, so a Refresh before the callback
            // fills whatever the cached list holds at that moment.
            PersonalModel.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            FillDesignInfo(PersonalModel.Instance.designList);
        }
    }
    public override void DestroyView(Action callback = null)
    {
        if (null != view)
        {
            (view as MyDesignView).goAhead.button.onClick.RemoveListener(NewDesign);
            base.DestroyView(callback);
        }
    }
    public void UpdateDesignList()
    {
        Transform grid = (view as MyDesignView).grid;
        for (int i = 0; i < PersonalModel.Instance.designList.Count; i++)
        {
            // Rows are updated only for entries flagged Modified, using the same index-to-child
            // mapping as FillDesignInfo.
            if (PersonalModel.Instance.designList[i].Modified)
            {
                grid.GetChild(i).gameObject.SetActive(true);
                grid.GetChild(i).GetComponent<SingleDesignView>().FillData(PersonalModel.Instance.designList[i]);
            }
        }
    }
    public void UpdateThumb(string infoId)
    {
        // Relies on grid children being named by info id; if no child matches, nothing happens.
        Transform trans = ((view as MyDesignView).grid).Find(infoId);
        if (trans)
        {
            trans.GetComponent<SingleDesignView>().UpdateThumb();
        }
    }
    void NewDesign()
    {
        UIManager.Instance.ShowUI(UIType.SearchView);
    }
    void FillDesignInfo(List<HousePlanInfo> designList)
    {
        Transform grid = (view as MyDesignView).grid;
        // CheckItem receives the count, the template and the grid before the loop indexes children
        // 0 to count-1.
        UIUtility.CheckItem(designList.Count, (view as MyDesignView).initDesign.gameObject, grid);
        for (int i = 0, count = designList.Count; i < count; i++)
        {
            grid.GetChild(i).gameObject.SetActive(true);
            grid.GetChild(i).GetComponent<SingleDesignView>().FillData(designList[i]);
        }
    }
}
