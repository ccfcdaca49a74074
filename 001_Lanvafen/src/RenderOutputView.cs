/// <summary>
/// View of RenderOutputController.
/// </summary>
public class RenderOutputView : ViewPresenter
{
}
