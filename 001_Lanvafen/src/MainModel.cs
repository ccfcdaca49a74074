/*
 * Keeps the open house plans as three parallel lists, planInfos, plans and skyboxs, where one
 * index refers to the same plan in each, along with selectIndex for the plan on screen, with -1
 * meaning none. AddPlan appends to all three from HousePlanHelper's current plan, DeletePlan
 * removes the same index from all three, and SelectPlan switches which plan is loaded, shown and
 * given the camera. CheckCapacity is called before a plan is opened to enforce the PlanCount
 * limit. Reset restores the same empty state that Init builds.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class MainModel : Singleton<MainModel>
{
    /// <summary>
    /// 户型数上限
    /// </summary>
    public const int PlanCount = 2;
    /// <summary>
    /// Info records of the open plans; its Count is what CheckCapacity compares with PlanCount.
    /// </summary>
    public List<HousePlanInfo> planInfos;
    /// <summary>
    /// Position of the selected plan in the three lists, or -1 when none is selected.
    /// </summary>
    public int selectIndex;

    public List<HousePlan> plans;

    public List<Material> skyboxs;

    public MainModel(){}

    /// <summary>
    /// 主程序数据系统
    /// </summary>
    override protected void Init()
    {
        selectIndex = -1;
        planInfos = new List<HousePlanInfo>();
        //默认的值
        plans = new List<HousePlan>();
        skyboxs = new List<Material>();
    }

    /// <summary>
    /// Puts back the empty state from Init; MainView calls it when it is destroyed.
    /// </summary>
    public void Reset()
    {
        selectIndex = -1;
        planInfos = new List<HousePlanInfo>();
        //默认的值
        plans = new List<HousePlan>();
        skyboxs = new List<Material>();
    }

    /// <summary>
    /// 检查户型是否超过上限
    /// </summary>
    /// <returns></returns>
    public bool CheckCapacity()
    {
        // With PlanCount 2 and two plans open, the error message is shown, formatted with the
        // limit, and the method returns false below.
        if (planInfos.Count >= PlanCount)
        {
            var str = "InfoStrView." + InfoStr.Create_Num_Plan;
            str = LanguageManager.Instance.GetInfoStr(str);
            HTTPEvents.ErrorHandle(-1, string.Format(str, PlanCount));
        }
        // Calls Select on the room currently selected in the loaded plan before the result is
        // returned.
        if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId) )
        {
            RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId].Select();
        }
        return planInfos.Count < PlanCount;
    }

    public void AddPlan(HousePlanInfo plan)
    {
        // Appends to all three lists together so the same index stays aligned; plans and skyboxs
        // take HousePlanHelper's current values, not values from the argument.
        MainModel.Instance.planInfos.Add(plan);
        plans.Add(HousePlanHelper.Plan);
        skyboxs.Add(HousePlanHelper.Skybox);
    }

    public void DeletePlan(int index, bool selectLastPlan)
    {
        // Id and picture are read before RemoveAt below, since the entry is gone afterwards.
        var planId = MainModel.Instance.planInfos[index].Id;
        //删除图片引用
        var pictureId = MainModel.Instance.planInfos[index].Picture;
        //重置背景
        var mr = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        Object.Destroy(mr.material.mainTexture);
        mr.enabled = false;
        RawImageManager.Instance.DestroyTex(pictureId);
        // Listeners get the plan id while the plan's entry is still in the lists.
        EventDispatcher.TriggerEvent(MyEventType.DeletePlan, planId);
        ManagerHelper.RemovePlan(planId);

        MainModel.Instance.planInfos.RemoveAt(index);

        //清空，以用于下次判断
        DataController.Instance.CurPlanId = string.Empty;
        // Removing the same index from plans and skyboxs keeps them aligned with planInfos.
        this.plans.RemoveAt(index);
        this.skyboxs.RemoveAt(index);
        if (index == selectIndex)
        {
            DecorateMenuModel.curSelectRoomId = string.Empty;
        }
        // Example without selectLastPlan: selectIndex 1 becomes 0, and selectIndex 0 becomes -1
        // and is clamped back to 0; with selectLastPlan it becomes -1.
        if (selectLastPlan)
            selectIndex = -1;
        else
        {
            selectIndex--;
            if (selectIndex < 0)
                selectIndex = 0;
        }
    }

    /// <summary>
    /// 选择户型
    /// </summary>
    /// <param name="index"></param>
    public void SelectPlan(int index)
    {
        // An index outside the list falls back to the first plan.
        if (index < 0 || index >= planInfos.Count)
            index = 0;

        // Before switching, the camera parameters of the plan being left are stored under its id,
        // so they can be restored when it is selected again in the load branch below.
        if (selectIndex != -1)
        {
            if (!string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
            {
               RoomManager.Instance.rooms[planInfos[selectIndex].Id][DecorateMenuModel.curSelectRoomId].Select();
            }
            ManagerHelper.CameraParameters[planInfos[selectIndex].Id] = CameraControl.Instance.CameraParameters;
        }

        Vector3 normalCenter = Vector3.zero;
        Vector3 rightEntrance = Vector3.zero;
        Vector3 rightDirection = Vector3.zero;
        Vector3 sizeScope = Vector3.zero;

        //当前户型
        if (HousePlanHelper.PlanInfo.Id == planInfos[index].Id)
        {
            // The target plan is already the one loaded, so only the camera is corrected from the
            // bounds MiniModel.Calcule fills in.
            MiniModel.Calcule(ref normalCenter, ref rightEntrance, ref rightDirection,ref sizeScope);
            //修这个户型的相机
            CameraControl.Instance.CorrectCamera(normalCenter, rightEntrance, rightDirection, sizeScope);
        }
        else
        {
            //加载户型数据
            HousePlanHelper.Load(planInfos[index], plans[index], skyboxs[index]);

            // Restores the camera parameters stored under the id of the plan just loaded.
            CameraControl.Instance.CameraParameters = ManagerHelper.CameraParameters[HousePlanHelper.PlanInfo.Id];

            if(CameraControl.Instance.CurrentView != CameraView.LayoutView)
            {
                MiniModel.Calcule(ref normalCenter,ref rightEntrance,ref rightDirection,ref sizeScope);
                // A roaming camera still at initVec2, placed on the ground at y 0, counts as never
                // moved and gets the full correction; otherwise only the navigation view is
                // corrected, keeping the user's angle.
                if (CameraControl.Instance.GetCameraParameter(CameraView.RoamingView).Position == new Vector3(GlobalValue.initVec2.x, 0, GlobalValue.initVec2.y))
                {
                    //初始化相机角度
                    CameraControl.Instance.CorrectCamera(normalCenter, rightEntrance, rightDirection, sizeScope);
                }
                else
                {
                    //用户操作之后的相机角度，修正入口
                    CameraControl.Instance.CorrectNavView(normalCenter, sizeScope);
                }
            }
        }

        selectIndex = index;
        DataController.Instance.CheckInit(HousePlanHelper.Plan.Id);//初始化数据，如果第一次加载的时候没有加载
        DataGenerator.Instance.UpdateAllVertexList();
        //隐藏背景图
        var mr = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        mr.enabled = false;
        mr.material.mainTexture = null;
        //显示房间
        RoomManager.Instance.RenderEnable(false);
        // Each plan root under PlanRoot is found by plan id; the selected one is placed at the
        // origin and shown, and the rest are hidden and moved apart along x, for example index 1
        // to -19000.
        for(int i=0;i<planInfos.Count;i++)
        {
            Transform planTran = null;
            planTran = GlobalValue.PlanRoot.Find(planInfos[i].Id);
            if (planTran)
            {
                if (selectIndex == i)
                {
                    planTran.position = Vector3.zero;
                    planTran.gameObject.SetActive(true);

                    EventDispatcher.TriggerEvent(MyEventType.SelectPlan, planInfos[index].Id);

                    var miniController = UIManager.Instance.GetController(UIType.MiniView) as MiniController;
                    if (CameraControl.Instance.CurrentView != CameraView.LayoutView)
                    {
                        miniController.ChangeToDecorate();
                    }
                    else
                    {
                        UIManager.Instance.ShowUI(UIType.SetSunView);
                        miniController.ChangeToDraw(true);
                    }
                }
                else
                {
                    planTran.position = new Vector3(-20000 + i * 1000, 0, 0);
                    planTran.gameObject.SetActive(false);
                }
            }
        }
        UIManager.Instance.Refresh(UIType.ToolsView);
    }

}
