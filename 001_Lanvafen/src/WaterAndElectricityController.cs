/*
 * Drives the combined water-and-electricity editing screen: SetView binds every button and toggle
 * of the view to a handler, then restores saved wire and pipe routes from
 * HydropowerHelper.HydropowerConfig. The routing handlers share one order of steps: Init the
 * ModelWaterAndElectrics singleton, run the regularity check, and only when it returns null or
 * empty write the new direction and change code into the config, lay wires, lay pipes and cache
 * lamp-switch links. BackHandler tears that state down, writes the lamp-switch pairs back into the
 * config and hands control to the decorate view. The static isClickLampConnection flag is shared
 * with the view, which reads and clears it.
 */
using UnityEngine.UI;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

/// <summary>
/// FileName:WaterAndElectricityController.cs
/// Time:2017/06/15
/// Description:水电合图命令控制器
/// </summary>
public class WaterAndElectricityController : UIController
{
    /// <summary>
    /// 水电合图视图
    /// </summary>
    private WaterAndElectricityView wAndEView;

    /// <summary>
    /// 构造方法
    /// </summary>
    public WaterAndElectricityController() : base(UIType.WaterAndElectricityView, UILayer.Back, UIDepth.Forward)
    {
        isJudgeClose = true;
    }

	/// <summary>
	/// 传递参数设置
	/// </summary>
	/// <param name="args">Arguments.</param>
	public override void PassValue(object[] args) 
	{
    }

