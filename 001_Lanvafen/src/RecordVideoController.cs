/// <summary>
/// Video recording panel (录制视频).
/// </summary>
public class RecordVideoController : UIController
{
    public RecordVideoController() : base(UIType.RecordVideoView, UILayer.Back, UIDepth.Forward) { }

    protected override void SetView()
    {
        (view as RecordVideoView).returnBtn.onClick.AddListener(ReturnBtnClick);
    }

    /// <summary>
    /// Leaves recording as the other tools in their own camera view leave: the design screen is
    /// shown again and the camera goes back to the view it came from.
    /// </summary>
    private void ReturnBtnClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.RecordVideoView);
        CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
    }
}
