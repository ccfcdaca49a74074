/// <summary>
/// Certification application page (认证申请界面).
/// </summary>
public class BrandApplyController : UIController
{
    public BrandApplyController() : base(UIType.BrandApplyView, UILayer.Forward, UIDepth.LastDepth) { }
}
