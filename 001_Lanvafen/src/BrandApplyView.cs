/// <summary>
/// View of BrandApplyController.
/// </summary>
public class BrandApplyView : ViewPresenter
{
}
