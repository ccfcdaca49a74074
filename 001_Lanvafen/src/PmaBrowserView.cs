/*
 * A preview window that finds its child controls by name and fits its image to a 16:9 box.
 * WhenAwake starts the panel fully transparent and looks up controls under PreviewPanel,
 * QrCodePanel and FunctionPanel, so lookup replaces those public fields. WhenStart then sizes the
 * RawImage from the UI root. WhenDestroy turns the camera's panorama view off before the base
 * teardown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PmaBrowserView : ViewPresenter
{
    public Transform previewPanel;
    public Button close;
    public Button uploadBtn;
    public Button downloadBtn;
    public RawImage rawImage;
    public Transform functionPanel;
    public InputField descript;
    public Button setCoverBtn;
    public Button deleteBtn;
    public Transform qrCodePanel;
    public RawImage qrCode;
    public Button openUrlBtn;
    public Button sendMessageBtn;

    //分享
    public Text roomNameTxt;
    public Toggle shareToggle;

    /// <summary>
    /// 初始化函数，唤醒获取 一些自己生成的物体资源的
    /// </summary>
    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0f; // 完全透明
        previewPanel = transform.Find("PreviewPanel");
        // Find returns null for a missing child, and GetComponent on that null throws, so these
        // names must match the hierarchy.
        close = previewPanel.Find("Close").GetComponent<Button>();
        uploadBtn = previewPanel.Find("UploadBtn").GetComponent<Button>();
        rawImage = previewPanel.Find("RawImage").GetComponent<RawImage>();
        qrCodePanel = previewPanel.transform.Find("QrCodePanel");
        qrCode = qrCodePanel.Find("QrCode").GetComponent<RawImage>();
        openUrlBtn = qrCodePanel.Find("OpenUrlBtn").GetComponent<Button>();
        sendMessageBtn = qrCodePanel.Find("SendMessageBtn").GetComponent<Button>();

        functionPanel = previewPanel.Find("FunctionPanel");
        downloadBtn = functionPanel.Find("DownloadBtn").GetComponent<Button>();
        setCoverBtn = functionPanel.Find("SetCoverBtn").GetComponent<Button>();
        deleteBtn = functionPanel.Find("DeleteBtn").GetComponent<Button>();
        roomNameTxt = functionPanel.Find("RoomNameTxt").GetComponent<Text>();
        shareToggle = functionPanel.Find("ShareToggle").GetComponent<Toggle>();
    }

    protected override void WhenStart()
    {
        var rawImageRT = rawImage.GetComponent<RectTransform>();
        var uiRoot = UIManager.Instance.uiRoot;

        var rate = uiRoot.sizeDelta.x / uiRoot.sizeDelta.y;

        // The image keeps 16:9 and always covers the root. A root narrower than 16:9, such as
        // 1600x1200, uses its full height and gives 2133.3x1200. A wider root, such as 2400x1000,
        // uses its full width and gives 2400x1350.
        if (rate <= (16f / 9))
        {
            rawImageRT.sizeDelta = new Vector2(uiRoot.sizeDelta.y * 16 / 9, uiRoot.sizeDelta.y);
        }
        else
        {
            rawImageRT.sizeDelta = new Vector2(uiRoot.sizeDelta.x, uiRoot.sizeDelta.x * 9f / 16f);
        }
    }

    protected override void WhenDestroy()
    {
        CameraControl.Instance.OpenPanoramaView(false);
        base.WhenDestroy();
    }
}
