/// <summary>
/// Panel of the selected decoration goods (装修商品界面).
/// </summary>
public class DecorateControlController : UIController
{
    public DecorateControlController() : base(UIType.DecorateControlView, UILayer.Back, UIDepth.Forward) { }
}
