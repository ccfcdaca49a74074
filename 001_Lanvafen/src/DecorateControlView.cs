/// <summary>
/// View of DecorateControlController.
/// </summary>
public class DecorateControlView : ViewPresenter
{
}
