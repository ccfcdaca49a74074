/// <summary>
/// Create-brand page (创建品牌界面).
/// </summary>
public class CreateBrandController : UIController
{
    public CreateBrandController() : base(UIType.CreateBrandView, UILayer.Forward, UIDepth.LastDepth) { }
}
