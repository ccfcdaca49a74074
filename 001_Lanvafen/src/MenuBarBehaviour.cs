/*
 * Implements the actions behind the editor's menu bar: showing the decoration list and plan info,
 * undo, redo, clearing, saving, save-as, entering VR, screenshots and panorama uploads, plus the
 * work done when the camera view changes. Most actions branch on
 * CameraControl.Instance.CurrentView, so the layout view acts on the HousePlanHelper plan directly
 * while other views raise EventDispatcher events. Saving and save-as share the MessageBoxView
 * singleton and read its input field inside the confirm callback. Saving fills derived PlanInfo
 * fields, then submits through HousePlanHelper.Submit. Save-as clones the plan under a new Guid,
 * swaps it into MainModel, then saves without prompting.
 */
using DG.Tweening;
using LitJson;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MenuBarBehaviour
{
    /// <summary>
    /// 装修清单
    /// </summary>
    public static void DecorateList()
    {
        // Unsaved changes are saved first, and the list opens only if that save reports success,
        // so it reflects the stored plan.
        if (HousePlanHelper.Plan.Changed)
        {
            Save(-1, (success) =>
            {
                if (success)
                {
                    UIManager.Instance.ShowUI(UIType.DecorationListView, null, HousePlanHelper.PlanInfo);
                }
            });
        }
        else
        {
            UIManager.Instance.ShowUI(UIType.DecorationListView, null, HousePlanHelper.PlanInfo);
        }
    }

    /// <summary>
    /// 修改方案信息
    /// </summary>
    public static void PlanInfo()
    {
        // A plan that is not yet in the personal design list must be saved once before its info
        // can be edited.
        if (IsNewPlan)
        {
            Save(-1, (success) =>
            {
                if (success)
                {
                    UIManager.Instance.ShowUI(UIType.EditPlanView, null, HousePlanHelper.PlanInfo);
                }
            });
        }
        else
        {
            UIManager.Instance.ShowUI(UIType.EditPlanView, null, HousePlanHelper.PlanInfo);
        }
    }

    /// <summary>
    /// 撤销操作
    /// </summary>
    public static void UnDo()
    {
        // In the layout view the plan's own undo stack is used; in other views the undo is handed
        // to whoever listens for MyEventType.Undo.
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            // The rollback flag stays true while the step is rolled back and the following
            // selection, wall and vertex views are closed, and is lowered only after all of them.
            HousePlanHelper.UndoRedo.rollback = true;
            HousePlanHelper.UndoRedo.StepRollback();
            ViewHelper.Close();
            DecorateMenuModel.curSelectRoomId = null;
            WallManager.Instance.CloseAB();
            VertexManager.Instance.CloseView();
            HousePlanHelper.UndoRedo.rollback = false;
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.Undo);
        }
    }

    /// <summary>
    /// 前进
    /// </summary>
    public static void ReDo()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HousePlanHelper.UndoRedo.StepForward();
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.Redo);
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    public static void Clean()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            // Clearing is confirmed by a dialog; the Clear event with true runs only from the
            // confirm button.
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_All_Renovation, MessageInfoStr.Clear, null, MessageInfoStr.Cancel,
                () =>
                {
                    EventDispatcher.TriggerEvent(MyEventType.Clear, true); // 清除房间布局信息
                }, null, null);
        }
        else
        {
            // 弹出一个对话框，对话框中含有清除动作
            string message;
            // An empty current room id selects the clear-everything message, otherwise the
            // clear-this-room message.
            if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId)) message = MessageInfoStr.Clear_All_Renovation;
            else message = MessageInfoStr.Clear_Select_Renovation;
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, message, MessageInfoStr.Clear, null, MessageInfoStr.Cancel,
                () =>
                {
                    // The room id is read when the user confirms, not when the dialog opens, and
                    // is passed as is, so null or empty goes to the listener too.
                    EventDispatcher.TriggerEvent(MyEventType.ClearDecorate, DecorateMenuModel.curSelectRoomId);
                }, null, null);
        }
    }

    /// <summary>
    /// 保存方案
    /// </summary>
    public static void Save(float result = -1f, Action<bool> _success = null)
    {
        // A plan with no rooms is refused with an error and nothing is submitted or prompted.
        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Save); return;
        }

        HousePlanHelper.PlanInfo.InnerArea = HousePlanHelper.InnerArea();
        // The layout array holds four counts, read as bedrooms, halls, bathrooms and kitchens;
        // zero counts are left out, so {3,2,1,0} gives "3室2厅1卫".
        int[] layout = HousePlanHelper.GetHouseLayout();
        HousePlanHelper.PlanInfo.HouseLayout = string.Empty;
        if (layout[0] > 0) HousePlanHelper.PlanInfo.HouseLayout += layout[0] + "室";
        if (layout[1] > 0) HousePlanHelper.PlanInfo.HouseLayout += layout[1] + "厅";
        if (layout[2] > 0) HousePlanHelper.PlanInfo.HouseLayout += layout[2] + "卫";
        if (layout[3] > 0) HousePlanHelper.PlanInfo.HouseLayout += layout[3] + "厨";

        var info = HousePlanHelper.PlanInfo;
        // The default result of -1 asks for a name; any other value, such as the 1 passed by
        // save-as, skips the prompt.
        bool needInput = result == -1;
        HousePlanInfo designinfo = null;
        if (PersonalModel.Instance.designList != null && PersonalModel.Instance.designList.Count > 0)
        {
            // A match needs both the same Id and the same Name; when found, the prompt is skipped
            // and the plan is not inserted again after submitting.
            designinfo = PersonalModel.Instance.designList.Find((p) =>
            {
                return p.Id == info.Id && p.Name == info.Name;
            });
            if (designinfo != null) needInput = false;
        }
        else
        {
            PersonalModel.Instance.UpdateDesignList(null);
        }

        // Runs straight away or from the name dialog's confirm button; a blank input leaves the
        // name and modify time unchanged.
        UnityEngine.Events.UnityAction sure = delegate
        {
            // The dialog's Close handler runs before this callback but clears the input only after
            // its fade-out, so the typed text is still readable here.
            if (!string.IsNullOrEmpty(MessageBoxView.Instance.input.TextContent))
            {
                info.Name = MessageBoxView.Instance.input.TextContent;
                info.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Only the first main-view entry with the current plan Id gets its displayed name
                // refreshed.
                for (int i = 0; i < MainModel.Instance.planInfos.Count; i++)
                {
                    if (MainModel.Instance.planInfos[i].Id == HousePlanHelper.PlanInfo.Id)
                    {
                        (UIManager.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(i);
                        break;
                    }
                }
            }

            HousePlanHelper.Submit((success) =>
            {
                // The plan is added to the front of the design list only after a successful
                // submit, and only if it was not found there before.
                if (success && designinfo == null) PersonalModel.Instance.designList.Insert(0, info);
                if (_success != null) _success(success);
            });
        };

        if (needInput)
        {
            // Pre-fills the current name; cancel has no callback, so nothing is submitted.
            MessageBoxView.DisplayWithInput(MessageInfoStr.PlanName, HousePlanHelper.PlanInfo.Name, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, sure, null, null);
        }
        else
        {
            sure();
        }
    }

    /// <summary>
    /// 另存为
    /// </summary>
    public static void PlanSaveAs()
    {
        UnityEngine.Events.UnityAction sure = delegate
        {
            // An emptied input falls back to the current name plus the localized copy suffix, the
            // same default the dialog shows.
            if (string.IsNullOrEmpty(MessageBoxView.Instance.input.TextContent)) MessageBoxView.Instance.input.TextContent = HousePlanHelper.PlanInfo.Name + LanguageHelper.Lang("副本");
            // SaveAs must run first so Save submits the new copy under its new id and name;
            // Save(1) then saves without asking again.
            SaveAs();
            Save(1);
        };

        MessageBoxView.DisplayWithInput(MessageInfoStr.Plan_Save_As, HousePlanHelper.PlanInfo.Name + LanguageHelper.Lang("副本"), MessageInfoStr.Save, MessageInfoStr.Cancel, string.Empty, sure, null, null);
    }

    /// <summary>
    /// 重命名结果
    /// </summary>
    static void SaveAs()
    {
        // 刷新数据
        var id = Guid.NewGuid().ToString();
        // The old id is kept to find and update the plan's entry in MainModel, its scene node and
        // the PlanSaveAs listeners.
        var oldId = HousePlanHelper.PlanInfo.Id;

        // 保存方案资料
        ManagerHelper.PlanSaveAs(oldId, id);

        // The clone's asset histories are rebuilt with OriginalNumber 0 and only the current
        // counts, so the copy starts with no baseline.
        HousePlan plan = Helper.Clone<HousePlan>(HousePlanHelper.Plan);
        plan.AssetHistories = new List<AssetChangeHistory>();
        foreach (var a in HousePlanHelper.Plan.AssetHistories)
        {
            plan.AssetHistories.Add(new AssetChangeHistory { AssetStyleId = a.AssetStyleId, CurrentNumber = a.CurrentNumber, OriginalNumber = 0 });
        }
        plan.Id = id;
        HousePlanInfo info = Helper.Clone<HousePlanInfo>(HousePlanHelper.PlanInfo);
        // The copy is marked modified, given the new id, named from the dialog input and set to
        // access level 1.
        info.Modified = true;
        info.Id = id;
        info.Name = MessageBoxView.Instance.input.TextContent;
        info.AccessLevel = 1;

        // 重新加载
        HousePlanHelper.Load(info, plan, new Material(HousePlanHelper.Skybox));
        // The copy replaces the old plan at the same index in both planInfos and plans.
        int j = 0;
        for (int i = 0; i < MainModel.Instance.planInfos.Count; i++)
        {
            if (MainModel.Instance.planInfos[i].Id == oldId)
            {
                j = i;
                break;
            }
        }
        MainModel.Instance.planInfos[j] = info;
        MainModel.Instance.plans[j] = plan;
        (UIManager.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(j);
        // 重命名节点
        GlobalValue.PlanRoot.Find(oldId).name = id;
        DataController.Instance.CurPlanId = id;

        // 重新收集数据
        HousePlanHelper.FillData();

        // Listeners get both ids, old first.
        EventDispatcher.TriggerEvent(MyEventType.PlanSaveAs, oldId, id);
    }

    /// <summary>
    /// True when the design list is missing or has no entry with the plan's Id; unlike Save, the
    /// name is not compared.
    /// </summary>
    public static bool IsNewPlan
    {
        get
        {
            if (PersonalModel.Instance.designList != null)
            {
                return !PersonalModel.Instance.designList.Exists((m) =>
                {
                    return m.Id == HousePlanHelper.Plan.Id;
                });
            }
            else return true;
        }
    }

    /// <summary>
    /// VR体验
    /// </summary>
    public static void EnterVR()
    {
        // VR can only start from views other than bird, goods and layout; those show an error
        // instead.
        if (CameraControl.Instance.CurrentView == CameraView.BirdView || CameraControl.Instance.CurrentView == CameraView.GoodsView || CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Into_Renovation_View);
            return;
        }

        CameraControl.Instance.SwitchCameraView(CameraView.VRView);
    }

    /// <summary>
    /// 当前视图截图
    /// </summary>
    /// <param name="imageSizeType"></param>
    public static void CaptureCamera(ImageSizeType imageSizeType = ImageSizeType.HD)
    {
        // A non-zero LineDraw state stops the screenshot before anything is captured.
        if (LineDraw.State != 0)
        {
            return;
        }

        string roomId = string.Empty;
        string roomName = "俯视图";
        // Only the roaming view finds the room under the camera; other views keep an empty room id
        // and the fixed default name.
        if (CameraControl.Instance.CurrentView == CameraView.RoamingView)
        {
            Vector3 position = Camera.main.transform.position;
            List<RoomController> controllers = new List<RoomController>();
            foreach (var r in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                controllers.Add(r.Value);
            }

            for (int i = 0; i < controllers.Count; i++)
            {
                // The camera's x and z are tested against each room's floor outline, and the first
                // room that contains it wins.
                if (controllers[i].PointInRoom(new Vector2(position.x, position.z)))
                {
                    roomId = controllers[i].Model.Id;
                    roomName = controllers[i].RoomName;
                    break;
                }
            }
        }

        EffectPicture model = new EffectPicture()
        {
            RoomId = roomId,
            Name = roomName
        };
        // Highlighting is switched off for the capture and then set back to its earlier state,
        // whether it was on or off.
        HighlightingEffect highlightingEffect = Camera.main.GetComponent<HighlightingEffect>();
        bool enabled = false;
        if (highlightingEffect)
        {
            enabled = highlightingEffect.enabled;
            highlightingEffect.enabled = false;
        }
        GlobalValue.ToggleGrid(false);
        UIManager.Instance.ShowUI(UIType.CaptureEditorView, null, TextureHelper.ScreenCapture(imageSizeType, Camera.main), model);

        if (highlightingEffect) highlightingEffect.enabled = enabled;
    }

    /// <summary>
    /// 相机截图
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // Sizes are cut to whole pixels; the camera renders once into a temporary 8x multisampled
        // texture with no depth buffer.
        RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 0);
        renderTexture.antiAliasing = 8;
        renderTexture.hideFlags = HideFlags.HideAndDontSave;
        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;
        Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture2D.hideFlags = HideFlags.HideAndDontSave;
        // ReadPixels reads from RenderTexture.active, so it must be set to the render texture just
        // before this call.
        texture2D.ReadPixels(rect, 0, 0);
        texture2D.Apply();
        // The camera target and active texture are reset before the temporary texture is released
        // and destroyed; the returned texture belongs to the caller.
        camera.targetTexture = null;
        RenderTexture.active = null;
        renderTexture.Release();
        UnityEngine.Object.DestroyImmediate(renderTexture);
        // Turns the grid back on after rendering, the opposite of the ToggleGrid(false) done
        // before a screenshot.
        GlobalValue.ToggleGrid(true);
        return texture2D;
    }

    /// <summary>
    /// 生成全景图
    /// </summary>
    /// <param name="texture2ds"></param>
    public static void UploadPanoramaPicture(Texture2D[] texture2ds, int local, int type, string size, int id = -1)
    {
        string roomId = string.Empty;
        string name = string.Empty;
        Vector3 position = Camera.main.transform.position;
        List<RoomController> controllers = new List<RoomController>();
        foreach (var r in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            controllers.Add(r.Value);
        }
        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].PointInRoom(new Vector2(position.x, position.z)))
            {
                roomId = controllers[i].Model.Id;
                name = controllers[i].RoomName;
                break;
            }
        }

        // Type 1 expects six textures in the order up, back, down, forward, left, right; types 2
        // and 3 send only the first as the up image; any other type sends no face images.
        byte[] textureUp = null, textureBack = null, textureDown = null, textureForward = null, textureLeft = null, textureRight = null;
        switch (type)
        {
            case 1:
                textureUp = texture2ds[0].EncodeToJPG(90);
                textureBack = texture2ds[1].EncodeToJPG(90);
                textureDown = texture2ds[2].EncodeToJPG(90);
                textureForward = texture2ds[3].EncodeToJPG(90);
                textureLeft = texture2ds[4].EncodeToJPG(90);
                textureRight = texture2ds[5].EncodeToJPG(90);
                break;
            case 2:
                textureUp = texture2ds[0].EncodeToJPG(90);
                break;
            case 3:
                textureUp = texture2ds[0].EncodeToJPG(90);
                break;
            default:
                break;
        }

        // 上传全景图数据
        APIHelper.DoWaiting();
        // A separate 1920x1080 shot of the main camera is sent with the faces, along with the
        // camera position and angles as text.
        APIHelper.UploadPanoramaPicture(textureUp, textureBack, textureDown, textureForward, textureLeft, textureRight, HousePlanHelper.Plan.Id, roomId, name, string.Empty, Camera.main.transform.position.ToString(), Camera.main.transform.eulerAngles.ToString(), CaptureCamera(Camera.main, new Rect(0, 0, 1920, 1080)).EncodeToJPG(90), local, type, id, size, (result, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                UIManager.Instance.ShowUI(UIType.PanoramaTipsView, null, result, "全景图生成成功，扫描二维码立即体验", "打开微信扫一扫，手机查看全景图");
                // The given textures are destroyed only when the upload succeeds; on failure they
                // stay alive.
                for (int i = texture2ds.Length - 1; i > -1; i--)
                {
                    UnityEngine.Object.Destroy(texture2ds[i]);
                }
            }
        });
    }

    /// <summary>
    /// 切换相机结束
    /// </summary>
    /// <param name="lastView"></param>
    /// <param name="currentView"></param>
    public static void OnEndSwitchCamera(CameraView lastView, CameraView currentView)
    {
        // Entering the layout view clears wall faces, gives each room its 2D camera, shows the sun
        // settings and turns bloom off; any other view hides the sun settings and turns bloom back
        // on.
        if (currentView == CameraView.LayoutView)
        {
            // The switch may end after the plan was closed and its tables went with it; then
            // there is nothing to clear.
            foreach (var w in HousePlanHelper.PlanTable(WallManager.Instance.wallSurfaces))
            {
                w.Value.WallFaceClear();
            }
            foreach (var w in HousePlanHelper.PlanTable(WallManager.Instance.walls))
            {
                w.Value.WallFaceClear();
            }
            foreach (var r in HousePlanHelper.PlanTable(RoomManager.Instance.rooms))
            {
                r.Value.Set2DCamera();
            }

            DataController.Instance.SelectView(true);
            UIManager.Instance.ShowUI(UIType.SetSunView);
            // 关闭泛光
            EnvironmentHelper.EnableBloom(false);
        }
        else
        {
            UIManager.Instance.HideUI(UIType.SetSunView);
            // 恢复泛光
            EnvironmentHelper.EnableBloom(true);
        }

        // In VR the desktop input module is turned off and the Vive controller input turned on,
        // the UI camera and loading UI are hidden, and the UI root is attached to the right
        // controller.
        if (currentView == CameraView.VRView)
        {
            UIManager.Instance.eventSystem.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>().enabled = false;
            var adapter = UIManager.Instance.eventSystem.GetComponent<ViveControllerInput>();
            adapter.enabled = true;

            UIManager.Instance.uiCamera.enabled = false;
            UIManager.Instance.VRUIMask(false);
            UIManager.Instance.EnableAllLoadUI(false);
            UIManager.Instance.uiBack.Find("RoomName").gameObject.SetActive(false);
            CameraControl.Instance.NavViewCamera.enabled = false;

            UIRootSetParent(adapter.ControllerManager.right.transform);
        }

        // Leaving VR restores what the VR branch above turned off.
        if (lastView == CameraView.VRView)
        {
            LastVRView();
        }

        // 关闭正在打开的界面元素
        ViewHelper.Close();
    }

    /// <summary>
    /// Reverses the VR setup: desktop input back on, controller input off, UI camera back and
    /// assigned to the root canvas, loading UI and room name shown, UI root detached.
    /// </summary>
    private static void LastVRView()
    {
        (UIManager.Instance.GetController(UIType.MainView) as MainController).VRViewSet(false);
        (UIManager.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();

        // 恢复3D输入模块
        UIManager.Instance.eventSystem.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>().enabled = true;
        var adapter = UIManager.Instance.eventSystem.GetComponent<ViveControllerInput>();
        adapter.enabled = false;
        UIManager.Instance.VRUIMask(false);
        UIManager.Instance.uiCamera.enabled = true;
        UIManager.Instance.uiRoot.GetComponent<Canvas>().worldCamera = UIManager.Instance.uiCamera;
        UIManager.Instance.EnableAllLoadUI(true);
        UIManager.Instance.uiBack.Find("RoomName").gameObject.SetActive(true);
        CameraControl.Instance.NavViewCamera.enabled = true;

        UIRootSetParent(null);
    }

    /// <summary>
    /// With worldPositionStays false the fixed local offset, rotation and 0.01 scale are applied
    /// under the new parent; with null they become world values at the scene root.
    /// </summary>
    private static void UIRootSetParent(Transform parent)
    {
        UIManager.Instance.uiRoot.SetParent(parent, false);
        UIManager.Instance.uiRoot.transform.localPosition = new Vector3(0, 0, 12.5f);
        UIManager.Instance.uiRoot.transform.localRotation = Quaternion.identity;
        UIManager.Instance.uiRoot.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    /// <summary>
    /// 切换相机开始
    /// </summary>
    /// <param name="lastView"></param>
    /// <param name="currentView"></param>
    public static void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Rooms drop their camera on every switch except when leaving the bird view.
        if (lastView != CameraView.BirdView)
        {
            foreach (var r in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                r.Value.SetNullCamera();
            }
        }

        // 离开二维捕捉点
        if (lastView == CameraView.LayoutView)
        {
            UIManager.Instance.HideUI(UIType.PlottingTableScaleView);
        }

        // 离开施工视图
        if (lastView == CameraView.GoodsView || lastView == CameraView.PavingView || lastView == CameraView.RecordView)
        {
            // Leaving a construction view brings back the mini, tools and camera-nav panels and
            // the decorate close button that entering one hid.
            UIManager.Instance.Refresh(UIType.MiniView);
            UIManager.Instance.Refresh(UIType.ToolsView);
            UIManager.Instance.Refresh(UIType.CameraNavView);
            CameraControl.Instance.NavViewCamera.enabled = true;
            (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(true);
        }
        // 进入施工视图
        if (currentView == CameraView.GoodsView || currentView == CameraView.PavingView || currentView == CameraView.RecordView)
        {
            (UIManager.Instance.GetController(UIType.MaterialLibraryView) as MaterialLibraryController).CloseBtnClick();
            (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).ShowCloseBtn(false);
            UIManager.Instance.HideUI(UIType.MiniView);
            UIManager.Instance.HideUI(UIType.ToolsView);
            UIManager.Instance.HideUI(UIType.CameraNavView);
            UIManager.Instance.DestroyUI(UIType.ReplaceGoodsView);
            CameraControl.Instance.NavViewCamera.enabled = false;
        }

        // 离开结果图
        if (currentView != CameraView.BirdView && currentView != CameraView.RoamingView && currentView != CameraView.TopView && currentView != CameraView.BottomView)
        {
            UIManager.Instance.HideUI(UIType.PictureAdjustView);
            UIManager.Instance.HideUI(UIType.PlanEffectView);
        }

        // 进入结果图
        if (currentView == CameraView.BirdView || currentView == CameraView.TopView || currentView == CameraView.BottomView)
        {
            EnvironmentHelper.SetQuality(Quality.Low, false, true);
        }
        else
        {
            EnvironmentHelper.RestoreQuality();
        }
    }
}
