/// <summary>
/// View of FindDesignController: the search box carrying the keyword it was opened with.
/// </summary>
public class FindDesignView : ViewPresenter
{
    public InputFieldView search;
}
