/*
 * Drives the estates screen. Choosing a city loads its estates, which fill up to six "hot" estate
 * labels and a dropdown of results; choosing an estate loads its house layouts into a scroll view
 * made of LayoutItemView cells. Shared state lives in the NewEstatesModel singleton: curCity,
 * selectEstatesID (-1 means none) and houseLayoutDic, which is keyed by list position. SetView
 * wires every listener and then fires the area selector with the configured city, which starts the
 * first load. Typing in the search field queries estates again for the current city and refills
 * the dropdown.
 */
using Lanvafen;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewEstatesController : UIController
{
    private NewEstatesView newEstatesView = null;
    public NewEstatesController() : base(UIType.NewEstatesView, UILayer.Top, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        base.SetView();
        newEstatesView = view as NewEstatesView;
        // The selection is cleared so FillSupScrollView does nothing until an estate is chosen.
        Singleton<NewEstatesModel>.Instance.selectEstatesID = -1;
        newEstatesView.inputField.onValueChanged.AddListener(ChangeInputValue);
        UIClickListener.Get(newEstatesView.inputField.gameObject).ClickHandler = InputFileClick;
        newEstatesView.close.AddClickListener(CloseClick);
        newEstatesView.selectAreaBtn.SelectAction += newEstatesView.selectAreaBtn.SetContent;
        // Handlers run in the order they were added, so the button content is set before GetCityID
        // triggers the loads.
        newEstatesView.selectAreaBtn.SelectAction += GetCityID;
        var city = ConfigHelper.GetConfigValue("LocationAddress", "全国");
        Debug.Log(city);
        // Invoking the action directly runs both handlers, so the screen opens already loading
        // estates for the configured city.
        newEstatesView.selectAreaBtn.SelectAction(city);
        newEstatesView.supScrollView.FillItem = FillItem;
    }

    private void FillSupScrollView()
    {
        // With no estate selected (-1), no layout request is made and the list keeps its current
        // content.
        if (Singleton<NewEstatesModel>.Instance.selectEstatesID == -1)
        {
            return;
        }
        Lanvafen.MelvoVio.APIHelper.GetHouseLayouts(Singleton<NewEstatesModel>.Instance.selectEstatesID, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // Thumbnails from the previous dictionary are freed first, because ReleaseTexture
                // walks the dictionary that is about to be replaced.
                Singleton<NewEstatesModel>.Instance.ReleaseTexture();
                Singleton<NewEstatesModel>.Instance.houseLayoutDic = new Dictionary<int, HouseLayout>();
                for (int i = 0; i < list.Count; i++)
                {
                    // Keys run from 0 to Count-1, so they match the scroll-view index that
                    // FillItem receives.
                    Singleton<NewEstatesModel>.Instance.houseLayoutDic.Add(i, list[i]);
                }
                newEstatesView.supScrollView.FillCurScrollView(list.Count, list.Count);
            }
        });
    }
    private void FillItem(int index, Transform tra)
    {
        var item = tra.GetComponent<LayoutItemView>();
        // Indexes with no loaded layout leave the cell unchanged.
        if (Singleton<NewEstatesModel>.Instance.houseLayoutDic.ContainsKey(index))
        {
            item.FillItem(Singleton<NewEstatesModel>.Instance.houseLayoutDic[index], index, Singleton<NewEstatesModel>.Instance.selectEstatesID);
        }
    }

    private void GetCityID(string obj)
    {
        Singleton<NewEstatesModel>.Instance.SetCity(obj);
        // The arguments are only used for logging in SelectCityInfo.
        SelectCityInfo(0, string.Empty);
    }

    private void CloseClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewEstatesView);
        Singleton<UIManager>.Instance.ShowUI(UIType.SelectTypeView);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }

    private void SelectCityInfo(int arg1, string arg2)
    {
        Debug.Log("ID：" + arg1 + "name: " + arg2);
        // The layout request made here returns at once because the selection is -1; the layout
        // list actually loads when the estates reply reaches FillHotFloor, which picks the first
        // estate.
        Singleton<NewEstatesModel>.Instance.selectEstatesID = -1;
        FillEstatesScrollerItem();
        FillSupScrollView();
    }

    private void InputFileClick(GameObject obj)
    {
        newEstatesView.estateItemGroups.gameObject.SetActive(true);
    }

    private void ChangeInputValue(string arg0)
    {
        Singleton<NewEstatesModel>.Instance.curSearchName = arg0;
        // Uses the same fixed 1 and 12 arguments as FillEstatesScrollerItem, but only the dropdown
        // is refilled, not the hot labels.
        Lanvafen.MelvoVio.APIHelper.GetEstates(Singleton<NewEstatesModel>.Instance.curCity.Id, arg0, 1, 12, (estates, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                FillEstateItem(estates);
            }
        });
    }

    private void FillEstatesScrollerItem()
    {
        Lanvafen.MelvoVio.APIHelper.GetEstates(Singleton<NewEstatesModel>.Instance.curCity.Id, string.Empty, 1, 12, (estates, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                FillHotFloor( estates.Items);
                   FillEstateItem(estates);
            }
        });
    }
    private void FillEstateItem( Estates estates)
    {
        // Every slot is hidden first, so slots from a longer earlier result do not stay visible.
        for (int i = 0; i < newEstatesView.estateItems.Length; i++)
        {
            newEstatesView.estateItems[i].gameObject.SetActive(false);
        }
        // With no results, slot 0 shows placeholder text with its click handling removed, and the
        // layout scroll view is updated to zero items.
        if (estates.Items.Count == 0)
        {
            newEstatesView.estateItems[0].transform.Find("Name").GetComponent<Text>().text = "无";
            UIClickListener.Get(newEstatesView.estateItems[0].gameObject).RemoveAllListenter();
            newEstatesView.estateItems[0].transform.gameObject.SetActive(true);
            newEstatesView.supScrollView.UpdateCurScrollView(estates.Items.Count, estates.Items.Count);

            return;
        }
        int num = 0;
        // The count is clamped to the number of slots; for example, 12 results and 8 slots fill 8
        // slots.
        if (estates.Items.Count > newEstatesView.estateItems.Length)
        {
            num = newEstatesView.estateItems.Length;
        }
        else
        {
            num = estates.Items.Count;
        }
        for (int i = 0; i < num; i++)
        {
            newEstatesView.estateItems[i].id = estates.Items[i].Id;
            // This sets the object's name, which ItemClick copies into the search field.
            newEstatesView.estateItems[i].name = estates.Items[i].Name;
            newEstatesView.estateItems[i].transform.Find("Name").GetComponent<Text>().text = estates.Items[i].Name;
            newEstatesView.estateItems[i].gameObject.SetActive(true);
            UIClickListener.Get(newEstatesView.estateItems[i].gameObject).ClickHandler = ItemClick;
        }
    }

    private void FillHotFloor(List<Estate> Items)
    {
        // Old labels are destroyed before new ones are created; Unity's Destroy takes effect at
        // the end of the frame, so the children can be removed while this loop runs.
        foreach (Transform chirld in newEstatesView.floorItem.transform)
        {
            UnityEngine.Object.Destroy(chirld.gameObject);
        }
        // At most six hot labels are shown; for example, 4 estates give 4 labels and 20 give 6.
        int num = 6;
        if (Items.Count < 6)
        {
            num = Items.Count;
        }
        for (int i = 0; i < num; i++)
        {
            var hotObj = UnityEngine.Object.Instantiate(newEstatesView.hotGame, newEstatesView.floorItem.transform);
            hotObj.GetComponent<Text>().text = Items[i].Name;
            hotObj.GetComponent<HotFloor>().estatesID = Items[i].Id;
            UIClickListener.Get(hotObj).ClickHandler = HotFloorClick;
            hotObj.SetActive(true);
        }
        // The first estate becomes the selection. With an empty list the selection stays -1, which
        // SelectCityInfo set before this request, so the following FillSupScrollView does nothing.
        if (Items.Count != 0)
        {
            Singleton<NewEstatesModel>.Instance.selectEstatesID = Items[0].Id;
        }
        FillSupScrollView();
    }

    private void HotFloorClick(GameObject obj)
    {
        // The id comes from the HotFloor component set when the label was created.
        Singleton<NewEstatesModel>.Instance.selectEstatesID = obj.GetComponent<HotFloor>().estatesID;
        FillSupScrollView();
    }

    /// <summary>
    /// Requires curPage to have at least Items.Count children, each with a "Name" child Text and an
    /// EstateItemInfo component.
    /// </summary>
    private void LoadEstatesItemText(Transform curPage, List<Estate> Items)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            var curEstate = curPage.GetChild(i).Find("Name").GetComponent<Text>();
            curEstate.text = Items[i].Name;
            var estateInfo = curPage.GetChild(i).GetComponent<EstateItemInfo>();
            estateInfo.id = Items[i].Id;
            estateInfo.estateName = Items[i].Name;
            UIClickListener.Get(curPage.GetChild(i).gameObject).ClickHandler = ItemClick;
        }
    }

    private void ItemClick(GameObject obj)
    {
        EstateItemInfo info = obj.GetComponent<EstateItemInfo>();
        newEstatesView.inputField.text = info.estateName;
        // Hides the dropdown that InputFileClick opened.
        newEstatesView.estateItemGroups.gameObject.SetActive(false);
        Singleton<NewEstatesModel>.Instance.selectEstatesID = info.id;
        // This overrides the text set two lines above with the object name, which FillEstateItem
        // set to the estate name.
        newEstatesView.inputField.text = obj.name;
        FillSupScrollView();
    }
}
