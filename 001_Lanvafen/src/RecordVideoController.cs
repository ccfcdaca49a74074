/// <summary>
/// Video recording panel (录制视频).
/// </summary>
public class RecordVideoController : UIController
{
    public RecordVideoController() : base(UIType.RecordVideoView, UILayer.Back, UIDepth.Forward) { }
}
