using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Base of every screen controller. A controller is registered once with UIManager and owns at most
/// one instance of its view: showing loads the prefab named after its UIType through
/// UIManager.GetUI, instantiates it under the layer root that matches its UILayer, places it by its
/// UIDepth and calls SetView so the subclass can bind the view's widgets.
/// </summary>
public class UIController
{
    public UIType uiType;
    public UIDepth uiDepth;
    protected UILayer uiLayer;
    /// <summary>
    /// The screen that was current when this one was shown; BackUI returns to it.
    /// </summary>
    public UIType preUI = UIType.None;
    /// <summary>
    /// Resident screens survive DrawOrDecorate, HideAllNotIncluded and DestoryAllTopUI.
    /// </summary>
    public bool resident;
    /// <summary>
    /// When set, leaving the screen goes through NeedJudgeView so the user can confirm.
    /// </summary>
    public bool isJudgeClose;
    protected ViewPresenter view;

    public UIController(UIType type, UILayer layer, UIDepth depth)
    {
        uiType = type;
        uiLayer = layer;
        uiDepth = depth;
    }

    public ViewPresenter View
    {
        get { return view; }
    }

    public bool Resident
    {
        get { return resident; }
    }

    public bool IsJudgeClose
    {
        get { return isJudgeClose; }
    }

    public UILayer GetUIlayer()
    {
        return uiLayer;
    }

    /// <summary>
    /// Creates the view on first use, places it again by its depth, hands the arguments to
    /// PassValue and plays the view's show; the callback runs when the show has finished. With no
    /// prefab for this screen nothing is shown and the callback is not called. A hidden view is
    /// active again before PassValue, so that what PassValue builds under it wakes as it is made.
    /// </summary>
    public virtual void ShowView(Action callback, params object[] args)
    {
        if (!view)
        {
            CreateView();
            if (!view)
            {
                return;
            }
        }
        else
        {
            SetDepth(uiDepth);
            view.gameObject.SetActive(true);
        }
        PassValue(args);
        view.Show(callback);
    }

    /// <summary>
    /// Plays the view's hide; the view stays loaded. With no view the callback runs at once.
    /// </summary>
    public virtual void HideView(Action callback = null)
    {
        if (view)
        {
            view.Hide(callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Destroys the view object; the next ShowView builds it again and runs SetView again. When
    /// this is the current screen, the screen it was shown from becomes current again.
    /// </summary>
    public virtual void DestroyView(Action callback = null)
    {
        if (view)
        {
            Object.Destroy(view.gameObject);
        }
        view = null;
        UIManager manager = Singleton<UIManager>.Instance;
        if (manager.currentUI == uiType)
        {
            manager.currentUI = preUI;
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Asked before the screen is left when isJudgeClose is set. A screen with nothing to confirm
    /// lets the caller go on at once.
    /// </summary>
    public virtual void NeedJudgeView(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Receives the arguments given to UIManager.ShowUI, after the view exists. Screens that take
    /// values override it; the base takes none.
    /// </summary>
    public virtual void PassValue(params object[] args)
    {
    }

    /// <summary>
    /// Binds the view's widgets; called once each time the view object is created.
    /// </summary>
    protected virtual void SetView()
    {
    }

    /// <summary>
    /// Refreshes the screen's content on request (UIManager.Refresh); the base has nothing to
    /// reload.
    /// </summary>
    public virtual void Refresh()
    {
    }

    /// <summary>
    /// Loads the prefab for this screen and instantiates it under its layer; its texts are put into
    /// the current language, SetView runs on the new view, then its feature locks and guide tips.
    /// </summary>
    public void CreateView()
    {
        if (view)
        {
            return;
        }
        ViewPresenter prefab = Singleton<UIManager>.Instance.GetUI(uiType);
        if (!prefab)
        {
            return;
        }
        view = Object.Instantiate(prefab, GetLayerParent(), false);
        // Translated before SetView, so texts the screen sets itself are not overwritten.
        LanguageHelper.ChangeLauguage(view.transform, null);
        SetDepth(uiDepth);
        SetView();
        // The view is open: paid entries its workspace lacks are locked, and its guide tips anchored.
        FeaturePermissionHelper.InitFeaturePermission(view.transform);
        GuideTipsBoxManager.Init(view.transform);
    }

    /// <summary>
    /// Places the view among its layer's children: Back first, Middle in the middle, Forward and
    /// LastDepth last, Insert at insertIndex. None leaves it where it is. The depth is kept for
    /// later shows.
    /// </summary>
    public void SetDepth(UIDepth depth, int insertIndex = 0)
    {
        if (depth == UIDepth.None)
        {
            return;
        }
        uiDepth = depth;
        if (!view)
        {
            return;
        }
        Transform trans = view.transform;
        switch (depth)
        {
            case UIDepth.Back:
                trans.SetAsFirstSibling();
                break;
            case UIDepth.Middle:
                trans.SetSiblingIndex(trans.parent != null ? trans.parent.childCount / 2 : 0);
                break;
            case UIDepth.Insert:
                trans.SetSiblingIndex(insertIndex);
                break;
            case UIDepth.Forward:
            case UIDepth.LastDepth:
                trans.SetAsLastSibling();
                break;
        }
    }

    /// <summary>
    /// Switches a loaded view on or off without playing its tweens; its state follows.
    /// </summary>
    public void Active(bool active)
    {
        if (!view)
        {
            return;
        }
        view.gameObject.SetActive(active);
        view.state = active ? ViewPresenter.UIState.Show : ViewPresenter.UIState.Hide;
    }

    /// <summary>
    /// Releases the view before the controller is removed from UIManager.
    /// </summary>
    public virtual void Dispose()
    {
        if (view)
        {
            DestroyView();
        }
        view = null;
        preUI = UIType.None;
    }

    private Transform GetLayerParent()
    {
        UIManager manager = Singleton<UIManager>.Instance;
        switch (uiLayer)
        {
            case UILayer.Back:
                return manager.uiBack;
            case UILayer.Middle:
                return manager.uiMiddle;
            case UILayer.Forward:
                return manager.uiForward;
            case UILayer.Top:
                return manager.uiTop;
            default:
                return manager.uiRoot;
        }
    }

    protected static T Instantiate<T>(T original) where T : Object
    {
        return Object.Instantiate(original);
    }

    protected static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return Object.Instantiate(original, parent);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }

    protected static void DestroyImmediate(Object obj)
    {
        Object.DestroyImmediate(obj);
    }
}
