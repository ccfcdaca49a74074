/// <summary>
/// View of BrandController.
/// </summary>
public class BrandManagerView : ViewPresenter
{
}
