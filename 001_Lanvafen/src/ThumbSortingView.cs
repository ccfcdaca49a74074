/// <summary>
/// View of ThumbSortingController.
/// </summary>
public class ThumbSortingView : ViewPresenter
{
}
