/// <summary>
/// Light management panel (灯光管理): the plan's lights as a list, shown inside PictureAdjustView.
/// Callers reach it whether or not its view is loaded, so every member copes with no view.
/// </summary>
public class LightManageController : UIController
{
    public LightManageController() : base(UIType.LightManageView, UILayer.Back, UIDepth.Forward) { }

    /// <summary>
    /// True while a light item is being dragged out of the list.
    /// </summary>
    public bool IsMove
    {
        get { return view != null && (view as LightManageView).isMove; }
    }

    /// <summary>
    /// True while the pointer is over the panel.
    /// </summary>
    public bool IsEnter
    {
        get { return view != null && (view as LightManageView).isEnter; }
    }

    /// <summary>
    /// Sets the list toggle of light id without echoing the change back to the scene.
    /// </summary>
    public void ChangeToggleIson(string id, bool isOn)
    {
        if (view != null)
        {
            (view as LightManageView).ChangeToggleIson(id, isOn);
        }
    }

    /// <summary>
    /// Switches the camera to the light view.
    /// </summary>
    public void OpenLightView()
    {
        if (view != null)
        {
            (view as LightManageView).ShowLightView();
        }
    }

    /// <summary>
    /// Fills the list from the current plan and listens for light changes.
    /// </summary>
    public void OnInitEnable()
    {
        if (view != null)
        {
            (view as LightManageView).OnInitEnable();
        }
    }

    /// <summary>
    /// Empties the list, stops listening and leaves the light view.
    /// </summary>
    public void OnInitDisable()
    {
        if (view != null)
        {
            (view as LightManageView).OnInitDisable();
        }
    }
}
