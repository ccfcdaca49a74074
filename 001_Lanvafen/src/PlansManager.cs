/*
 * Singleton that owns the open HomePlan objects and routes UI events to them. UIInit subscribes
 * handlers on EventDispatcher, and OnReturn unsubscribes most of them with the same type
 * arguments. Most handlers forward to curplan, the selected plan, without a null check, so they
 * depend on a plan having been selected. Creating a plan takes two steps: OnCreatePlan stores the
 * id, then AddPlan builds the HomePlan from it. Selecting a plan hides the previous one, shows the
 * new one and builds it, and the Load3DData event later waits a frame, switches to overlook and
 * calls GoToHome.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Lanvafen.MelvoVio.Models;
using TreeDataModel = Lanvafen.MelvoVio.Models.TreeDataModel;

class PlansManager : ISingleton<PlansManager>
{
    /// <summary>
    /// Hand-off value read by AddPlan, so it must be set, as OnCreatePlan does, before AddPlan is
    /// called.
    /// </summary>
    public string oncreadedplanid;
    /// <summary>
    /// Searched linearly by planid, and the first match wins.
    /// </summary>
    List<HomePlan> homeplans = new List<HomePlan>();
    /// <summary>
    /// Null until a plan is selected, and again after that plan is removed by RemoveHome.
    /// </summary>
    public HomePlan curplan;

    public PlansManager()
    { 
    }
    public void AddPlan()
    {
        homeplans.Add(new HomePlan(oncreadedplanid));
    }
    public void UIInit() 
    {
        //**********************绘制UI回调
        EventDispatcher.AddListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnDrag2DToScene);
        // Three events share the name OnReplaceDecorateItem; the type arguments choose between the
        // one-parameter and three-parameter overloads.
        EventDispatcher.AddListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string,string, GoodsItem>(MyEventType.EditReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string,string,GoodsItem,string>(MyEventType.EditReplaceGoodItems, OnReplaceDecorateItems);
        EventDispatcher.AddListener<string,string, GoodsItem>(MyEventType.ModifiedMaterial, OnReplaceDecorateItem);
        EventDispatcher.AddListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);

        EventDispatcher.AddListener<string,string>(MyEventType.SelectRoom, ChoiceRoom);
        EventDispatcher.AddListener<string,string>(MyEventType.PlanSaveAs, PlanSaveAs);
        EventDispatcher.AddListener(MyEventType.Load3DData, ConstructHouse);
        EventDispatcher.AddListener<string, string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.AddListener<string>(MyEventType.DeleteRoom, DeleteRoom);
        EventDispatcher.AddListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.AddListener<string>(MyEventType.DeletePlan, OnRemovePlan);
        EventDispatcher.AddListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, DeleteHome);
        EventDispatcher.AddListener(MyEventType.RotateDecorate, OnRotatePlan);
        EventDispatcher.AddListener(MyEventType.Undo, OnUndo);
        EventDispatcher.AddListener(MyEventType.Redo, OnRedo);
        EventDispatcher.AddListener<string,string,string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.AddListener<Vector2>(MyEventType.UpdateSun, SetSun);
        EventDispatcher.AddListener<int>(MyEventType.CreateLighting, CreateLight);
        EventDispatcher.AddListener<string>(MyEventType.SelectLighting, SelectLight);
        EventDispatcher.AddListener<string,int>(MyEventType.MulSelectLightings, MulSelectLights);
        EventDispatcher.AddListener<string, bool>(MyEventType.SwitchLighting, SwitchLight);
        EventDispatcher.AddListener<AlignType>(MyEventType.AlignType, OnAlignment);
        EventDispatcher.AddListener<bool> (MyEventType.ActivePlanDesign, SwitchTable);
        EventDispatcher.AddListener<int>(MyEventType.SwitchDayNight, SwitchDayNight);
        EventDispatcher.AddListener(MyEventType.ChangeAmbientColor, SetAmbientcolor);
        EventDispatcher.AddListener(MyEventType.ChangeSunColor, SetSuncolor);
        EventDispatcher.AddListener(MyEventType.ChangeSunIntensity, SetSunIntensity);
        EventDispatcher.AddListener(MyEventType.ChangeEnvironmentSetting, SetTime);
        EventDispatcher.AddListener<string>(MyEventType.ExplodedView, AniBoom);
        EventDispatcher.AddListener<string>(MyEventType.ChangeDisplayQuality, SwitchQuality);
        EventDispatcher.AddListener(MyEventType.ChangeAngleView, CoordViewField);
        EventDispatcher.AddListener<string,int>(MyEventType.Delete2DItem, Delete2DItem);
        EventDispatcher.AddListener<GoodsItem>(MyEventType.DragModelToScene, OnDragModelToScene);
        EventDispatcher.AddListener<bool>(MyEventType.WaterElectricityTool, WaterElectricityTool);
    }
    public void OnReturn() 
    {
        EventDispatcher.RemoveListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnDrag2DToScene);
        EventDispatcher.RemoveListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string, string, GoodsItem>(MyEventType.EditReplaceGoodItem, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string,string,GoodsItem,string>(MyEventType.EditReplaceGoodItems, OnReplaceDecorateItems);
        EventDispatcher.RemoveListener<string, string, GoodsItem>(MyEventType.ModifiedMaterial, OnReplaceDecorateItem);
        EventDispatcher.RemoveListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);
        EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, ChoiceRoom);
     
        EventDispatcher.RemoveListener<string,string>(MyEventType.PlanSaveAs, PlanSaveAs);
        EventDispatcher.RemoveListener(MyEventType.Load3DData, ConstructHouse);
        EventDispatcher.RemoveListener<string, string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.DeleteRoom, DeleteRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.RemoveListener<string>(MyEventType.DeletePlan, OnRemovePlan);
        EventDispatcher.RemoveListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, DeleteHome);
        EventDispatcher.RemoveListener(MyEventType.RotateDecorate, OnRotatePlan);
        EventDispatcher.RemoveListener(MyEventType.Undo, OnUndo);
        EventDispatcher.RemoveListener(MyEventType.Redo, OnRedo);
        EventDispatcher.RemoveListener<string, string, string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.RemoveListener<Vector2>(MyEventType.UpdateSun, SetSun);
        EventDispatcher.RemoveListener<int>(MyEventType.CreateLighting, CreateLight);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectLighting, SelectLight);
        EventDispatcher.RemoveListener<string, bool>(MyEventType.SwitchLighting, SwitchLight);
        EventDispatcher.RemoveListener<bool>(MyEventType.ActivePlanDesign, SwitchTable);
        EventDispatcher.RemoveListener<int>(MyEventType.SwitchDayNight, SwitchDayNight);
        EventDispatcher.RemoveListener(MyEventType.ChangeAmbientColor, SetAmbientcolor);
        EventDispatcher.RemoveListener(MyEventType.ChangeSunColor, SetSuncolor);
        EventDispatcher.RemoveListener(MyEventType.ChangeSunIntensity, SetSunIntensity);
        EventDispatcher.RemoveListener(MyEventType.ChangeEnvironmentSetting, SetTime);
        EventDispatcher.RemoveListener<string>(MyEventType.ExplodedView, AniBoom);
        EventDispatcher.RemoveListener<string>(MyEventType.ChangeDisplayQuality, SwitchQuality);
        EventDispatcher.RemoveListener(MyEventType.ChangeAngleView, CoordViewField);
        EventDispatcher.RemoveListener<string, int>(MyEventType.Delete2DItem, Delete2DItem);
        EventDispatcher.RemoveListener<GoodsItem>(MyEventType.DragModelToScene, OnDragModelToScene);
        EventDispatcher.RemoveListener<bool>(MyEventType.WaterElectricityTool, WaterElectricityTool);
    }
    /// <summary>
    /// Returns false whenever no plan is selected.
    /// </summary>
    public bool IsCurPlan(string planid) 
    {
        if (curplan != null && curplan.planid == planid)
        {
            return true;
        }
        return false;
    }

    public bool PlanIsExist(string id) 
    {
        foreach (HomePlan plan in homeplans)
        {
            if (plan.planid == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The rename happens first, so the second lookup by newid finds the same plan. The lights are
    /// then copied under the new id too.
    /// </summary>
    void PlanSaveAs(string oldid, string newid) 
    {
        Debug.Log("saveas: " + newid);
        FindPlan(oldid).planid = newid;
        FindPlan(newid).PlanSaveAs();
        ISingleton<LightManager>.Instance.LightSaveAs(oldid, newid);
    }
    /// <summary>
    /// An id already in the list is ignored, so plans added through here have unique ids.
    /// </summary>
    void OnCreatePlan(string planid) 
    {
        Debug.Log("create: " + planid);
        if(PlanIsExist(planid))return;

        oncreadedplanid = planid;
        AddPlan();
    }
    /// <summary>
    /// Re-selecting the current plan does nothing. The id must belong to a created plan, since
    /// FindPlan's result is used directly. CreateHome builds the house only the first time the plan
    /// is shown.
    /// </summary>
    void OnSelectPlan(string planid) 
    {
        Debug.Log("select: " + planid);
        if (curplan == null||curplan.planid!=planid) 
        {
            if (curplan != null && PlanIsExist(curplan.planid))
            {
                HidePlan(curplan.planid);
            }

            curplan = FindPlan(planid);
            curplan.ShowPlan();
            curplan.CreateHome();
        }
    }
    /// <summary>
    /// An unknown id is skipped. Whenever the list ends up empty, the view returns to
    /// VFirInterface, even if nothing was removed.
    /// </summary>
    void OnRemovePlan(string planid)
    {
        HomePlan removeplan = FindPlan(planid);
        if (removeplan != null)
        {
            RemoveHome(planid);
        }

        if (homeplans.Count == 0)
        {
            Main.CurState = ViewState.VFirInterface;
        }
    }
    public void OnRotatePlan()
    {
        curplan.RotatePlan();
    }
    void ConstructHouse(){
        Common.Coroutine(StartConstructHouse());
    }
    /// <summary>
    /// The one-frame wait comes before the view state is set. The fill lights are switched off
    /// after GoToHome has run.
    /// </summary>
    IEnumerator StartConstructHouse()
    {
        yield return null;
        
        Debug.Log("CreateHome");

        Main.CurState = ViewState.VOverlook;
        GoToHome();
        ISingleton<LightManager>.Instance.SwitchFilllights(false);
    }
    public void GoToHome()
    {
        // No plan is selected when the plan was closed before its house was built.
        if (curplan != null && IsCurPlan(curplan.planid)) {
            curplan.GoToHome();
        }
    }
    /// <summary>
    /// Tears down in order: rooms, house geometry, list entry, current selection, lights, assets,
    /// then TemItemComponent's objects. The plan must exist, as OnRemovePlan checks. No other plan
    /// becomes current afterwards.
    /// </summary>
    public void RemoveHome(string planid)
    {
        Debug.Log("closeplan: " + planid);
        var plan = FindPlan(planid);
        plan.roomsmanager.RemoveRooms();
        plan.housetype.RemoveHouse();

        homeplans.Remove(plan);

        if (IsCurPlan(planid))
        {
            curplan = null;
        }
        ISingleton<LightManager>.Instance.RemovePlanLight(planid);
        AssetHelper.UnLoad(planid);
        TemItemComponent.ClearVirObj();

    }
    /// <summary>
    /// With false nothing happens. With true the current plan's rooms and house are cleared, but
    /// the plan stays in the list and stays selected.
    /// </summary>
    public void DeleteHome( bool removeall)
    {
        if(removeall)
        {
            curplan.roomsmanager.RemoveRooms();
            curplan.housetype.ClearHouse();
        }    
    }
    public void RemoveDecorates(string roomid)
    {
        curplan.RemoveDecorates(roomid);
    }
    public void ChoiceRoom(string lassid,string curid) 
    {
        curplan.roomsmanager.ChoiceRoom(lassid,curid);
    }
    public void CreateRoom(string planid,string roomid) 
    {
        FindPlan(planid).CreateRoom(roomid);
    }
    public void DeleteRoom(string roomid) 
    {
        curplan.DeleteRoom(roomid);
    }
    public void OneKeyDecorate(string roomid, float version, Vector2 roomsize) 
    {
        curplan.OneKeyDecorate(roomid, version, roomsize);
    }
    void OnDrag2DToScene(GoodsItem obj,Ray rey) {
        curplan.decoratemanager.FoundCreateor(obj, rey);
    }
    void OnDragModelToScene(GoodsItem obj)
    {
        curplan.decoratemanager.FoundCreateor(obj);
    }
    public void DragSide(string roomid,Vector2 center,Vector2 size) 
    {
        curplan.decoratemanager.DragSide(roomid, center, size);
    }
    /// <summary>
    /// The item being replaced is whatever furniture GameobjectManager.Furniture currently holds.
    /// </summary>
    void OnReplaceDecorateItem(GoodsItem obj)
    {
        string oldid = GameobjectManager.Furniture.decitem.itemid;
        curplan.decoratemanager.ReplaceDecorateItem(obj,oldid);
    }
    /// <summary>
    /// Returns silently unless the named plan exists and holds oldid; the replacement itself goes
    /// through curplan.
    /// </summary>
    void OnReplaceDecorateItem(string planid,string oldid, GoodsItem obj)
    {
        HomePlan plan = FindPlan(planid);
        if (plan == null) return;
        if (plan.decoratemanager.FindAItem(oldid) == null) return;
        curplan.decoratemanager.ReplaceDecorateItem(obj, oldid);
    }
    void OnReplaceDecorateItems(string planid, string oldid, GoodsItem obj,string styleid)
    {
        HomePlan plan = FindPlan(planid);
        if (plan == null) return;
        if (plan.decoratemanager.FindAItem(oldid) == null) return;
        curplan.decoratemanager.ReplaceDecorateItems(obj,styleid,oldid);
    }
    void SwitchDayNight(int time)
    {
        curplan.EnterTimeManager(time);
    }
    void SetSun(Vector2 pos)
    {
        ISingleton<LightManager>.Instance.SetSunOrientation(pos);
    }
    void CreateLight(int type)
    {
        string id = curplan.decoratemanager.VirtualLight(type);
    }
    void SelectLight(string id)
    {
        ISingleton<LightManager>.Instance.SelectLight(curplan.planid, id);
        GameobjectManager.Forbit = false;
    }
    /// <summary>
    /// Type 0 with an empty id clears the picked objects; any other combination selects that light
    /// in the current plan.
    /// </summary>
    void MulSelectLights(string id,int type)
    {
        if (type==0&&id == string.Empty)
        {
            InputManager.Instance.PickObjectClear();
        }
        else
        {
            ISingleton<LightManager>.Instance.SelectLight(curplan.planid, id);
        }
    }
    /// <summary>
    /// The id must name a LightItem in the current plan, because the as cast result is used
    /// directly.
    /// </summary>
    void SwitchLight(string id,bool enable)
    {
        LightItem light=ISingleton<LightManager>.Instance.FindALight(curplan.planid,id) as LightItem;
        light.EnableLight(enable);
    }
    void OnAlignment(AlignType type)
    {
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.OnAlignment(type);
        }
    }
    /// <summary>
    /// Unlike most handlers, this one tolerates having no current plan.
    /// </summary>
    void SwitchTable(bool enable)
    {
        if (curplan == null) { return; }
        if (enable)
        {
            curplan.ShowPlan();
        }
        else
        {
            curplan.HidePlan();
        }
    }
    void AniBoom(string id)
    {
        curplan.AniBoom(id);
    }
    void SetTime()
    {
        // EnterTimeManager takes the hour from the environment settings, so the 0 here does not
        // select midnight.
        curplan.EnterTimeManager(0);
    }
    void SetSunIntensity()
    {
        curplan.SetSunIntensity();
    }
    void SetSuncolor()
    {
        curplan.SetSuncolor();
    }
    void SetAmbientcolor()
    {
        curplan.SetAmbientcolor();
    }
    void WaterElectricityTool(bool enter)
    {
        curplan.WaterElectricityTool(enter);
    }
    /// <summary>
    /// Guarded so quality changes arriving before any plan is selected are ignored.
    /// </summary>
    void SwitchQuality(string quality) {
        if (curplan != null)
        {
            curplan.SwitchQuality(quality);
        }
    }
    void OnRedo() {
        Debug.Log("redo");
        curplan.OnRedo();
    }
    void OnUndo()
    {
        Debug.Log("undo");
        curplan.OnUndo();
    }
    /// <summary>
    /// Hides whichever plan is current. OnSelectPlan calls this before replacing curplan, so that
    /// is the outgoing plan.
    /// </summary>
    void HidePlan(string planid)
    {
        if (curplan!=null)
        {
            Debug.Log("hide: " + curplan.planid);
            curplan.HidePlan();
        }
        
    }
    /// <summary>
    /// Returns null when no plan has this id; callers such as CreateRoom and PlanSaveAs use the
    /// result without checking.
    /// </summary>
    public HomePlan FindPlan(string id)
    {
        foreach (HomePlan plan in homeplans)
        {
            if (plan.planid == id)
            {
                return plan;
            }
        }
        return null;
    }
    /// <summary>
    /// Arguments are door id, wall id and room id, in the order HomePlan.OnUpdateDoorWay expects.
    /// </summary>
    void OnUpdateDoorWay(string arg1, string arg2, string arg3) {
        curplan.OnUpdateDoorWay(arg1, arg2, arg3);
    }
    /// <summary>
    /// The coordinate camera is reset only when a GameobjectManager instance exists.
    /// </summary>
    void CoordViewField() {
        if (GameobjectManager.Instance) 
        {
           CoordManager.SetCoordinateCamera(0);
        }
    }
    /// <summary>
    /// Type 0 deletes a doorway, whose lookup key is the id with a "doorbox_" prefix, so "12"
    /// becomes "doorbox_12". Type 1 deletes a surface face. Any other type is ignored.
    /// </summary>
    void Delete2DItem(string id,int type) {
        switch (type)
        {
            case 0:
                id = "doorbox_" + id;
                if (curplan.decoratemanager.FindADoorWay(id) != null)
                {
                    curplan.decoratemanager.FindADoorWay(id).DeleteDoor();
                }     
                break;
            case 1:
                // HouseType.House holds the path set by the last ShowPlan, so faces are looked up
                // under the shown plan.
                string facekey = HouseType.House + "/Faces/";
                Transform face = GameObject.Find(facekey).transform.Find(id);
                DecorateItem decitem = face.GetComponent<BaseItemComponent>().decitem;
                // The item leaves its decorate plan before the GameObject is destroyed, so the
                // plan does not keep an entry for an object Unity will remove at the end of the
                // frame.
                decitem.decorateplan.RemoveFromPlan(decitem);
                GameObject.Destroy(face.gameObject);
                break;
        }
    }
}
