/*
 * Declares the screenshot panel's widgets under a child named RenderingPanel: a close button, six
 * color toggles, and the preservationBtn and LocalUpload buttons. WhenAwake finds each one by
 * fixed hierarchy path and fills the public fields, overwriting any inspector assignment. A path
 * that no longer exists makes Find return null, and the GetComponent call on it then throws. No
 * listeners are attached here.
 */
using DG.Tweening;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ScreenShotView : ViewPresenter
{
    public Transform renderingPanel;

    public Button closeBtn;

    public Toggle grayTg;
    public Toggle greenTg;
    public Toggle yellowTg;
    public Toggle orangeTg;
    public Toggle pinkTg;
    public Toggle redTg;

    public Button preservationBtn;
    public Button localUploadBtn;

    /// <summary>
    /// Toggle-state colors: white, and an orange whose channels are 0–255 values divided by 255.
    /// </summary>
    public Color NormalColor = new Color(1, 1, 1);
    public Color SelectColor = new Color(1, 141 / 255f, 19 / 255f);
    protected override void WhenAwake()
    {
        renderingPanel = transform.Find("RenderingPanel");

        closeBtn = renderingPanel.Find("CloseBtn").GetComponent<Button>();
        grayTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/GrayTg").GetComponent<Toggle>();
        greenTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/GreenTg").GetComponent<Toggle>();
        yellowTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/YellowTg").GetComponent<Toggle>();
        orangeTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/OrangeTg").GetComponent<Toggle>();
        pinkTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/PinkTg").GetComponent<Toggle>();
        redTg = renderingPanel.Find("ChangeColorBg/ColorToggleGroup/RedTg").GetComponent<Toggle>();
        preservationBtn = renderingPanel.Find("preservationBtn").GetComponent<Button>();
        localUploadBtn = renderingPanel.Find("LocalUpload").GetComponent<Button>();
    }
}
