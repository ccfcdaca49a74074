/// <summary>
/// View of DecorateGoodsController: the goods list, one library card (MatItem) per goods.
/// </summary>
public class DecorateGoodsView : ViewPresenter
{
    public SupScrollView goods;
}
