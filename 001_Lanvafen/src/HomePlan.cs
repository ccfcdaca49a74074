/*
 * Holds one floor plan and drives its 3D house, rooms, decoration and lighting. The constructor
 * builds a HouseType from the plan id, then a RoomsManager and a DecorateManager that share that
 * house, and registers the plan's sun with LightManager. GoToHome builds the whole home the first
 * time through CreateHome, IECreateHome and HouseTypeConstruct, with decoration started a frame
 * later. Once the home is built, it instead replays OperationHandler's HandleList onto rooms,
 * walls, doorways and structural surfaces. ShowPlan and HidePlan move the house root 1000 units
 * along z in opposite directions, and the lighting methods push HousePlanHelper.Environment values
 * into LightManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using TreeDataModel = Lanvafen.MelvoVio.Models.TreeDataModel;

using System;

public class HomePlan
{
    /// <summary>
    /// Key used by PlansManager's lookups, and the root of the scene path "Homes/&lt;planid&gt;"
    /// that ShowPlan stores in HouseType.House.
    /// </summary>
    public string planid;
    public HouseType housetype;
    public DecorateManager decoratemanager;
    public CommandManager commandmanager;
    public RoomsManager roomsmanager;
    /// <summary>
    /// Set to true at the very start of IECreateHome and never reset in this class. It switches
    /// GoToHome to incremental updates, turns CreateHome into a no-op and lets OnUpdateDoorWay
    /// through.
    /// </summary>
    bool isdecorated;
    /// <summary>
    /// Hour of day driving the sun. EnterTimeManager overwrites it from
    /// HousePlanHelper.Environment.Time, and SetSunHight and the checks for 21 read it.
    /// </summary>
    private float plantime = 9;

    public HomePlan()
    { 
    }
    /// <summary>
    /// Construction order matters: housetype must be initialised before RoomsManager and
    /// DecorateManager receive it, and DecorateManager also needs the rooms manager built just
    /// before it.
    /// </summary>
    public HomePlan(string _planid)
    {
        Debug.Log(_planid);
        planid = _planid;

        isdecorated = false;
        housetype = new HouseType();
        housetype.InitHouse(planid);
        roomsmanager = new RoomsManager(housetype);
        decoratemanager = new DecorateManager(housetype, roomsmanager);
        commandmanager = new CommandManager();

        // Looks up the Sun under this plan's own root path, the same path ShowPlan sets.
        ISingleton<LightManager>.Instance.InitPlanLight(planid, GameObject.Find("Homes/" + planid + "/Lights/Sun"));
    }

    /// <summary>
    /// The incremental path runs only when the home is already built and operations are pending.
    /// Otherwise control falls to CreateHome, which does nothing once built, so a built home with
    /// an empty list is left unchanged.
    /// </summary>
    public void GoToHome()
    {
        if (isdecorated&&Singleton<OperationHandler>.Instance.HandleList.Count>0)
        {
            foreach (var param in Singleton<OperationHandler>.Instance.HandleList)
            {
                object obj = param.model;
                switch (param.houseStruce)
                {
                    case OperationHandler.HouseStruct.None:
                        break;
                    case OperationHandler.HouseStruct.Room:
                        Debug.Log(param.operation);
                        // The entry's model must be a Room here, because the as cast is
                        // dereferenced directly.
                        string roomid = (obj as Lanvafen.MelvoVio.Models.Room).Id;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                            case OperationHandler.Operation.Modify:
                                Debug.Log("room change:" + roomid);
                                // Create and Modify both rebuild the whole house shell first, then
                                // refresh this room's data, then restart its decoration as a
                                // coroutine.
                                HouseTypeConstruct();
                                roomsmanager.UpdateRoom(roomid, 0);
                                Common.Coroutine(decoratemanager.UpdateRoomDecorate(roomid));
                                break;
                            case OperationHandler.Operation.Delete:
                                Debug.Log("room delete:" + roomid);
                                roomsmanager.DeleteRoom(roomid);
                                break;
                        }                        
                        break;
                    // For walls only Modify has an effect; Create and Delete are accepted and
                    // ignored.
                    case OperationHandler.HouseStruct.Wall:
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("wall change:" + (obj as Wall).Id);
                                housetype.ChangeWall(obj as Wall);
                                break;
                            case OperationHandler.Operation.Delete:
                                break;
                        }
                        break;
                    case OperationHandler.HouseStruct.Doorway:
                        string wallid = (obj as Doorway).WallId;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                Debug.Log("Doorway create:" + wallid);
                                housetype.CreateDoorWay(obj as Doorway);
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("Doorway change:" + wallid);
                                housetype.ChangeDoorWay(obj as Doorway);
                                break;
                            case OperationHandler.Operation.Delete:
                                Debug.Log("Doorway delete:" + wallid);
                                housetype.DeleteDoorWay(obj as Doorway);
                                break;
                        }
                        break;
                    case OperationHandler.HouseStruct.Structural:
                        // AttachId serves both to find the owning room and as the surface key.
                        // Create passes 0 and Delete passes 1 to DefauleSurface, while Modify only
                        // logs.
                        string facekey = (obj as StructuralPart).AttachId;
                        switch (param.operation)
                        {
                            case OperationHandler.Operation.None:
                                break;
                            case OperationHandler.Operation.Create:
                                roomsmanager.FindRoom(facekey).decorateplan.DefauleSurface(facekey, (obj as StructuralPart).Id, 0);
                                break;
                            case OperationHandler.Operation.Modify:
                                Debug.Log("Surface change:" + facekey);
                                break;
                            case OperationHandler.Operation.Delete:
                                roomsmanager.FindRoom(facekey).decorateplan.DefauleSurface(facekey, (obj as StructuralPart).Id, 1);
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            CreateHome();
        }
    }
    /// <summary>
    /// Does nothing when already built or while the UI shows DrawView. isdecorated stays false in
    /// that case, so a later call can still build.
    /// </summary>
    public void CreateHome()
    {
        if (!isdecorated&&Singleton<UIManager>.Instance.currentUI != UIType.DrawView)
        {
            Debug.Log("Construct");
            Common.Coroutine(IECreateHome());
        }
    }
    public IEnumerator IECreateHome()
    {
        // The flag is set before the yield, so a second CreateHome arriving during the waiting
        // frame cannot start a second build.
        isdecorated = true;
        yield return null;

        HouseTypeConstruct();
        roomsmanager.InitHouseRooms();
        // Decoration begins only after another frame, through IEHousetypeDecorate, once rooms
        // exist.
        Common.Coroutine(IEHousetypeDecorate());
    }
    /// <summary>
    /// The static DecoratePlan.changplan is held false for the duration of the rebuild and set back
    /// to true afterwards. The shell is skipped entirely when DataManager reports zero walls.
    /// </summary>
    void HouseTypeConstruct()
    {
        DecoratePlan.changplan = false;
        if (DataManager.GetWallCount() != 0)
        {
            housetype.HouseTypeConstruct(planid);
        }
        DecoratePlan.changplan = true;
    }
    public void CreateRoom(string roomid)
    {
        Debug.Log("CreateRoom " + roomid);
        roomsmanager.CreateRoom(roomid);
    }

    /// <summary>
    /// Shifting by -1000 on z undoes HidePlan's +1000, so show and hide calls must alternate. Two
    /// shows in a row would leave the house 2000 units off.
    /// </summary>
    internal void ShowPlan()
    {
        housetype.HouseObj.transform.position += new Vector3(0, 0, -1000);
        // Other code builds scene paths from this static, for example Delete2DItem's face lookup,
        // so it always points at the most recently shown plan.
        HouseType.House = "Homes/" + planid;
        ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);

        plantime = DataManager.GetPlanTime();
        SwitchQuality(EnvironmentHelper.Quality.ToString());
        EnterTimeManager(plantime);
        SwitchRenderState(Main.CurState);
    }
    /// <summary>
    /// HouseObj is tested through Unity's object truth check, so a missing or destroyed house root
    /// skips the hide and the light switch.
    /// </summary>
    internal void HidePlan()
    {
        if (housetype.HouseObj)
        {
            GameobjectManager.Hide();
            housetype.HouseObj.transform.position += new Vector3(0, 0, 1000);

            ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);
        }
    }

    internal void RotatePlan()
    {        
        Debug.Log("rotate");
        DecorateRotate(string.Empty);
    }
    /// <summary>
    /// PlansManager renames planid to the new id before calling this, so both house and rooms are
    /// saved under the new id.
    /// </summary>
    internal void PlanSaveAs()
    {        
          housetype.SaveAs(planid);
          roomsmanager.SaveAs(planid);
    }
    /// <summary>
    /// Rebuilds the shell and refreshes the room data before applying the automatic decoration, so
    /// it works on current geometry.
    /// </summary>
    internal void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
    {
        HouseTypeConstruct();

        roomsmanager.UpdateRoom(roomid,0);
        decoratemanager.OneKeyDecorate(roomid, version, roomsize);
    }

    /// <summary>
    /// Doorway moves are ignored until the home has been built once.
    /// </summary>
    internal void OnUpdateDoorWay(string doorid,string wallid,string roomid)
    {
        if (!isdecorated)
        {
            return;
        }
        housetype.OnUpdateDoorWay(doorid,wallid,roomid);
    }
    /// <summary>
    /// After replaying the command, the coordinate display is refreshed only if a GameobjectManager
    /// instance exists.
    /// </summary>
    internal void OnRedo()
    {
        commandmanager.OnRedo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataCoordinate();
        }
    }
    internal void OnUndo()
    {
        commandmanager.OnUndo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataCoordinate();
        }
    }
    /// <summary>
    /// The hour comes from HousePlanHelper.Environment.Time. At 18 or earlier the sun, its
    /// intensity, colour and height, and the fill lights are set up. At exactly 21 the sun and fill
    /// lights go off. Other hours, for example 19, only update ambient colour and skybox.
    /// </summary>
    public void EnterTimeManager(float time) 
    {
        plantime = HousePlanHelper.Environment.Time;       
        SetAmbientcolor();
        SetSkyMaterial();

        if (plantime <= 18)
        {
            SwitchSun(true);
            SetSunIntensity();
            SetSuncolor();
            SetSunHight();
            ISingleton<LightManager>.Instance.SwitchFilllights(true);

            roomsmanager.probesmanager.RefreshProbe(string.Empty);
        }
        else if (plantime == 21)
        {
            SwitchSun(false);

            ISingleton<LightManager>.Instance.SwitchFilllights(false);
            roomsmanager.probesmanager.RefreshProbe(string.Empty);
        }
    }
    /// <summary>
    /// Layout view clears picks and turns sun and fill lights off. Overlook keeps the sun without
    /// shadows and no fill lights. First-person turns on sun, shadows and fill lights. At hour 21
    /// the views darken as the code shows. Other view states only reset ambient and intensity.
    /// </summary>
    public void SwitchRenderState(ViewState viewstate) {
        SetAmbientcolor();
        SetSunIntensity();
        switch (viewstate)
        {
            case ViewState.VLayoutView:
                InputManager.Instance.PickObjectClear();

                SwitchSun(false);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);
                break;
            case ViewState.VOverlook:
                SwitchSun(true);
                ISingleton<LightManager>.Instance.EnableShadow(false);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);

                if (plantime == 21)
                {
                    SwitchSun(false);
                }

                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
            case ViewState.VFspView:               
                SwitchSun(true);
                ISingleton<LightManager>.Instance.EnableShadow(true);
                ISingleton<LightManager>.Instance.SwitchFilllights(true);

                if (plantime == 21)
                {
                    SwitchSun(false);
                    ISingleton<LightManager>.Instance.SwitchFilllights(false);
                }

                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
        }
    }


    /// <summary>
    /// Waits one frame so the rooms initialised by IECreateHome exist before decoration starts.
    /// </summary>
    public IEnumerator IEHousetypeDecorate()
    {
        yield return null;
        Common.Coroutine(decoratemanager.IEStartDecorate());
    }

    /// <summary>
    /// Acts on the rooms manager's current room.
    /// </summary>
    public void DecorateRotate(string roomname)
    {
        decoratemanager.RotateRoomDecorate(roomsmanager.curroom);
    }
    public void AKeyDecoInit(string id) 
    {
        Room room = roomsmanager.FindRoom(id);
    }
    public void RemoveDecorates(string roomid)
    {
        decoratemanager.ClearDecorates(roomid);
    }
    /// <summary>
    /// An unknown room id returns silently.
    /// </summary>
    internal void DeleteRoom(string roomid)
    {
        Room deleteroom = roomsmanager.FindRoom(roomid);
        if (deleteroom == null) return;
        roomsmanager.DeleteRoom(deleteroom);
    }
    void SetSkyMaterial()
    {
        RenderSettings.skybox = HousePlanHelper.Environment.SkyboxMaterial;
    }
    internal void SetSunIntensity()
    {
        ISingleton<LightManager>.Instance.SetSunLightness(Main.CurState, HousePlanHelper.Environment.SunIntensity);
    }
    internal void SetSuncolor()
    {
        Color suncolor = HousePlanHelper.Environment.SunColor;       
        ISingleton<LightManager>.Instance.SetSunColor(suncolor);
    }
    /// <summary>
    /// The cast applies to plantime minus 6 before integer division. For 9, (int)3/3 = 1 gives 45
    /// degrees; for 6 the index is 0 (25); for 18 it is 4 (160). The caller only reaches this at 18
    /// or earlier, and plantime must be above 3 to keep the index non-negative.
    /// </summary>
    void SetSunHight()
    {
        int[] hights = { 25, 45, 75, 135, 160,};
        float angle = hights[(int)(plantime - 6) / 3];
        ISingleton<LightManager>.Instance.SetSunHight(angle);
    }
    /// <summary>
    /// Low quality forces the sun off even when switchsun is true.
    /// </summary>
    static void SwitchSun(bool switchsun) {
        if (EnvironmentHelper.Quality.ToString() != "Low" && switchsun)
        {
            ISingleton<LightManager>.Instance.SwitchSun(true, ViewState.None);
        }
        else
        {
            ISingleton<LightManager>.Instance.SwitchSun(false, ViewState.None);
        }
    }
    /// <summary>
    /// Only the exact string "Low" turns the sun off; any other quality name turns it on.
    /// </summary>
    internal void SwitchQuality(string quality) {
        if (quality == "Low")
        {
            ISingleton<LightManager>.Instance.SwitchSun(false, ViewState.None);
        }
        else {
            ISingleton<LightManager>.Instance.SwitchSun(true, ViewState.None);
        }
    }
    /// <summary>
    /// Besides setting ambient light, this refreshes every probe, so each caller also triggers a
    /// probe refresh.
    /// </summary>
    internal void SetAmbientcolor()
    {
        Color ambientlightness= new Color();
        ambientlightness = HousePlanHelper.Environment.AmbientColor;
        LightManager.SetAmbient(ambientlightness);
        roomsmanager.probesmanager.RefreshProbe(string.Empty);
    } 
    /// <summary>
    /// The id must name an existing item whose GameObject carries a DoorItem component.
    /// </summary>
    internal void AniBoom(string id) 
    {
        decoratemanager.FindAItem(id).itemgameobj.GetComponent<DoorItem>().Boom();
    }
    internal void WaterElectricityTool(bool enter)
    {
        decoratemanager.WaterElectricityTool(enter);
    }
}
