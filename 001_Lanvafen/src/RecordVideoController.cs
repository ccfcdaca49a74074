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
    /// Leaves recording as the other tools in their own camera view leave: the design screen and
    /// the screen the recording was opened from (the effect page, which entering the recording
    /// camera hid) are shown again and the camera goes back to the view it came from, whose switch
    /// gives back the tools bar, mini view and camera bar.
    /// </summary>
    private void ReturnBtnClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
        Singleton<UIManager>.Instance.ShowUI(preUI);
        Singleton<UIManager>.Instance.DestroyUI(UIType.RecordVideoView);
        CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
    }
}
