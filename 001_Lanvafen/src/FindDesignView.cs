/// <summary>
/// View of FindDesignController: the search box carrying the keyword it was opened with, and the
/// design works found with it.
/// </summary>
public class FindDesignView : ViewPresenter
{
    public InputFieldView search;
    public SupScrollView supScrollView;
}
