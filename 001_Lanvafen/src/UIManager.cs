/*
 * Keeps one registry of screen controllers keyed by UIType and drives showing, hiding, destroying
 * and restoring them under a UIRoot canvas that is split into four full-screen layer parents. Init
 * finds the root, builds the layers and creates the dictionaries. DoInit must run after it,
 * because it registers every controller and creates the activeUI list that EnableAllLoadUI depends
 * on. ShowUI hands work to a controller and records its view GameObject in uiViews, while
 * currentUI and each controller's preUI form the back chain that HideUI, DestroyUI and BackUI
 * follow. Group operations walk the registry, collect matching keys, and act on them only after
 * the walk ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using Lanvafen.MelvoVio;
using Lanvafen.HouseBox;

/// <summary>
/// A singleton, so the layer transforms, the registries and currentUI are shared by every caller
/// through the single instance.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	public RectTransform uiRoot;
	public Transform uiBack;
	public Transform uiMiddle;
	public Transform uiForward;
	public Transform uiTop;
	public Camera uiCamera;
	public Transform eventSystem;
	/// <summary>
	/// Holds the screen that BackUI returns from. UIType.None means there is no back chain, so
	/// BackUI does nothing.
	/// </summary>
	public UIType currentUI = UIType.None; //当前activeInHierarchy状态的ui
	public string picturePath;
    /// <summary>
    /// Every Resources path is built by concatenation, so a prefab for HomeView is loaded from
    /// "NewUI/Prefabs/HomeView". Changing this prefix moves sprites, textures and prefabs together.
    /// </summary>
    public string uiPath = "NewUI/";
    private string spritePath = "Sprites/";
    private string texturePath = "Textures/";
    private string prefabPath = "Prefabs/";
    private Dictionary<UIType, UIController> uiControllerDic;   //ui的控制器
    private Dictionary<UIType, ViewPresenter> uiViewDic;        //ui的属性（与上面的对应）
    private Dictionary<UIType, GameObject> uiViews;             //ui的游戏物体
    /// <summary>
    /// Created in DoInit, not Init. EnableAllLoadUI(false) fills it with the screens it
    /// deactivated, and EnableAllLoadUI(true) reactivates exactly those and empties it.
    /// </summary>
    private List<UIType> activeUI;                              // unactive的ui类型

    protected override void Init()
    {
        // The leading slash restricts the search to root objects. If no UIRoot exists, reading
        // .transform throws, and if its transform is not a RectTransform the cast yields null.
        uiRoot = GameObject.Find("/UIRoot").transform as RectTransform;
        uiCamera = uiRoot.Find("UICamera").GetComponent<Camera>();
        eventSystem = uiRoot.Find("EventSystem");
        // SetLayerParent inserts each new layer at sibling index 2, ahead of the layers made
        // before it. Creating Top, Forward, Middle, Back in this order therefore ends with Back,
        // Middle, Forward, Top, and later siblings render over earlier ones, so Top draws above
        // everything.
        uiTop = SetLayerParent("UITop"); //top和forward不受垂直线的影响
        uiForward = SetLayerParent("UIForward");
        uiMiddle = SetLayerParent("UIMiddle");
        uiBack = SetLayerParent("UIBack");

        //房间名称用的父节点
        var roomNameUi = SetLayerParent("RoomName");
        // Passing false keeps the zero offsets and stretch anchors, so the node fills uiBack after
        // it is moved out of uiRoot.
        roomNameUi.SetParent(uiBack, false);
        CanvasGroup group = roomNameUi.gameObject.AddComponent<CanvasGroup>();
        // With raycasts blocked off on this group, room-name labels under it never take clicks
        // from the scene or from the panels behind them.
        group.blocksRaycasts = false;
        group.interactable = false;

        //尺寸线用的父节点
        var chiCun = SetLayerParent("ChiCun");
        chiCun.SetParent(uiBack, false);
        // The same CanvasGroup setup as RoomName: dimension-line elements placed here ignore
        // pointer input.
        group = chiCun.gameObject.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;
        group.interactable = false;

        // Only the three dictionaries are created here. Calling RegisterController, ShowUI or
        // GetUI before Init has run would dereference null.
        uiControllerDic = new Dictionary<UIType, UIController>();
        uiViewDic = new Dictionary<UIType, ViewPresenter>();
        uiViews = new Dictionary<UIType, GameObject>();

	}
    /// <summary>
    /// Registers each screen type with a fresh controller instance. A type registered twice is
    /// logged and ignored by RegisterController, so the first instance stays.
    /// </summary>
    public void DoInit()
    {
        RegisterController(UIType.BgView, new BgController());
        RegisterController(UIType.FileBrowserView, new FileBrowserController());
        RegisterController(UIType.PhotoEditorView, new PhotoEditorController());
        RegisterController(UIType.CaptureEditorView, new CaptureEidtorController());
        RegisterController(UIType.HomeView, new HomeController());
        RegisterController(UIType.RichHomeView,new RichHomeController());
        RegisterController(UIType.HomeLoginView, new HomeLoginController());
        RegisterController(UIType.NormalLoginView, new NormalLoginController());
        RegisterController(UIType.HomeRegisterView, new HomeRegisterController());
        RegisterController(UIType.NormalRegisterView, new NormalRegisterController());
        RegisterController(UIType.SearchView, new SearchController());       
        RegisterController(UIType.MainView, new MainController());      
        RegisterController(UIType.DrawView, new DrawController());
        RegisterController(UIType.DecorateSortView, new DecorateSortController());
        RegisterController(UIType.DecorateGoodsView, new DecorateGoodsController());
        RegisterController(UIType.MiniView, new MiniController());
        RegisterController(UIType.PurePersonalView, new PurePersonalController());

        RegisterController(UIType.MyDesignView, new MyDesignController());
        RegisterController(UIType.DesignEditorView, new DesignEditorContoller());
        RegisterController(UIType.MyInfoView, new MyInfoController());
        RegisterController(UIType.SetAvatarView, new SetAvatarController());
        RegisterController(UIType.SetNameView, new SetNameController());
        RegisterController(UIType.SetPhoneView, new SetPhoneController());
        RegisterController(UIType.SetVerifyView, new SetVerifyController());
        RegisterController(UIType.SetEmailView,new SetEmailController());
        RegisterController(UIType.EditPersonalView, new EditpersonController());
        RegisterController(UIType.AddProductionView, new AddProductionController());
        RegisterController(UIType.SetPasswordView, new SetPasswordController());
        RegisterController(UIType.AuthenticationView, new AuthenticationController());
        RegisterController(UIType.PictureGallerysView, new PictureGallerysController());
        RegisterController(UIType.PictureGallerysItemView, new PictureGallerysItemController());      
        RegisterController(UIType.MyGoodView, new GoodsController());
        RegisterController(UIType.MoneyView, new MoneyController());
        RegisterController(UIType.SettingView, new SettingController());
        RegisterController(UIType.FeedbackView, new FeedbackController());
        RegisterController(UIType.FindDesignView, new FindDesignController());
        RegisterController(UIType.PlottingScaleView, new PlottingScaleController());
        RegisterController(UIType.PlottingTableScaleView, new PlottingTableScaleController());
        RegisterController(UIType.DesignInfoView, new DesignInfoController());
        RegisterController(UIType.ServerContentView, new ServerContentController());
        RegisterController(UIType.EstatesView, new EstatesController());
        RegisterController(UIType.SetSunView, new SetSunController());
        RegisterController(UIType.SetFloorHeightView, new SetFloorHeightController());
        RegisterController(UIType.GuideView, new GuideController());
        RegisterController(UIType.BrandManagerView, new BrandController());
        RegisterController(UIType.BrandApplyView, new BrandApplyController());
        RegisterController(UIType.CreateBrandView, new CreateBrandController());
        RegisterController(UIType.PanoramaTipsView, new PanoramaTipsController());
        RegisterController(UIType.ThreeDHouseTypeImage, new ThreeDHouseTypeController());
        RegisterController(UIType.InfoHandleView, new InfoHandleController());
        RegisterController(UIType.TagManagerView, new TagManagerController());
        RegisterController(UIType.DecorationListView, new DecorationListController());
        RegisterController(UIType.RoomDecoDetailView, new RoomDecoDetailController());
        RegisterController(UIType.EditPlanView, new EditPlanController());
        RegisterController(UIType.PersonalHomeView, new PersonalHomeController());
        RegisterController(UIType.FilterView, new FilterController());
        RegisterController(UIType.FilterIIView, new FilterIIController());

        RegisterController(UIType.ThumbSortingView, new ThumbSortingController());
        RegisterController(UIType.NewMyDesignView, new NewMyDesignController());
        RegisterController(UIType.NewRecycleBinView, new NewRecycleBinController());
        RegisterController(UIType.UploadModelView, new UploadModelController());
        RegisterController(UIType.EditModelView,new EditModelController());
        RegisterController(UIType.CropToolView,new CropToolController());
        RegisterController(UIType.CompanyView,new CompanyController());

        RegisterController(UIType.LaunchView, new launchController());

        RegisterController(UIType.FurnitureEditView, new FurnitureEditController()); 
        RegisterController(UIType.LightingControlView, new LightingControl());
        RegisterController(UIType.BuyControlView, new BuyController());
        RegisterController(UIType.TextureControlView, new TextureControl());
        RegisterController(UIType.GoodsControlView, new GoodsControl());
        RegisterController(UIType.MenuDecorateView, new MenuDecorateController());
        RegisterController(UIType.VRDecorateView, new VRDecorateController());
        RegisterController(UIType.NewRichHomeView, new NewRichHomeControll());
        RegisterController(UIType.HomeModifyView, new HomeModifyController());
        RegisterController(UIType.NewPurePersonalView, new NewPurePersonalController());
        RegisterController(UIType.Web, new WebController());
        RegisterController(UIType.NewBottomView, new NewBottomController());
        RegisterController(UIType.NewDecorateSortView, new NewDecorateSortController());
        RegisterController(UIType.NewFindDesignView, new NewFindDesignController());
        RegisterController(UIType.NewEstatesView, new NewEstatesController());
        RegisterController(UIType.JoinToolView, new JoinToolController());
        RegisterController(UIType.JoinGoodsView, new JoinGoodsController());
        RegisterController(UIType.NewLayoutWorksView, new NewLayoutWorksController());
        RegisterController(UIType.ToolsView, new ToolsController());
        RegisterController(UIType.ModelDisplayView, new ModelDisplayController());
        RegisterController(UIType.CameraNavView, new CameraNavController());
        RegisterController(UIType.NewTagView, new NewTagController());
        RegisterController(UIType.SampleRoomView, new SampleRoomController());
        RegisterController(UIType.ReplaceGoodsView, new ReplaceGoodsController());
        RegisterController(UIType.SelectTypeView, new SelectTypeController());

        RegisterController(UIType.LightingShowView, new LightingShowController());
        RegisterController(UIType.LightingInfoView, new LightingInfoController());
        RegisterController(UIType.EnvironmentSettingView, new EnvironmentSettingController());
        RegisterController(UIType.CameraSettingView, new CameraSettingController());
        RegisterController(UIType.LightManageView, new LightManageController());

        RegisterController(UIType.PictureAdjustView, new PictureAdjustController());
        RegisterController(UIType.ShortcutKeyView, new ShortcutKeyController());
        RegisterController(UIType.ReleaseNotesView, new ReleaseNotesController());
        RegisterController(UIType.CheckForUpdateView, new CheckForUpdateController());
        RegisterController(UIType.RecordVideoView,new RecordVideoController());
        RegisterController(UIType.LanguageEntryView, new LanguageEntryController());
        RegisterController(UIType.MultiLanguageView, new MultiLanguageController());
        RegisterController(UIType.CommentView, new CommentController());
        RegisterController(UIType.PlanEffectView, new PlanEffectController());
        RegisterController(UIType.UploadPnaPictureView, new UploadPnaPictureController());
        RegisterController(UIType.PmaBrowserView, new PmaBrowserController());
        RegisterController(UIType.ModelToolView, new ModelToolController());
        RegisterController(UIType.ModelOperationView,new ModelOperationController());
        RegisterController(UIType.MaterialLibraryView, new MaterialLibraryController());
        RegisterController(UIType.RenderOutputView, new RenderOutputController());
        RegisterController(UIType.ModelEditView, new ModelEditController());
        RegisterController(UIType.ModelStyleEditView, new ModelStyleEditController());
        RegisterController(UIType.MatSettingView, new MatSettingController());
        RegisterController(UIType.MatEditView, new MatEditController());
        RegisterController(UIType.DynamicElementView, new DynamicElementController());
        RegisterController(UIType.AdjustOrientationView, new AdjustOrientationController());
        RegisterController(UIType.UploadResourceView, new UploadResourceController());
        RegisterController(UIType.MaterialModuleView, new MaterialModuleController());
        RegisterController(UIType.CeilingOperationView, new CeilingOperationController());
        RegisterController(UIType.CeilingProfileParamView, new CeilingProfileParamController());
        RegisterController(UIType.HollowOutMaskView, new HollowOutMaskController());
        RegisterController(UIType.HouseBoxView, new HouseBoxController());
        RegisterController(UIType.CustonDrawLineView, new CustonDrawLineController());
        RegisterController(UIType.DynamicShowView, new DynamicShowController());
        RegisterController(UIType.WallInfoView, new WallInfoController());
        RegisterController(UIType.DecorateView, new DecorateController());
        RegisterController(UIType.WaterAndElectricityView, new WaterAndElectricityController());
        RegisterController(UIType.WaterElectricityLibraryView, new WaterElectricityLibraryController());
        RegisterController(UIType.SignInView, new SignInController());
        RegisterController(UIType.MyBagView, new MyBagController());
        RegisterController(UIType.PlanLoadingView, new PlanLoadingController());
        RegisterController(UIType.MessageShareView, new MessageShareController());
        RegisterController(UIType.CADPreview, new CADPreviewController());
        RegisterController(UIType.SpaceCapacityView, new SpaceCapacityController());
        RegisterController(UIType.QrCodeView, new QrCodeController());
        RegisterController(UIType.ScreenShotView, new ScreenShotController());
        RegisterController(UIType.DecorateControlView, new DecorateControlController());
        RegisterController(UIType.DisplayView, new DisplayController());
        // Created last. EnableAllLoadUI throws if it is called before DoInit has finished.
        activeUI = new List<UIType>();
    }


    public void Release()
    {
    }

    /// <summary>
    /// Builds an empty RectTransform under uiRoot whose anchors span 0..1 with zero offsets, so it
    /// always covers the whole root at unit scale.
    /// </summary>
    private Transform SetLayerParent(string layerName)
    {

        var layerGo = new GameObject(layerName);
        var layerGoRect = layerGo.AddComponent<RectTransform>();
        layerGoRect.SetParent(uiRoot, false);
        // Index 2 places the new node just after the first two children of uiRoot and ahead of any
        // layer created earlier. This is what produces the layer draw order set up in Init.
        layerGoRect.SetSiblingIndex(2);
        layerGoRect.anchorMin = Vector2.zero;
        layerGoRect.anchorMax = Vector2.one;
        layerGoRect.offsetMin = Vector2.zero;
        layerGoRect.offsetMax = Vector2.zero;
        layerGoRect.localScale = Vector3.one;

        return layerGoRect;
    }

    public Sprite GetSprite(string spriteName)
    {
        // Loads a prefab GameObject from "NewUI/Sprites/" plus the name and reads the sprite of
        // its SpriteRenderer. A missing prefab or component throws instead of returning null.
        Sprite sp = Resources.Load<GameObject>(uiPath + spritePath + spriteName).GetComponent<SpriteRenderer>().sprite;
        return sp;
    }

    public Texture GetTexture(string texName)
    {
        // Unlike GetSprite, a missing texture yields null here, because Resources.Load returns
        // null when nothing is found.
        Texture tex = Resources.Load<Texture>(uiPath + texturePath + texName);
        return tex;
    }

    public void RegisterController(UIType type, UIController controller)
    {
        // The first registration for a type wins. Registering again only logs the enum name and
        // returns.
        if (uiControllerDic.ContainsKey(type))
        {

            Debug.Log("this ui has register: " + Enum.GetName(typeof(UIType), type));
            return;
        }

        uiControllerDic.Add(type, controller);
    }

    public UIController GetController(UIType type)
    {
        // An unregistered type gives null plus a log line, so callers must check the result.
        if (!uiControllerDic.ContainsKey(type))
        {
            Debug.Log(Enum.GetName(typeof(UIType), type) + " not register ");
            return null;
        }


        return uiControllerDic[type];
    }


    public ViewPresenter GetUI(UIType type)
    {
        // Caches the ViewPresenter component found on the prefab asset itself; nothing is
        // instantiated here. Later calls for the same type return the cached entry without
        // touching Resources.
        if (!uiViewDic.ContainsKey(type))
        {

            //ui 的resource路径需和枚举对应, resource只能读取ui prefab
            var obj = Resources.Load<GameObject>(uiPath + prefabPath  + Enum.GetName(typeof(UIType), type));
           
            // A missing prefab is not cached, so every later call for that type retries the load
            // and logs again.
            if (!obj)
            {
                Debug.Log(uiPath + prefabPath + Enum.GetName(typeof(UIType), type) + " no exist");

                return null;
            }

            uiViewDic.Add(type, obj.GetComponent<ViewPresenter>());

        }

        return uiViewDic[type];
    }

    /// <param name="args">params object[] 保留字段，只提供显示单一类别的 ui，不提供刷新</param>
    public void ShowUI(UIType type, Action callback = null, params object[] args)
    {
        // Acts only when a non-null controller is registered for the type. Otherwise it just logs
        // the type's name.
        if (uiControllerDic.ContainsKey(type) && uiControllerDic[type] != null)
        {
            // Example: with HomeView current, ShowUI(SearchView) sets SearchView's preUI to
            // HomeView and makes SearchView current, so a later BackUI returns to HomeView.
            // Showing the current screen again, or showing one while nothing is current, leaves
            // preUI unchanged.
            if (currentUI != UIType.None && currentUI != type) //把父view参数传出去
            {
                uiControllerDic[type].preUI = currentUI;
            }
            currentUI = type; //这构不能被每次点击都改变，需要记录父级界面

            // The callback and args are passed straight to the controller. This method neither
            // awaits nor inspects them.
            uiControllerDic[type].ShowView(callback, args);
            if (!uiViews.ContainsKey(type) && uiControllerDic[type].View != null)
            {
                // View is read only after ShowView has run; a screen whose prefab could not be
                // loaded has none (GetUI logged it). The first GameObject recorded for a type is
                // kept until DestroyUI removes it.
                uiViews.Add(type, uiControllerDic[type].View.gameObject);
            }
        }
        else
        {
            // An unregistered or null controller ends in this log, and currentUI stays unchanged.
            Debug.Log(Enum.GetName(typeof(UIType), type) + " not register ");
        }
    }

    /// <summary>
    /// 默认手动调用的刷新界面方法
    /// </summary>
    /// <param name="type"></param>
    public void Refresh(UIType type)
    {
        // Unregistered types are ignored silently, unlike ShowUI, which logs.
        if (!uiControllerDic.ContainsKey(type))
        {
            return;
        }
        // Refreshing any screen outside the Top layer first destroys every non-resident Top-layer
        // screen, so pop-ups do not survive a refresh of the screen beneath them. The controller
        // is then activated before Refresh runs.
        if (uiControllerDic[type].GetUIlayer() != UILayer.Top)
            DestoryAllTopUI();
        uiControllerDic[type].Active(true);
        uiControllerDic[type].Refresh();
    }


    /// <summary>
    /// 隐藏界面
    /// </summary>
    /// <param name="type"></param>
    public void HideUI(UIType type, Action callback = null)
    {
        if (!uiControllerDic.ContainsKey(type))
        {
            return;
        }
        // currentUI falls back to this screen's preUI only when the screen being hidden is the
        // current one. Hiding any other screen leaves the back chain alone.
        if (type == currentUI)
        {
            currentUI = uiControllerDic[type].preUI;
        }
        uiControllerDic[type].HideView(callback);
    }

    /// <summary>
    /// 销毁界面，释放prefab资源
    /// </summary>
    /// <param name="type"></param>
    public void DestroyUI(UIType type, Action callback = null)
    {
        // A missing or null controller is ignored. As in HideUI, currentUI steps back to preUI
        // only when the destroyed screen is the current one.
        if (!uiControllerDic.ContainsKey(type) || uiControllerDic[type] == null)
        {
            return;
        }
        if (type == currentUI)
        {
            currentUI = uiControllerDic[type].preUI;
        }

        //从view缓存集合中移除
        uiViews.Remove(type);

        // The uiViews entry is dropped before DestroyView runs, so a later ShowUI records the new
        // view GameObject.
        uiControllerDic[type].DestroyView(callback);
    }

    /// <summary>
    /// 移除ui控制器
    /// </summary>
    /// <param name="type"></param>
    public void RemoveUI(UIType type)
    {
        // Disposes the controller and drops both its view record and its registration. Afterwards
        // ShowUI logs the type as not registered until RegisterController is called for it again.
        if (!uiControllerDic.ContainsKey(type) || uiControllerDic[type] == null)
        {
            return;
        }
        uiControllerDic[type].Dispose();
        
        uiViews.Remove(type);
        uiControllerDic.Remove(type);
    }

    /// <summary>
    /// 激活加载过的ui
    /// </summary>
    /// <param name="type"></param>
    public void ActiveUI(UIType type, bool active)
    {
        // Toggles an already-loaded screen through its controller without changing currentUI or
        // preUI.
        if (!uiControllerDic.ContainsKey(type))
        {
            return;
        }

        uiControllerDic[type].Active(active);

    }

    /// <summary>
    /// Returns the manager's own dictionary, so a caller that edits it changes what
    /// IsNeedJudgeClose iterates.
    /// </summary>
    public Dictionary<UIType, GameObject> UIViews
    {
        get { return uiViews; }
    }

    /// <summary>
    /// 反激活全部ui，排除掉反非激活的加载ui
    /// </summary>
    /// <param name="enable"></param>
	public void EnableAllLoadUI(bool enable)
	{
		// Meant to be used in pairs. Calling it with true before any call with false finds an
		// empty list and does nothing.
		if (enable)
		{

			for (int i = 0; i < activeUI.Count; i++)
				ActiveUI(activeUI[i], enable);
			activeUI.Clear();
		}
		else
		{
			// Only controller methods are called during the walk and the dictionary itself is not
			// modified, so the enumerator stays valid.
			var iter = uiControllerDic.GetEnumerator();
			while(iter.MoveNext())
			{

				//除去设置白天时间界面
				if (iter.Current.Key == UIType.SetSunView)
					continue;
				// The Unity bool check treats a destroyed view as absent. Only screens whose view
				// is in the Show state are switched off and remembered for restoring.
				if (iter.Current.Value.View && iter.Current.Value.View.state==ViewPresenter.UIState.Show)
				{
					ActiveUI(iter.Current.Key, enable);
					activeUI.Add(iter.Current.Key);
				}
			}
		}
	}

    /// <summary>
    /// !!!回退到上一级view
    /// </summary>
	public void BackUI(params object[] args)
	{

        // Stops when nothing is current or the current controller is null, and again below when
        // the current screen has no recorded parent.
        if (currentUI == UIType.None || uiControllerDic[currentUI] == null)
            return;
        if (uiControllerDic[currentUI].preUI == UIType.None)
            return;

        // The parent type is read before DestroyUI runs, since DestroyUI already moves currentUI
        // to it.
        UIType temp = uiControllerDic[currentUI].preUI;

        // After this, currentUI equals the parent. The parent is shown again only if LoadedUI
        // reports that it is not already in the Show state, which avoids re-running its ShowView.
        DestroyUI(currentUI);

        //防止少量view无法及时切换current view而导致没有ui可显示的问题
        if (!LoadedUI(temp))
            ShowUI(temp, null, args);
	}


    /// <summary>
    /// 预加载的ui设置ui的深度，传入controller插入在children顺序的index
    /// </summary>
    public void SetUIDepth(UIType type, UIDepth depth = UIDepth.Forward, int insertIndex=0)
    {
        // Unregistered types are ignored. Depth and insertIndex are passed to the controller
        // unchanged, so index 0 means whatever SetDepth does with it.
        if (!uiControllerDic.ContainsKey(type)) return;
        uiControllerDic[type].SetDepth(depth, insertIndex);
    }

    /// <summary>
    /// 小户型设计从空场景进行设计时，预加载的界面除保留字段的界面全销毁
    /// </summary>
    public void DrawOrDecorate()
    {
        // Keys are collected during the walk and the screens are destroyed only after it finishes.
        // Every controller not marked Resident is destroyed.
        List<UIType> destroyUI = new List<UIType>();

        var iter =uiControllerDic.GetEnumerator();
        while (iter.MoveNext())
	    {
		    if (!iter.Current.Value.Resident)
                destroyUI.Add(iter.Current.Key);
            // DecorateSortView is hidden during the walk. If it is also non-resident, it is then
            // destroyed in the loop below.
            if (iter.Current.Key == UIType.DecorateSortView)
                HideUI(iter.Current.Key);
	    }
        for (int i = 0; i < destroyUI.Count; i++)
        {
            DestroyUI(destroyUI[i]);
        }
    }

    /// <summary>
    /// 隐藏除保留字段外的全部不需引导的ui
    /// </summary>
    public void HideAllNotIncluded()
    {
        // Despite the list's name, the non-resident Forward-layer screens it collects are only
        // hidden, never destroyed.
        List<UIType> destoryUI = new List<UIType>();

        var iter = uiControllerDic.GetEnumerator();
        while (iter.MoveNext())
        {
            if (!iter.Current.Value.Resident && iter.Current.Value.GetUIlayer()==UILayer.Forward)
                destoryUI.Add(iter.Current.Key);
        }
        for (int i = 0; i < destoryUI.Count; i++)
        {
            HideUI(destoryUI[i]);
        }
    }

    /// <summary>
    /// 销毁全部top层的ui
    /// </summary>
    public void DestoryAllTopUI()
    {
        // Only non-resident controllers on the Top layer are collected, and each is then passed to
        // DestroyUI.
        List<UIType> destoryUI = new List<UIType>();

       var iter = uiControllerDic.GetEnumerator();
       while (iter.MoveNext())
       {
           if (!iter.Current.Value.Resident && iter.Current.Value.GetUIlayer()==UILayer.Top)
               destoryUI.Add(iter.Current.Key);
       }
        for (int i = 0; i < destoryUI.Count; i++)
        {
            DestroyUI(destoryUI[i]);
        }
    }

    public void IsNeedJudgeClose(Action action)
    {
        // Walks only the screens recorded by ShowUI and not yet destroyed or removed.
        var iter =uiViews.GetEnumerator();
        while (iter.MoveNext())
        {
            // The first recorded screen whose controller has IsJudgeClose set takes over. The
            // action then runs only if that controller invokes the wrapper it is given, and any
            // other flagged screens are not consulted.
            if (uiControllerDic[iter.Current.Key].IsJudgeClose)
            {
                uiControllerDic[iter.Current.Key].NeedJudgeView(() =>
                {
                    action();
                });
                return;
            }
        }
        // Reached only when no recorded screen asks for a close check, so the action runs
        // immediately.
        action();
    }

    //遮罩vr中的ui
    public void VRUIMask(bool mask)
    {
        // The mask is found by name, so it is created once under uiBack and reused on every later
        // call. It carries an Empty2Raycast component.
        Transform selfGo = uiBack.Find("vruiMask");
        if (!selfGo) //generate a mask
        {
            RectTransform maskRect = (new GameObject("vruiMask", typeof(RectTransform))).GetComponent<RectTransform>();
            maskRect.SetParent(uiBack, false);
            maskRect.SetAsFirstSibling();
            maskRect.anchorMin = Vector2.zero;
            maskRect.anchorMax = Vector2.one;
            maskRect.offsetMin = Vector2.zero;
            maskRect.offsetMax = Vector2.zero;
            maskRect.localScale = Vector3.one;
            maskRect.gameObject.AddComponent<Empty2Raycast>();
            selfGo = maskRect;
        }
        // As first sibling, the mask sits behind every other child of uiBack, including RoomName
        // and ChiCun.
        if (mask)
        {
            selfGo.gameObject.SetActive(true);
            selfGo.SetAsFirstSibling();
        }
        else
        {
            selfGo.gameObject.SetActive(false);
        }
    }

    //使用过新功能于2018/05/29,适用于加载界面时弹出窗口需要最后遮罩可对新打开的界面进行置顶操作(但前提是新弹出的窗口知道最后会被隐藏否则一样会被最后的遮罩所隐藏)
    public void UIMask(bool mask)
    {
        // The mask lives directly under uiRoot, not inside a layer, so as last sibling it renders
        // above Back, Middle, Forward and Top alike.
        Transform selfGo = uiRoot.Find("uiMask");
        if (!selfGo) //generate a mask
        {
            RectTransform maskRect = (new GameObject("uiMask", typeof(RectTransform))).GetComponent<RectTransform>();
            maskRect.SetParent(uiRoot, false);
            maskRect.SetAsLastSibling();
            maskRect.anchorMin = Vector2.zero;
            maskRect.anchorMax = Vector2.one;
            maskRect.offsetMin = Vector2.zero;
            maskRect.offsetMax = Vector2.zero;
            maskRect.localScale = Vector3.one;
            maskRect.gameObject.AddComponent<Empty2Raycast>();
            selfGo = maskRect;
        }
        // Each enable moves the mask to the end again, so anything added to uiRoot after this call
        // ends up above the mask.
        if (mask)
        {
            selfGo.gameObject.SetActive(true);
            selfGo.SetAsLastSibling();
        }
        else
        {
            selfGo.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 判断某个页面是否显示
    /// </summary>
    /// <param name="type"></param>
    public bool LoadedUI(UIType type)
    {
        // True only for a registered controller whose view exists and reports the Show state. A
        // hidden or animating view returns false.
        return uiControllerDic.ContainsKey(type) &&
              uiControllerDic[type].View != null &&
              uiControllerDic[type].View.state == ViewPresenter.UIState.Show;
    }

    public bool IsHideUI(UIType type)
    {
        // The counterpart of LoadedUI: true only when the view exists and reports the Hide state.
        // A screen never loaded is neither shown nor hidden.
        return uiControllerDic.ContainsKey(type) &&
           uiControllerDic[type].View != null &&
           uiControllerDic[type].View.state == ViewPresenter.UIState.Hide;
    }


    /// <summary>
    /// 处于动画过度中
    /// </summary>
    /// <returns></returns>
    public bool UIAnimation()
    {
        // Scans every registered controller and returns true at the first view that reports the
        // Animation state. Controllers without a view are skipped.
        var iter = uiControllerDic.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.View &&
                iter.Current.Value.View.state == ViewPresenter.UIState.Animation)
            {
                return true;
            }
        }
        return false;
    }
}
