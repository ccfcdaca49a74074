/// <summary>
/// View of NewDecorateSortController.
/// </summary>
public class NewDecorateSortView : ViewPresenter
{
}
