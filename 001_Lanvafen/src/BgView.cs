/// <summary>
/// View of BgController.
/// </summary>
public class BgView : ViewPresenter
{
}
