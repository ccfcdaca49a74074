/*
 * Switches between the 2D plan-drawing mode and the 3D decorating mode, and keeps cameras placed
 * when views change. PassValue or the view's buttons lead to GoDraw or GoDecorate. GoDecorate may
 * stop at isHasPlan; otherwise it rebuilds the 3D data in ChangeToDecorate, fits the cameras from
 * MiniModel.Calcule, swaps the UI and raises Load3DData 0.6 s later. SetView wires the view's
 * buttons to a MiniModel and subscribes to room selection and camera switches, and DestroyView
 * removes the model, room and camera subscriptions before the base teardown. The selected room id
 * kept in DecorateMenuModel feeds the camera math and the decorate buttons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Lanvafen.MelvoVio.Models;
/// <summary>
/// 空间缩略图UIController
/// </summary>
public class MiniController : UIController
{
    private MiniModel model;

    public MiniController() : base(UIType.MiniView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }
    public override void PassValue(object[] args)
    {

        if (args != null && args.Length > 0)
        {
            // args[0] must be a bool: true enters decorating and false enters drawing. Any other
            // type makes the cast throw, and a null or empty array does nothing.
            bool go2Decorate = (bool)args[0];
            if (go2Decorate)
            {
                GoDecorate();
            }
            else
            {
                GoDraw();
            }

        }

    }

    protected override void SetView()
    {
        if (view != null)
        {
            // A new MiniModel is made on each SetView, and its copy buffer lives in that instance,
            // so a copy taken before the view is rebuilt does not reach the new model.
            model = new MiniModel();
            (view as MiniView).godraw.onClick.AddListener(GoDrawBtnClick);
            (view as MiniView).goDecorate.onClick.AddListener(GoDecorateBtnClick);
            (view as MiniView).paste.onClick.AddListener(model.PasteDecorate);
            (view as MiniView).copy.onClick.AddListener(model.CopyDecorate);
            (view as MiniView).onekey.onClick.AddListener(model.OneKeyDecorate);
            (view as MiniView).rotate.onClick.AddListener(model.RotateDecorate);
            (view as MiniView).clear.onClick.AddListener(model.ClearDecorate);
            // Room selection updates the shared selected-room id, and camera switches reposition
            // the roaming or VR camera; DestroyView removes both.
            EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, SelectHouse);
            CameraControl.Instance.OnStartSwitchCamera += OnSwitchCameraView;
        }

    }

    public void GoDrawBtnClick()
    {
        (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).GetDecorateMenu(3);
    }

    public void GoDecorateBtnClick()
    {
        GoDecorate();
        // The menu reset runs only when the plan passes the same check that GoDecorate applied.
        if (isHasPlan())
            (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).ForceResetDecorateMenu();
    }

    public bool isHasPlan()
    {
        // No plan is actually inspected here. Entry is refused only while loadBool is false and
        // DataGenerator.PolygonInPolygon() reports true, and that case also reports error -1 with
        // the EmptyRoom_To_RoomInRoom text.
        if (//处于装修状态
            !Singleton<DataGenerator>.Instance.loadBool && Singleton<DataGenerator>.Instance.PolygonInPolygon())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            return false;
        }
        return true;
    }

    private void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Moving between VR and roaming hands the previous view's camera parameters to the new
        // one, so the viewpoint carries over.
        if (currentView == CameraView.VRView && lastView == CameraView.RoamingView)
        {
            var parameter = CameraControl.Instance.GetCameraParameter(CameraView.RoamingView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = parameter;
        }
        else if (currentView == CameraView.RoamingView && lastView == CameraView.VRView)
        {
            var parameter = CameraControl.Instance.GetCameraParameter(CameraView.VRView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = parameter;
        }
        else if (currentView == CameraView.RoamingView && lastView != CameraView.PavingView && lastView != CameraView.GoodsView)
        {
            Vector3 center = Vector3.zero;
            Vector3 offset = Vector3.zero;
            Vector3 bounds = Vector3.zero;
            Vector3 targetpos = Vector3.zero;
            // By Calcule's parameter order, bounds receives the standing point, targetpos the
            // point to face and offset the layout size; the local names do not describe them.
            MiniModel.Calcule(ref center, ref bounds, ref targetpos, ref offset);
            CameraControl.Instance.GetCameraBehaviour(currentView).CorrectPosition(bounds, targetpos);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        // With no view, nothing is unsubscribed, and the base teardown and the callback are both
        // skipped.
        if (view != null)
        {
            (view as MiniView).paste.onClick.RemoveListener(model.PasteDecorate);
            (view as MiniView).copy.onClick.RemoveListener(model.CopyDecorate);
            (view as MiniView).onekey.onClick.RemoveListener(model.OneKeyDecorate);
            (view as MiniView).rotate.onClick.RemoveListener(model.RotateDecorate);
            (view as MiniView).clear.onClick.RemoveListener(model.ClearDecorate);
            EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, SelectHouse);
            CameraControl.Instance.OnStartSwitchCamera -= OnSwitchCameraView;

            base.DestroyView(callback);
        }
    }

    private void SelectHouse(string last, string current)
    {
        DecorateMenuModel.curSelectRoomId = current;
        // Only the empty string counts as no room; a null id would be treated as a room.
        bool hasroom = current == string.Empty ? false : true;
        (view as MiniView).SelectHouseUIChange(hasroom);
    }

    public void GoDraw()
    {
        // Passing false skips SelectView(true); the default decorates, operation handles and floor
        // shaders are reset either way.
        ChangeToDraw(false);
        //离开装修界面，重置菜单栏选中
        (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).SelectOneMenu();

        UIManager.Instance.ShowUI(UIType.SetSunView);

        (UIManager.Instance.GetController(UIType.ToolsView) as ToolsController).Is3DView = false;
        UIManager.Instance.ShowUI(UIType.DrawView);
        UIManager.Instance.HideUI(UIType.CameraNavView);
        CameraControl.Instance.SwitchCameraView(CameraView.LayoutView);
        RoomController.SelectCheck(string.Empty);
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = true;
        (view as MiniView).GoDecorate(false);
        UIManager.Instance.HideUI(UIType.MaterialLibraryView);
        UIManager.Instance.DestroyUI(UIType.ReplaceGoodsView);

    }

    public void GoDecorate()
    {
        // A wall still being drawn is ended first, as the O shortcut does before going to 3D;
        // left drawing, the 3D tools that wait for the plan tools to be idle (the effect
        // picture's capture, saving, the plan tabs) did nothing.
        if (LineDraw.State != DrawState.none)
        {
            (UIManager.Instance.GetController(UIType.DrawView) as DrawController).InitDrawState();
        }
        //没有房间不让进入
        if (!isHasPlan())
        {
            return;
        }
        ViewHelper.Close();
        ChangeToDecorate();
        UIManager.Instance.HideUI(UIType.SetSunView);
        (UIManager.Instance.GetController(UIType.ToolsView) as ToolsController).Is3DView = true;

        Vector3 center = Vector3.zero;
        Vector3 offset = Vector3.zero;
        Vector3 bounds = Vector3.zero;
        Vector3 targetpos = Vector3.zero;
        MiniModel.Calcule(ref center, ref bounds, ref targetpos, ref offset);
        // CorrectCamera receives the layout centre, the roaming standing point, the point it faces
        // and the layout size, in that order.
        CameraControl.Instance.CorrectCamera(center, bounds, targetpos, offset);


        UIManager.Instance.ShowUI(UIType.CameraNavView);
        CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
        UIManager.Instance.HideUI(UIType.DrawView);
        // Disabling the LineDraw component stops its Update calls until GoDraw enables it again.
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = false;
        (view as MiniView).GoDecorate(true);
        //背景平面复原
        GlobalValue.BgPlane.GetComponent<MeshRenderer>().enabled = false;
        Singleton<RoomManager>.Instance.RenderEnable(false);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldLoad());
    }

    /// <summary>
    /// 延迟加载图片以保障正确的顺序加载
    /// </summary>
    /// <returns></returns>
    private IEnumerator YieldLoad()
    {
        // WaitForSeconds counts scaled time, so a lowered Time.timeScale lengthens this delay.
        yield return new WaitForSeconds(.6f);
        EventDispatcher.TriggerEvent(MyEventType.Load3DData);
    }

    public void ChangeToDecorate()
    {
        Singleton<DataController>.Instance.UpdateWallSurfacesData();
        //检查孤立墙体 改变孤立墙体高度
        Singleton<DataController>.Instance.CheckAloneWall();
        //构件渲染
        Singleton<StructuralPartManager>.Instance.GoDecorate();
        //墙漆及墙纸恢复 
        foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.WallFaceReset();
        }
        //外墙模型显示处理
        if (!HousePlanHelper.OldWall)
        {
            //墙体门窗 恢复
            foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceReset();
            }
            //检查相邻外墙应该进行的切割 纠正外墙中点数据
            for (int i = 0, iMax = DataController.outWall.Count; i < iMax - 1; i++)
            {
                for (int j = i + 1; j < iMax; j++)
                {
                    Singleton<DataController>.Instance.CheckOutWall(i, j);
                }
            }

            //更新外墙体 一定要在更新完外墙多边形后加载
            foreach (var item in DataController.outWall)
            {
                item.CreateWallFace();
                item.outWallArray = new Vector3[4];
            }

        }
        //门洞渲染
        {
            // The list is walked from the end so that, if DeleteDoorway removes a doorway from
            // Plan.Doorways, the indices still to visit stay valid. A doorway with no WallId is
            // deleted; the others are tied to their wall and given a 3D model.
            Doorway item; for (int i = HousePlanHelper.Plan.Doorways.Count - 1; i >= 0; i--)
            {
                item = HousePlanHelper.Plan.Doorways[i];
                if (string.IsNullOrEmpty(item.WallId))
                {
                    Singleton<DoorwayManager>.Instance.DeleteDoorway(item);
                }
                else
                {
                    Singleton<DoorwayManager>.Instance.DoorwayDepend(item);
                    Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(item);
                }
            }
        }


        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.HideSideFace();
            item.Value.ChangeFloorShader(true);
        }

        Singleton<PavingAreaManager>.Instance.PavingUpdate();

        // Drops default decorates whose AttachId matches no wall face id, room id or doorway id of
        // the plan, or whose Path is empty. For example, one attached to a room no longer in the
        // plan counts 0 matches and is removed. Walking backwards keeps RemoveAt from shifting
        // items not yet visited.
        for (int i = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Count - 1; i >= 0; i--)
        {
            var good = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id][i];

            int size = 0;
            for (int j = 0; j < HousePlanHelper.Plan.Walls.Count; j++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Walls[j].WallFaceId)
                    size++;
            }
            for (int j = 0; j < HousePlanHelper.Plan.Rooms.Count; j++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Rooms[j].Id)
                    size++;
            }
            for (int j = 0; j < HousePlanHelper.Plan.Doorways.Count; j++)
            {
                if (good.AttachId == HousePlanHelper.Plan.Doorways[j].Id)
                    size++;
            }


            if (size == 0 || string.IsNullOrEmpty(good.Path))
            {
                Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].RemoveAt(i);
            }

        }


        // With loadBool false, later isHasPlan calls depend only on PolygonInPolygon.
        Singleton<DataGenerator>.Instance.loadBool = false;
        Singleton<OperationHandler>.Instance.HandleParam();
        //撤销链只有一份
        HousePlanHelper.UndoRedo.Clear();
        Singleton<DoorwayManager>.Instance.deleteToCreate.Clear();
        // The list is replaced only after the pairwise checks and face creation above have used
        // the old one.
        DataController.outWall = new System.Collections.Generic.List<WallController>();
        Singleton<DataController>.Instance.SelectView(false);

    }

    /// <summary>
    /// 进入户型场景
    /// </summary>
    public void ChangeToDraw(bool atonce)
    {
        // Empties the current plan's default decorates, which ChangeToDecorate filtered, and its
        // operation-handle entry.
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Clear();
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();
        Singleton<StructuralPartManager>.Instance.GoDraw();
        if (atonce) Singleton<DataController>.Instance.SelectView(true);

        //地面复原
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.ChangeFloorShader(false);
        }
    }
}
