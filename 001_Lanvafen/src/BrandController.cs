/// <summary>
/// Professional certification page (从业认证界面).
/// </summary>
public class BrandController : UIController
{
    public BrandController() : base(UIType.BrandManagerView, UILayer.Forward, UIDepth.LastDepth) { }
}
