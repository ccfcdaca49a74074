/// <summary>
/// View of CreateBrandController.
/// </summary>
public class CreateBrandView : ViewPresenter
{
}
