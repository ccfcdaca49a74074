/*
 * Holds the capture editor's widgets and sizes its picture. At wake the view is made fully
 * transparent, and the function and QR-code panel children are looked up by fixed names under the
 * capture image, replacing whatever those fields held. At start the capture image is sized to the
 * largest 16:9 box that fits the UI root. Hiding fades the view out over 0.4 s, and destroying it
 * destroys the texture it shows.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CaptureEditorView : ViewPresenter
{
    public RawImageView capture;
    public ButtonView share;
    public Button download;
    public ButtonView save;
    public ButtonView giveup;
    public InputField descript;
    public Button close;
    public Transform functionPanel;
    public Button setCoverBtn;
    public Button deleteBtn;
    public Transform qrCodePanel;
    public RawImage qrCode;
    public Button openUrlBtn;
    public Button sendMessageBtn;
    public Text roomNameTxt;
    public Toggle shareToggle;
    protected override void WhenAwake()
    {
        // Stays invisible until the controller fades it in, which happens once the model reports
        // the stored picture.
        ViewGroup.alpha = 0f;
        functionPanel = capture.transform.Find("FunctionPanel");
        setCoverBtn = functionPanel.Find("SetCoverBtn").GetComponent<Button>();
        deleteBtn = functionPanel.Find("DeleteBtn").GetComponent<Button>();
        roomNameTxt = functionPanel.Find("RoomNameTxt").GetComponent<Text>();
        shareToggle = functionPanel.Find("ShareToggle").GetComponent<Toggle>();
        qrCodePanel = capture.transform.Find("QrCodePanel");
        qrCode = qrCodePanel.transform.Find("QrCode").GetComponent<RawImage>();
        openUrlBtn = qrCodePanel.transform.Find("OpenUrlBtn").GetComponent<Button>();
        sendMessageBtn = qrCodePanel.transform.Find("SendMessageBtn").GetComponent<Button>();
    }
    protected override void WhenStart()
    {

        RectTransform capturRecTrans = capture.GetComponent<RectTransform>();
        float radio = Singleton<UIManager>.Instance.uiRoot.sizeDelta.x / Singleton<UIManager>.Instance.uiRoot.sizeDelta.y;
        // 1.7777778 is 16/9. A 1920x1200 root (ratio 1.6) keeps the full width and gives
        // 1920x1080; a 2560x1080 root (about 2.37) keeps the full height and also gives 1920x1080.
        if (radio <= 1.7777778f)
        {
            capturRecTrans.sizeDelta = new Vector2(Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, 9f * Singleton<UIManager>.Instance.uiRoot.sizeDelta.x / 16f);

        }
        else
        {
            capturRecTrans.sizeDelta = new Vector2(16f * Singleton<UIManager>.Instance.uiRoot.sizeDelta.y / 9f, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y);
        }
    }
    public override void Show(System.Action callback = null)
    {
        base.Show(callback);
    }
    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0f, 0.4f);
        base.Hide(callback);
    }
    private void OnDestroy()
    {
        // The texture is destroyed only if one was set and it is still alive.
        if (capture.RawImageTexture)
        {
            DestroyImmediate(capture.RawImageTexture);
        }
    }
}
