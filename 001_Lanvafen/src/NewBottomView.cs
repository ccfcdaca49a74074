using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of NewBottomController (新底部菜单栏): the bottom bar with the 2D/3D switch and the light
/// manager toggle.
/// </summary>
public class NewBottomView : ViewPresenter
{
    public Toggle lightsToggle;
    /// <summary>
    /// Entries that only make sense in the 3D views (lights among them).
    /// </summary>
    public GameObject[] only3D;
    /// <summary>
    /// Entries that only make sense in the 2D layout view.
    /// </summary>
    public GameObject[] only2D;

    private bool view3D;

    /// <summary>
    /// Whether a 3D view is current; the bar is refreshed on change.
    /// </summary>
    public bool is3DView
    {
        get { return view3D; }
        set
        {
            view3D = value;
            RefreshUI();
        }
    }

    /// <summary>
    /// Shows the entries of the current view kind; leaving 3D switches the light manager off.
    /// </summary>
    public void RefreshUI()
    {
        if (only3D != null)
        {
            foreach (GameObject go in only3D)
            {
                go.SetActive(view3D);
            }
        }
        if (only2D != null)
        {
            foreach (GameObject go in only2D)
            {
                go.SetActive(!view3D);
            }
        }
        if (!view3D && lightsToggle != null)
        {
            lightsToggle.isOn = false;
        }
    }
}
