/*
 * Holds the material settings panel's widget references and the three menu colors that
 * MatSettingController applies. WhenAwake finds the widgets by fixed child paths. Showing the
 * panel first asks the controller to reselect the material-parameters tab. Each frame, Update
 * shows or hides the up and down scroll buttons by comparing the grid's anchored position and
 * height with its viewport.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MatSettingView : ViewPresenter
{
    public Button primaryBtn;
    public Button seniorBtn;

    public Transform grid;
    public Transform mat;

    public Button matInfoBtn;
    public Button elementBtn;
    public Button matLibraryBtn;

    public Transform togglePanel;


    public Button[] btnList;
    public Button[] matToggles;

    public Image matInfoImage;
    public Image elementImage;
    public Image matLibraryImage;
    public Text matInfoText;
    public Text elementText;
    public Text matLibraryText;
    public Transform materialList;

    public Button upBtn;
    public Button downBtn;

    /// <summary>
    /// Highlight background for the active menu tab. imageOldColor has zero alpha, so inactive tabs
    /// show no background; textColor marks the active labels.
    /// </summary>
    public Color imageColor = new Color32(34, 34, 34, 255);
    public Color imageOldColor = new Color32(67, 70, 79, 0);
    public Color textColor = new Color32(230, 135, 10, 255);

    protected override void WhenAwake()
    {
        primaryBtn = transform.Find("TogglePanel/PrimaryBtn").GetComponent<Button>();
        seniorBtn = transform.Find("TogglePanel/SeniorBtn").GetComponent<Button>();
        matInfoBtn = transform.Find("MatToggle/MatInfoBtn").GetComponent<Button>();
        elementBtn = transform.Find("MatToggle/ElementBtn").GetComponent<Button>();
        matLibraryBtn = transform.Find("MatToggle/MatLibraryBtn").GetComponent<Button>();
        grid = transform.Find("MaterialList/Grid");
        // Collects every Button under TogglePanel, which ChangeSelectColor loops over.
        btnList = transform.Find("TogglePanel").GetComponentsInChildren<Button>();
        matToggles = transform.Find("MatToggle").GetComponentsInChildren<Button>();
        upBtn = transform.Find("UpBtn").GetComponent<Button>();
        downBtn = transform.Find("DownBtn").GetComponent<Button>();

        // The per-material template lives under Templates rather than the grid, so it is not one
        // of the grid's children.
        mat = transform.Find("Templates/mat_0");
        togglePanel = transform.Find("TogglePanel");
        materialList = transform.Find("MaterialList");
        matInfoImage = matInfoBtn.GetComponent<Image>();
        elementImage = elementBtn.GetComponent<Image>();
        matLibraryImage = matLibraryBtn.GetComponent<Image>();
        matInfoText = matInfoBtn.GetComponentInChildren<Text>();
        elementText = elementBtn.GetComponentInChildren<Text>();
        matLibraryText = matLibraryBtn.GetComponentInChildren<Text>();
    }
    public void Start()
    {
        // In Model render mode the dynamic-element tab is hidden.
        if (Singleton<UploadModelManager>.Instance.renderType == RenderType.Model)
        {
            elementBtn.gameObject.SetActive(false);
        }
    }
    public override void Show(System.Action callback = null)
    {
        (UIManager.Instance.GetController(UIType.MatSettingView) as MatSettingController).InitSelectToggle();
        base.Show(callback);
    }
    void Update()
    {
        // The up button shows only once the grid has scrolled past 0.1.
        if ((grid as RectTransform).anchoredPosition.y <= 0.1)
            upBtn.gameObject.SetActive(false);
        else
            upBtn.gameObject.SetActive(true);

        // The down button is updated only when the grid is taller than its viewport; otherwise it
        // keeps its last state. It hides within 10 of the bottom. Example: a grid of 1200 in a
        // viewport of 400 hides it at y 790 or more.
        if ((grid as RectTransform).sizeDelta.y - (grid.parent as RectTransform).sizeDelta.y > 0)
        {
            if ((grid as RectTransform).anchoredPosition.y >= (grid as RectTransform).sizeDelta.y - (grid.parent as RectTransform).sizeDelta.y - 10)
                downBtn.gameObject.SetActive(false);
            else
                downBtn.gameObject.SetActive(true);
        }
    }
}
