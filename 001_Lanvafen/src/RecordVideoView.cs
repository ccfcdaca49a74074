using UnityEngine.UI;

/// <summary>
/// View of RecordVideoController.
/// </summary>
public class RecordVideoView : ViewPresenter
{
    public Button returnBtn;
}
