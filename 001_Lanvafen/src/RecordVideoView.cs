/// <summary>
/// View of RecordVideoController.
/// </summary>
public class RecordVideoView : ViewPresenter
{
}
