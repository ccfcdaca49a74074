/*
 * A view for the CAD preview panel. WhenAwake finds its buttons, dropdown and layer scroll view by
 * path under ToolPanel and stores them in public fields that are hidden from the inspector.
 * CADPreviewController reads these fields to wire up its handlers and to build the layer list.
 */
using UnityEngine;
using UnityEngine.UI;

public class CADPreview : ViewPresenter
{
    [HideInInspector]
    public Dropdown dropdown;

    [HideInInspector]
    public Toggle toggle;

    [HideInInspector]
    public ScrollRect scrollrect;

    [HideInInspector]
    public Button openDXFFileButton;

    [HideInInspector]
    public Button convertEncodingButton;

    [HideInInspector]
    public Button importLayerDataButton;

    [HideInInspector]
    public Button closeViewButton;

    [HideInInspector]
    public Button layerButton;

    [HideInInspector]
    public Button getWallDataButton;

    protected override void WhenAwake()
    {
        openDXFFileButton = transform.Find("ToolPanel/OpenDXFButton").GetComponent<Button>();
        convertEncodingButton = transform.Find("ToolPanel/ConvertEncodingButton").GetComponent<Button>();
        importLayerDataButton = transform.Find("ToolPanel/ImportLayerDataButton").GetComponent<Button>();
        layerButton = transform.Find("ToolPanel/LayerButton").GetComponent<Button>();
        closeViewButton = transform.Find("ToolPanel/CloseButton").GetComponent<Button>();
        getWallDataButton = transform.Find("ToolPanel/GetWallDataButton").GetComponent<Button>();
        dropdown = transform.Find("ToolPanel/Dropdown").GetComponent<Dropdown>();
        // This is a prefab loaded from Resources, not a child of the panel. LayerShow clones it
        // once per layer.
        toggle = Resources.Load<Toggle>("CAD/Toggle");
        // The layer scroll view sits under the layer button. Its content holds the generated
        // toggles.
        scrollrect = transform.Find("ToolPanel/LayerButton/ScrollView").GetComponent<ScrollRect>();
    }
}
