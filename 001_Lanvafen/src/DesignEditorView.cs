using UnityEngine.UI;

/// <summary>
/// View of DesignEditorContoller: the plan's name, description and cover picture.
/// </summary>
public class DesignEditorView : ViewPresenter
{
    public ImageView back;
    public TextView planName;
    public TextView description;
    public RawImage cover;
}
