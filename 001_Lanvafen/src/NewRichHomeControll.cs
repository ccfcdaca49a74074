/*
 * Drives the rich home screen. When a view exists, SetView wires hover and click handlers on its
 * buttons and fills the user's name, workspace, city and avatar. PassValue fills the recent-design
 * grid from PersonalModel, and it asks the server for the list only until one request has
 * completed. Most button clicks first reset the button's hover look, then hand off to the
 * NewPurePersonalController looked up through UIManager, which opens the matching tab or tool.
 * NewRichHomeModel calls UpdateAvatar and UpdateInfoName to refresh the header after profile
 * edits, and each grid fill checks for the view first because its data can arrive from an
 * asynchronous callback.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewRichHomeControll : UIController
{
    /// <summary>
    /// Typed copy of view set in SetView; the handlers and header methods use it, while the grid
    /// fills cast view again.
    /// </summary>
    private NewRichHomeView newRichHomeView;
    /// <summary>
    /// Cached model-room result from the first successful request; once set, GetModelRoomsInfo
    /// fills from it without calling the server.
    /// </summary>
    ModelRooms modelRooms;


    public NewRichHomeControll() : base(UIType.NewRichHomeView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    /// <summary>
    /// The arguments are ignored; each pass only refreshes the recent-design grid.
    /// </summary>
    public override void PassValue(object[] args)
    {
        GetHousePlanInfo();
    }


    private void GetModelRoomsInfo()
    {
        if (modelRooms == null)
        {
            // A non-OK status leaves modelRooms null and the grid untouched, so a later call asks
            // the server again.
            APIHelper.GetModelRooms(string.Empty, 1, 6, (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    modelRooms = result;
                    FillRooms(result.Items);
                }
            });
        }
        else
        {
            FillRooms(modelRooms.Items);
        }
        
        
    }



    /// <summary>
    /// DestroyView removes several of these listeners by the same method references, so those
    /// handlers must stay named methods; a lambda could not be removed that way.
    /// </summary>
    protected override void SetView()
    {

        if (view != null)
        {
            
            newRichHomeView = view as NewRichHomeView;

            newRichHomeView.myDesignMoreTxt.AddClickListener(MyDesignMoreTxtClick);
            
            newRichHomeView.myDesignBtn.button.onClick.AddListener(MyDesignBtnClick);
            newRichHomeView.startDesignBtn.button.onClick.AddListener(StartDesignBtnClick);
            
            // All four tool buttons share one enter and one exit handler, which receive the
            // hovered button's GameObject and pass it to the view's lift-and-tint effect.
            newRichHomeView.drawBtn.AddMouseEnterListener(OnMouseMoveEnter);
            newRichHomeView.searchBtn.AddMouseEnterListener(OnMouseMoveEnter);
            newRichHomeView.uploadBtn.AddMouseEnterListener(OnMouseMoveEnter);
            newRichHomeView.adBtn.AddMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.drawBtn.AddMouseExitListener(OnMouseMoveExit);
            newRichHomeView.searchBtn.AddMouseExitListener(OnMouseMoveExit);
            newRichHomeView.uploadBtn.AddMouseExitListener(OnMouseMoveExit);
            newRichHomeView.adBtn.AddMouseExitListener(OnMouseMoveExit);


            newRichHomeView.drawBtn.button.onClick.AddListener(DrawBtnClick);
            newRichHomeView.searchBtn.button.onClick.AddListener(SearchBtnClick);
            newRichHomeView.uploadBtn.button.onClick.AddListener(UploadBtnClick);
            newRichHomeView.adBtn.button.onClick.AddListener(ADBtnClick);

            // These two handlers are lambdas, so they cannot be removed later by reference.
            newRichHomeView.homepageBtn.onClick.AddListener(()=> {
                Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
            });

            newRichHomeView.accountSetBtn.onClick.AddListener(()=> {
                Singleton<UIManager>.Instance.ShowUI(UIType.MyInfoView);
            });

            // The header is filled once here; later profile changes arrive through UpdateAvatar
            // and UpdateInfoName.
            GetPersonInfo();
        }
    }

    /// <summary>
    /// Shows the name, or the phone number when the name is null or empty; the city label keeps its
    /// old text when the user's city id is not among the hot cities.
    /// </summary>
    private void GetPersonInfo() {
      
            if (string.IsNullOrEmpty(UserHelper.User.Name))
            {
                newRichHomeView.username.text = UserHelper.User.Phone;
            }
            else
            {
                newRichHomeView.username.text = UserHelper.User.Name;
            }

            newRichHomeView.editText.text = GetWorkspace(UserHelper.User.WorkspaceId);
            newRichHomeView.editText.gameObject.AddComponent<LanguageItem>();
            Lanvafen.HouseBox.Models.City city = WebConfigHelper.HotCities.Find(c => c.Id == UserHelper.User.City);
            if (city != null)
            {
                newRichHomeView.address.text = city.Name;
            }
            // Loads the avatar URL into the view's avatar image with a square placeholder while it
            // loads.
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, newRichHomeView.avator, true, null, PlaceHolderType.X1x1);
    }

    /// <summary>
    /// Returns the Package of the workspace matching the id; Find returns null when none matches,
    /// in which case an empty string is returned.
    /// </summary>
    String GetWorkspace(string id) {
        return UserHelper.User.Workspaces.Find(x => x.Id == id)?.Package ?? string.Empty;

    }

    /// <summary>
    /// The start-design button behaves exactly like the draw tool button.
    /// </summary>
    void StartDesignBtnClick() {
        DrawBtnClick();
    }

    private void ADBtnClick()
    {
        Debug.Log("广告");
        // Calls the view's exit effect directly, so the clicked button returns to its resting
        // colors and height before the next screen opens.
        newRichHomeView.OnMouseMoveExit(newRichHomeView.adBtn.gameObject);
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ImageBtnClick();
    }

    private void UploadBtnClick()
    {
        Debug.Log("临摹户型");
        newRichHomeView.OnMouseMoveExit(newRichHomeView.uploadBtn.gameObject);
        Singleton<UIManager>.Instance.ShowUI(UIType.NewFindDesignView, null, null);
    }

    private void SearchBtnClick()
    {
        Debug.Log("模型上传");
        newRichHomeView.OnMouseMoveExit(newRichHomeView.searchBtn.gameObject);
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
    }

    /// <summary>
    /// Resets the draw button's hover look and asks the personal controller to start a new design.
    /// </summary>
    void DrawBtnClick() {
        newRichHomeView.OnMouseMoveExit(newRichHomeView.drawBtn.gameObject);
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).StartDeginBtnClick();
    }


    /// <summary>
    /// Adapter with the GameObject signature that the mouse listeners expect; it forwards to the
    /// view.
    /// </summary>
    void OnMouseMoveExit(GameObject obj) {
        newRichHomeView.OnMouseMoveExit(obj);
    }

    void OnMouseMoveEnter(GameObject obj) {
        newRichHomeView.OnMouseMoveEnter(obj);
    }

    /// <summary>
    /// The button and the "more" text both open the plan-list tab in the personal controller.
    /// </summary>
    private void MyDesignBtnClick()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanList, null, true);
    }

    private void MyDesignMoreTxtClick(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanList, null, true);
    }

    /// <summary>
    /// Unhooks the listeners by the delegates added in SetView, then lets the base class destroy
    /// the view; when no view exists nothing runs and the callback is not invoked.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            newRichHomeView.myDesignMoreTxt.RemoveClickListener(MyDesignMoreTxtClick);

            newRichHomeView.myDesignBtn.button.onClick.RemoveListener(MyDesignBtnClick);

            

            newRichHomeView.drawBtn.RemoveMouseEnterListener(OnMouseMoveEnter);
            newRichHomeView.searchBtn.RemoveMouseEnterListener(OnMouseMoveEnter);
            newRichHomeView.uploadBtn.RemoveMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.drawBtn.RemoveMouseExitListener(OnMouseMoveExit);
            newRichHomeView.searchBtn.RemoveMouseExitListener(OnMouseMoveExit);
            newRichHomeView.uploadBtn.RemoveMouseExitListener(OnMouseMoveExit);

            base.DestroyView(callback);
        }
    }


    /// <summary>
    /// Casts view directly instead of using newRichHomeView; NewRichHomeModel calls this only while
    /// the UI is loaded.
    /// </summary>
    public void UpdateAvatar()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as NewRichHomeView).avator, true, null, PlaceHolderType.X1x1);
    }



    /// <summary>
    /// Unlike GetPersonInfo, a missing workspace leaves the old workspace text in place instead of
    /// clearing it.
    /// </summary>
    public void UpdateInfoName()
    {
        if (string.IsNullOrEmpty(UserHelper.User.Name))
        {
            newRichHomeView.username.text = UserHelper.User.Phone;
        }
        else
        {
            newRichHomeView.username.text = UserHelper.User.Name;
        }

        Workspace w = UserHelper.User.Workspaces.Find(c => c.Id == UserHelper.User.WorkspaceId);
        if (w != null)
        {
            newRichHomeView.editText.text = w.Package;
        }
    }

    /// <summary>
    /// Once the find-design screen is shown, the callback refreshes it and sets it to the last
    /// depth.
    /// </summary>
    private void exDesignMoreClick(GameObject obj)
    {
        Debug.Log("更多优秀设计");

        Singleton<UIManager>.Instance.ShowUI(UIType.NewFindDesignView, () =>
        {
            Singleton<UIManager>.Instance.Refresh(UIType.NewFindDesignView);
            Singleton<UIManager>.Instance.SetUIDepth(UIType.NewFindDesignView, UIDepth.LastDepth, 0);
        }, null);
    }

    void RoomMoreClick(GameObject obj)
    {
        Debug.Log("更多漫游");
    }

    /// <summary>
    /// The first-request flag is cleared inside the callback, so each pass requests again until one
    /// request completes, and later passes read the cached list. The argument 4 matches the
    /// four-slot cap in the view's SetMyDesignGridView.
    /// </summary>
    void GetHousePlanInfo()
    {

        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
        {
            Singleton<PersonalModel>.Instance.UpdateDesignList(list =>
            {
                FillMyDesign(Singleton<PersonalModel>.Instance.GetUnRemoveHouseInfoByTime(4));
                Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
            });
        }
        else
        {
            FillMyDesign(Singleton<PersonalModel>.Instance.GetUnRemoveHouseInfoByTime(4));
        }

    }

    /// <summary>
    /// An empty list switches to the no-design placeholder; otherwise slot i gets plan i. Only slot
    /// 0 passes true, which makes that slot draw its thumbnail into the shared preview at once.
    /// Example: two plans show slots 0 and 1, and the preview starts on plan 0.
    /// </summary>
    void FillMyDesign(List<HousePlanInfo> designList)
    {
        if (view != null)
        {

            if (designList.Count > 0)
            {
                (view as NewRichHomeView).SetMyDesignGridView(designList.Count);
                var item = (view as NewRichHomeView).singleMyDesignView;
                // Walks every slot but fills only those below the list count; SetMyDesignGridView
                // has already hidden the rest.
                for (var i = 0; i < item.Length; i++)
                {
                    if (i < designList.Count)
                    {
                        if (i == 0)
                        {
                            item[i].FillData(RawImageFlag.Plan, designList[i], (view as NewRichHomeView).rawImage,true);
                        }
                        else
                        {
                            item[i].FillData(RawImageFlag.Plan, designList[i], (view as NewRichHomeView).rawImage);
                        }
                    }
                }
            } else
            {
                (view as NewRichHomeView).ChangeHideDesign();
            }
        }
        
    }


    
    /// <summary>
    /// Reuses the cached works when at least 8 items are held, which is the page size
    /// NewRichHomeModel requests; otherwise it fetches and fills from the callback.
    /// </summary>
    void GetDesignInfo()
    {
        if (Singleton<NewRichHomeModel>.Instance.designWorks != null && Singleton<NewRichHomeModel>.Instance.designWorks.Items.Count >= 8)
        {
            FillDesigns(Singleton<NewRichHomeModel>.Instance.designWorks.Items);
        }
        else
        {
            Singleton<NewRichHomeModel>.Instance.UpdataDesignWorks(list =>
            {
                FillDesigns(list.Items);
            });
        }
    }
    
    /// <summary>
    /// Shows one grid item per work and fills item i with work i, so the list must not be longer
    /// than the grid's item array.
    /// </summary>
    void FillDesigns(List<DesignWork> list)
    {
        if (view != null)
        {
            (view as NewRichHomeView).SetExDesignGrid(list.Count);
            var item = (view as NewRichHomeView).DesignItemView;
            for (var i = 0; i < list.Count; i++)
            {
                item[i].FillData(RawImageFlag.None, list[i]);
                if(!Singleton<NewRichHomeModel>.Instance.designWorkPic.Contains(list[i].Thumb))
                Singleton<RichHomeModel>.Instance.designWorkPic.Add(list[i].Thumb);
            }

        }
        
    }


    /// <summary>
    /// Same pattern as FillDesigns: item i gets room i, so the list must not be longer than
    /// roomsItemView.
    /// </summary>
    void FillRooms(List<ModelRoom> list)
    {
        if(view != null)
        {
            (view as NewRichHomeView).SetRoomsModelGridView(list.Count);
            var item = (view as NewRichHomeView).roomsItemView;
            for (var i = 0; i < list.Count; i++)
            {
                item[i].FillData(RawImageFlag.None, list[i]);
            }
        }
    }

    /// <summary>
    /// Logs only when the flag is true.
    /// </summary>
    void HomeClick(bool arg)
    {
        if (arg)
        {
            Debug.Log("主页");
        }
    }
}
