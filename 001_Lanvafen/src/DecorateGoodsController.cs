/// <summary>
/// Goods list of the decorate menu (装修产品列表界面).
/// </summary>
public class DecorateGoodsController : UIController
{
    public DecorateGoodsController() : base(UIType.DecorateGoodsView, UILayer.Back, UIDepth.Forward) { }
}
