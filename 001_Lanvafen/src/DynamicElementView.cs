/// <summary>
/// View of DynamicElementController (动态元素操作): the interaction elements of the model being
/// edited. They can be changed in the editor view; the roaming view only previews them.
/// </summary>
public class DynamicElementView : ViewPresenter
{
    private CameraView cameraType = CameraView.ModelEditorView;

    public void ChangeCameraType(CameraView type)
    {
        cameraType = type;
        ViewGroup.interactable = cameraType == CameraView.ModelEditorView;
    }

    /// <summary>
    /// Marks the model's info as changed so the goods list is refreshed when editing ends.
    /// </summary>
    public void SaveElementInfo()
    {
        Singleton<ModelEditModel>.Instance.isUpdateInfo = true;
    }
}
