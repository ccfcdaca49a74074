/// <summary>
/// View of FilterIIController.
/// </summary>
public class FilterIIView : ViewPresenter
{
}
