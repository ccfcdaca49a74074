using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the custom outline editor (moulding and custom ceiling profiles). CustonDrawLineManager
/// lives on this view's object and draws its vertices in the local space of canvas.
/// </summary>
public class CustonDrawLineView : ViewPresenter
{
    /// <summary>
    /// The drawing area. Vertices, the snap guide and the edge panel are its children.
    /// </summary>
    [HideInInspector]
    public GameObject canvas;

    /// <summary>
    /// Ceiling marker shown over the first edge once it exists.
    /// </summary>
    [HideInInspector]
    public GameObject ceilingRawImage;

    /// <summary>
    /// Guide line shown while a vertex snaps to another one.
    /// </summary>
    [HideInInspector]
    public GameObject adsorLine;

    /// <summary>
    /// Panel beside a hovered edge, holding the insert-vertex and curve buttons.
    /// </summary>
    [HideInInspector]
    public RectTransform editEdgePanel;

    [HideInInspector]
    public Button insertPointButton;

    [HideInInspector]
    public Button turnCurveButton;

    [HideInInspector]
    public Toggle addControllerToggle;

    [HideInInspector]
    public Toggle adsorbToggle;

    [HideInInspector]
    public Toggle orthogonalityToggle;

    [HideInInspector]
    public Button saveButton;

    [HideInInspector]
    public Button closeButton;

    protected override void WhenAwake()
    {
        // Children are found by fixed paths, as in the other screens.
        canvas = transform.Find("Canvas").gameObject;
        ceilingRawImage = transform.Find("Canvas/CeilingRawImage").gameObject;
        adsorLine = transform.Find("Canvas/AdsorLine").gameObject;
        editEdgePanel = transform.Find("Canvas/EditEdgePanel").GetComponent<RectTransform>();
        insertPointButton = transform.Find("Canvas/EditEdgePanel/InsertPointButton").GetComponent<Button>();
        turnCurveButton = transform.Find("Canvas/EditEdgePanel/TurnCurveButton").GetComponent<Button>();
        addControllerToggle = transform.Find("ToolPanel/AddControllerToggle").GetComponent<Toggle>();
        adsorbToggle = transform.Find("ToolPanel/AdsorbToggle").GetComponent<Toggle>();
        orthogonalityToggle = transform.Find("ToolPanel/OrthogonalityToggle").GetComponent<Toggle>();
        saveButton = transform.Find("ToolPanel/SaveButton").GetComponent<Button>();
        closeButton = transform.Find("ToolPanel/CloseButton").GetComponent<Button>();

        // Nothing is drawn yet: the marker, the guide and the edge panel appear on demand.
        ceilingRawImage.SetActive(false);
        adsorLine.SetActive(false);
        editEdgePanel.gameObject.SetActive(false);
    }
}
