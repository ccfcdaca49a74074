/// <summary>
/// View of FilterController.
/// </summary>
public class FilterView : ViewPresenter
{
}