    /// <summary>
    /// 判断能否获取视图
    /// </summary>
    /// <param name="callback"></param> 
    public override void NeedJudgeView(System.Action callback = null)
    {
        // The lambda is the only action handed to the dialog. When it runs, BackHandler comes
        // first, so the wire data is collected, the lamp-switch pairs are stored and this view is
        // destroyed before the caller's callback runs. A null callback only skips that last step.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
        {
            BackHandler();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 对视图进行操作
    /// </summary>
    protected override void SetView()
    {
		// Nothing is bound or loaded when the view is null, so none of the handlers below can fire
		// in that case.
		if(view != null)
		{
            // Announces that the tool is active. BackHandler sends the matching false when it
            // closes the screen, so the two calls bracket one session of this view.
            EventDispatcher.TriggerEvent(MyEventType.WaterElectricityTool, true);
            wAndEView = view as WaterAndElectricityView;
		
            // Every handler below reads wAndEView, so the cast just above must succeed before any
            // of these controls is clicked.
            wAndEView.BackBtn.onClick.AddListener(BackHandler);
            wAndEView.LampConnectionBtn.onClick.AddListener(LampConnectionHandler);
            wAndEView.AutoConnectionBtn.onClick.AddListener(AutoConnectionHandler);
            wAndEView.LineAlignmentBtn.onClick.AddListener(LineAlignmentHandler);
            wAndEView.StandardToggle.onValueChanged.AddListener(StandardLineHandler);
            wAndEView.CeilingToggle.onValueChanged.AddListener(CeilingLineHandler);
            wAndEView.FloorToggle.onValueChanged.AddListener(FloorLineHandler);
            wAndEView.ReSetToggle.onValueChanged.AddListener(ReSetLineHandler);
            wAndEView.UtilityManagerBtn.onClick.AddListener(UtilityManagerHandler);
            wAndEView.AuxiliaryLineToggle.onValueChanged.AddListener(AuxiliaryLineHandler);
            wAndEView.EmptyingAuxiliaryLineToggle.onValueChanged.AddListener(EmptyingAuxiliaryLineHandler);
            wAndEView.DisplayBtn.onClick.AddListener(DisplayHandler);
            wAndEView.WireframeToggle.onValueChanged.AddListener(WireframeHandler);
            wAndEView.BlankDisplayToggle.onValueChanged.AddListener(BlankDisplayHandler);
            wAndEView.UndoBtn.onClick.AddListener(UndoHandler);
            wAndEView.RedoBtn.onClick.AddListener(RedoHandler);
            wAndEView.SaveBtn.onClick.AddListener(SaveHandler);
		
			HTTPEvents.InfoTipsHandle(InfoStr.Into_Hydropower_Furniture_Hidden);
            HousePlanHelper.Plan.Changed = true;//强制刷新
            // Runs last, after the listeners are bound and the refresh flag is set, so restored
            // routes are laid on a view that already responds to input.
            DoNeedLoadWireAndPipe();
        }
    }

    /// <summary>
    /// 判断是否水电是否已经规整，根据配置文件中水电的数据情况进行回填
    /// </summary>
    void DoNeedLoadWireAndPipe()
    {
        // -1 means no routing has been stored, so nothing is restored and the model is not
        // re-initialised here.
        if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == -1)
        {
            return;
        }

        // The branches below repeat the same wire and pipe calls as StandardLineHandler,
        // CeilingLineHandler and FloorLineHandler for directions 0, 1 and 2, but they leave
        // IsChangedLineAlignment untouched. Any other value lays no routes, although the lamp
        // check below still runs.
        ISingleton<ModelWaterAndElectrics>.Instance.Init();//初始化水电数据
        if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 0)//标准
        {
            ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForStandradFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, false, true);//模拟点击【标准】
            ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】
        }
        else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 1)//同向
        {
            ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, true);
            // Direction 1 lays pipes from the floor height itself. With FloorHeight 2.8 the call
            // receives 2.8, true and 2.7. Directions 0 and 2 use 0, false and 0.1 instead.
            ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(HousePlanHelper.Plan.FloorHeight, true, HousePlanHelper.Plan.FloorHeight - 0.1f);//模拟点击【开关位自动走管】
        }
        else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 2)//异向
        {
            ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, false);
            ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】
        }

        // Lamp-switch links are rebuilt only when the config holds at least one stored pair. An
        // empty list leaves LampConnection as it is.
        if (HydropowerHelper.HydropowerConfig.LampIdSwithsId.Count > 0)
        {
            ISingleton<LampConnection>.Instance.LoadLampAndSwithConnection();
        }
    }

    /// <summary>
    /// 保存处理逻辑
    /// </summary>
    void SaveHandler()
    {
        // Save, redo and undo pass straight through to MenuBarBehaviour and add no logic of their
        // own.
        MenuBarBehaviour.Save(-1f, null);
    }

    /// <summary>
    /// 重做处理逻辑
    /// </summary>
    void RedoHandler()
    {
        MenuBarBehaviour.ReDo();
    }

    /// <summary>
    /// 撤销处理逻辑
    /// </summary>
    void UndoHandler()
    {
        MenuBarBehaviour.UnDo();
    }

    /// <summary>
    /// 显示隐藏处理逻辑
    /// </summary>
    void DisplayHandler()
    {
        // This handler, UtilityManagerHandler and LineAlignmentHandler each flip their own panel
        // and force the other two closed, so at most one of the three dropdown panels is open
        // afterwards. Checking activeInHierarchy means a panel hidden through an inactive parent
        // counts as closed and gets opened.
        wAndEView.DisplayPanel.gameObject.SetActive(!wAndEView.DisplayPanel.gameObject.activeInHierarchy);
        wAndEView.UtilityManagerPanel.gameObject.SetActive(false);
        wAndEView.LineAlignmentPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 线框显示处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void WireframeHandler(bool value)
    {
        // The toggle handlers only recolour the child named "Label": the fixed RGB colour when on,
        // white when off. That child must exist with a Text component, or the lookup chain throws.
        if (value)
        {
            wAndEView.WireframeToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);
        }
        else
        {
            wAndEView.WireframeToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 空白显示处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void BlankDisplayHandler(bool value)
    {
        if (value)
        {
            wAndEView.BlankDisplayToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);
        }
        else
        {
            wAndEView.BlankDisplayToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 辅件管理处理逻辑
    /// </summary>
    void UtilityManagerHandler()
    {
        wAndEView.UtilityManagerPanel.gameObject.SetActive(!wAndEView.UtilityManagerPanel.gameObject.activeInHierarchy);
        wAndEView.DisplayPanel.gameObject.SetActive(false);
        wAndEView.LineAlignmentPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 清空辅助线处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void EmptyingAuxiliaryLineHandler(bool value)
    {
        if (value)
        {
            wAndEView.EmptyingAuxiliaryLineToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);
        }
        else
        {
            wAndEView.EmptyingAuxiliaryLineToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 辅助线处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void AuxiliaryLineHandler(bool value)
    {
        if (value)
        {
            wAndEView.AuxiliaryLineToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);
        }
        else
        {
            wAndEView.AuxiliaryLineToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 顶部处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void FloorLineHandler(bool value)
    {
        // This handler switches the routing to direction 2, using the same check as
        // CeilingLineHandler (argument true). The change code records where the routing came from:
        // 0 gives 0, 1 gives 5, and 2 gives -1 so the routes are rebuilt again. For example, a
        // plan at direction 1 ends with IsChangedLineAlignment 5 and direction 2.
        if (value)
        {
            wAndEView.FloorToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);

            ISingleton<ModelWaterAndElectrics>.Instance.Init();//初始化数据

            string res = ISingleton<ModelWaterAndElectrics>.Instance.IsRegularForWaterAndElectric(true);//是否规整

            // Any non-empty string returned by the check is treated as an error message. Only null
            // or empty lets the routing go ahead.
            if (res == string.Empty || res == null)
            {
                if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 0)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 0;//标准->顶部
                }
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 1)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 5;//底部->顶部
                }
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 2)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = -1;//顶部->顶部  但进行重排
                }

                // When the previous direction was -1 (or any value not listed), none of the
                // branches above match. IsChangedLineAlignment then keeps its old value, while the
                // direction is still overwritten with 2.
                HydropowerHelper.HydropowerConfig.WireAndPipeDirection = 2;//同向异向

                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, false);//模拟点击【同向】中的【顶部】

                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】

                // Runs after wires and pipes are laid on every successful switch, so the lamp
                // links are cached for the new layout.
                ISingleton<LampConnection>.Instance.LoadLampAndSwithConnection();//为连灯做缓存
            }
            else
            {
                // On a failed check, the direction, the change code and the existing routes stay
                // as they were. Only the toggle label has already been recoloured.
                HTTPEvents.ErrorHandle(-1, res);
            }
        }
        else
        {
            wAndEView.FloorToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 标准处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void StandardLineHandler(bool value)
    {   
        // Standard is the only handler that calls the check with false. It sets direction 0 and
        // records the change code: 0 gives -1 (rebuild only), 1 gives 4, 2 gives 2.
        if (value)
        {
            wAndEView.StandardToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);

            ISingleton<ModelWaterAndElectrics>.Instance.Init();//初始化数据

            string res = ISingleton<ModelWaterAndElectrics>.Instance.IsRegularForWaterAndElectric(false);//是否规整

            if (res == string.Empty || res == null)
            {
                if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 0)
                { HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = -1; }//标准->标准  但进行重排
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 1)
                { HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 4; }//底部->标准
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 2)
                { HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 2; }//顶部->标准

                HydropowerHelper.HydropowerConfig.WireAndPipeDirection = 0;//标准

                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForStandradFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, false, true);//模拟点击【标准】

                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】

                ISingleton<LampConnection>.Instance.LoadLampAndSwithConnection();//为连灯做缓存
            }
            else
            {
                HTTPEvents.ErrorHandle(-1, res);
            }
        }
        else
        {
            wAndEView.StandardToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 天花处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void CeilingLineHandler(bool value)
    {
        // This handler switches the routing to direction 1, with change codes 0 → 1, 1 → -1
        // (rebuild only), 2 → 3. Its pipes are laid from the floor height, as in the direction-1
        // branch of DoNeedLoadWireAndPipe.
        if (value)
        {
            wAndEView.CeilingToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);

            ISingleton<ModelWaterAndElectrics>.Instance.Init();//初始化数据

            string res = ISingleton<ModelWaterAndElectrics>.Instance.IsRegularForWaterAndElectric(true);//是否规整

            if (res == string.Empty || res == null)
            {
                if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 0)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 1;//标准->同向底部
                }
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 1)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = -1;//同向同  但进行重排
                }
                else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 2)
                {
                    HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 3;//同向顶部->同向底部
                }

                HydropowerHelper.HydropowerConfig.WireAndPipeDirection = 1;//同向异向

                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, true);//模拟点击【同向】中的【底部】

                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(HousePlanHelper.Plan.FloorHeight, true, HousePlanHelper.Plan.FloorHeight - 0.1f);//模拟点击【开关位自动走管】

                ISingleton<LampConnection>.Instance.LoadLampAndSwithConnection();//为连灯做缓存
            }
            else
            {
                HTTPEvents.ErrorHandle(-1, res);
            }
        }
        else
        {
            wAndEView.CeilingToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }        
    }

    /// <summary>
    /// 线重置处理逻辑
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    void ReSetLineHandler(bool value)
    {
        // Before re-routing, the changed-wire flag is cleared and the list of changed lines is
        // replaced with an empty one. AutoConnectionHandler then lays routes for the current
        // direction with no recorded edits.
        if (value)
        {
            HydropowerHelper.HydropowerConfig.IsChangedWire = false;
            ISingleton<ModelWaterAndElectrics>.Instance.modelVectorsForChanged = new List<ModelWireVectors>();//清空改变的线路
            wAndEView.ReSetToggle.transform.Find("Label").GetComponent<Text>().color = new Color(0.98039215686f, 0.54901960784f, 0.07450980392f);

            AutoConnectionHandler();
        }
        else
        {
            wAndEView.ReSetToggle.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// 连线对齐处理逻辑
    /// </summary>
    void LineAlignmentHandler()
    {
        wAndEView.LineAlignmentPanel.gameObject.SetActive(!wAndEView.LineAlignmentPanel.gameObject.activeInHierarchy);
        wAndEView.DisplayPanel.gameObject.SetActive(false);
        wAndEView.UtilityManagerPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 自动连线处理逻辑
    /// </summary>
    void AutoConnectionHandler()
    {
        // Unlike the three alignment toggles, this keeps the current direction (except -1, handled
        // below) and never writes IsChangedLineAlignment. For a direction outside -1..2, no wires
        // or pipes are laid, yet the lamp links are still cached.
        ISingleton<ModelWaterAndElectrics>.Instance.Init();//初始化数据

        string res = ISingleton<ModelWaterAndElectrics>.Instance.IsRegularForWaterAndElectric(true);//是否规整

        if (res == string.Empty || res == null)
        {
            // -1 (never routed) is routed as Standard, and kept as Standard so that
            // DoNeedLoadWireAndPipe lays the routes again when the plan is reopened.
            if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 0 || HydropowerHelper.HydropowerConfig.WireAndPipeDirection == -1)//【标准】
            {
                HydropowerHelper.HydropowerConfig.WireAndPipeDirection = 0;//标准
                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForStandradFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, false, true);//模拟点击【标准】
                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】
            }
            else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 2)//【同向】【异向】的【顶部】
            {
                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, false);
                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(0f, false, 0.1f);//模拟点击【开关位自动走管】
            }
            else if (HydropowerHelper.HydropowerConfig.WireAndPipeDirection == 1)//同向底部
            {
                ISingleton<ModelWaterAndElectrics>.Instance.LoadWiresForSameDirectionForFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, true);
                ISingleton<ModelWaterAndElectrics>.Instance.ConnectWaterModelsByPipe(HousePlanHelper.Plan.FloorHeight, true, HousePlanHelper.Plan.FloorHeight - 0.1f);//模拟点击【开关位自动走管】
            }

            ISingleton<LampConnection>.Instance.LoadLampAndSwithConnection();//为连灯做缓存
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, res);
        }
    }

    /// <summary>
    /// 灯开关连线处理逻辑
    /// </summary>
    void LampConnectionHandler()
    {
        // Raising the shared flag makes the view's Update pass left clicks to LampConnection while
        // the camera is in top view. The wire model is cleared first, so only the lamp-switch
        // lines are left to work with.
        isClickLampConnection = true;

        ISingleton<ModelWaterAndElectrics>.Instance.ClearAll();
        CameraControl.Instance.SwitchCameraView(CameraView.TopView);

        ISingleton<LampConnection>.Instance.Init();
    }

    /// <summary>
    /// 返回处理逻辑
    /// </summary>
    void BackHandler()
    {
        // Wire vectors are gathered while the wires still exist. ClearAll on the next line removes
        // them, so swapping the two calls would gather from an empty model.
        ISingleton<ModelWaterAndElectrics>.Instance.GetAllIVectorFromWires();

        ISingleton<ModelWaterAndElectrics>.Instance.ClearAll();
        ISingleton<LampConnection>.Instance.ClearSwithsAndLines();

        // A null link list from LampConnection is stored as an empty list. That keeps the Count
        // check in DoNeedLoadWireAndPipe off a null on the next visit.
        HydropowerHelper.HydropowerConfig.LampIdSwithsId = ISingleton<LampConnection>.Instance.LampIdSwithIds == null ? new List<LampSwiths>() : ISingleton<LampConnection>.Instance.LampIdSwithIds;
        isClickLampConnection = false;

        UIManager.Instance.Refresh(UIType.MiniView);
        UIManager.Instance.Refresh(UIType.ToolsView);
        UIManager.Instance.Refresh(UIType.CameraNavView);
        CameraControl.Instance.NavViewCamera.enabled = true;

        // The decorate view is shown before the library view and this view are destroyed. The
        // tool-off event is sent only after both are gone.
        UIManager.Instance.ShowUI(UIType.DecorateView);
        UIManager.Instance.DestroyUI(UIType.WaterElectricityLibraryView);
        UIManager.Instance.DestroyUI(UIType.WaterAndElectricityView);

        EventDispatcher.TriggerEvent(MyEventType.WaterElectricityTool,false);
    }

    /// <summary>
    /// 是否点击了灯开关连线命令
    /// </summary>
    public static bool isClickLampConnection = false;
}
