using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of CeilingOperationController (天花操控界面): the tool bar (return, undo/redo, save, show
/// all, ruler, camera projection), the drawing tools, the type tabs, and the list of ceiling
/// templates dragged into the scene.
/// </summary>
public class CeilingOperationView : ViewPresenter
{
    public Button returnBtn;
    public Button reDoBtn;
    public Button unDoBtn;
    public Button saveBtn;
    public Button allshowBtn;
    public Button rulerBtn;
    public Button OrthographicBtn;
    public Button PerspectiveBtn;
    public Button openCustonDrawLineViewBtn;

    public Toggle lineTg;
    public Toggle squareTg;
    public Toggle circleTg;
    public Toggle ceilingTg;
    public Toggle materialTg;

    public GameObject ceilingAbilityPanel;
    public GameObject operationPanel;
    public GameObject materialAbilityPanel;
    /// <summary>
    /// Panel offering to open the custom line editor on the selected area.
    /// </summary>
    public GameObject addCustonCeilling;
    public RectTransform ceilingOperationPanelRectTransform;
    /// <summary>
    /// Template of one ceiling template entry, and the list it is copied into.
    /// </summary>
    public GameObject toggleItem;
    public RectTransform ceilingTemPanelRectTransform;

    public DragPanel dragPanel;

    /// <summary>
    /// Deselects the current drawing tool; the view calls it on a right click.
    /// </summary>
    public Action<bool> OnDeSelectLoftingTypeTg;

    /// <summary>
    /// Icon of a ceiling template, from Resources/Textures/Ceiling; null when there is none.
    /// </summary>
    public Sprite LoadSprite(string name)
    {
        Sprite sprite = Resources.Load<Sprite>("Textures/Ceiling/" + name);
        if (sprite == null)
        {
            Debug.Log("没有此图片: " + name);
        }
        return sprite;
    }

    private void Update()
    {
        // The template picture follows the pointer until it is dropped, as in the model tool.
        if (dragPanel != null)
        {
            dragPanel.Update();
        }
        // A right click drops the drawing tool in use, as in the other drawing screens.
        if (Input.GetMouseButtonDown(1) && OnDeSelectLoftingTypeTg != null)
        {
            OnDeSelectLoftingTypeTg(true);
        }
    }
}
