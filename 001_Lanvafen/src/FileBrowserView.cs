/// <summary>
/// View of FileBrowserController.
/// </summary>
public class FileBrowserView : ViewPresenter
{
}
