/// <summary>
/// View of DecorateGoodsController.
/// </summary>
public class DecorateGoodsView : ViewPresenter
{
}
