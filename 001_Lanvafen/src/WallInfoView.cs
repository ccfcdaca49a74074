/*
 * Finds the wall popup's controls by child path under this transform when the component wakes. It
 * then fills them from MyCursor.Instance so the popup opens showing the current width, line state,
 * align and orthographic settings.
 */
using UnityEngine.UI;

/// <summary>
/// 绘制墙弹出框
/// </summary>
public class WallInfoView : ViewPresenter
{
    public Toggle inner;
    public Toggle middle;

    public Button size120;
    public Button size180;
    public Button size240;
    public InputField sizeInput;

    public Toggle align;
    public Toggle orthogonal;

    protected override void WhenAwake()
    {
        base.WhenAwake();

        // Each path must match the child hierarchy, because transform.Find returns null for a
        // missing path and the GetComponent call on it then throws.
        inner = transform.Find("ToggleGroup/Inner").GetComponent<Toggle>();
        middle = transform.Find("ToggleGroup/Middle").GetComponent<Toggle>();

        size120 = transform.Find("SizeContent/Size120").GetComponent<Button>();
        size180 = transform.Find("SizeContent/Size180").GetComponent<Button>();
        size240 = transform.Find("SizeContent/Size240").GetComponent<Button>();
        sizeInput = transform.Find("SizeInput").GetComponent<InputField>();
        sizeInput.text = MyCursor.Instance.Width.ToString();

        align = transform.Find("Align").GetComponent<Toggle>();
        orthogonal = transform.Find("Orthogonal").GetComponent<Toggle>();
        
        // Switches on the toggle for the current line state and gives its label the orange
        // highlight and the other label grey. Any other LineState leaves both toggles and colours
        // as they were.
        if (MyCursor.Instance.LineState == LineState.Inner)
        {
            inner.isOn = true;
            inner.GetComponentInChildren<UnityEngine.UI.Text>().color = new UnityEngine.Color(250.0f / 255, 140.0f / 255, 19.0f / 255);
            middle.GetComponentInChildren<UnityEngine.UI.Text>().color = new UnityEngine.Color(0.6f, 0.6f, 0.6f);
        }
        else if (MyCursor.Instance.LineState == LineState.Mid)
        {
            middle.isOn = true;
            middle.GetComponentInChildren<UnityEngine.UI.Text>().color = new UnityEngine.Color(250.0f / 255, 140.0f / 255, 19.0f / 255);
            inner.GetComponentInChildren<UnityEngine.UI.Text>().color = new UnityEngine.Color(0.6f, 0.6f, 0.6f);
        }

        align.isOn = MyCursor.Instance.Align;
        orthogonal.isOn = MyCursor.Instance.Orthographic;
    }
}
