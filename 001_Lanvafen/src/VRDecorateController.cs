/// <summary>
/// Decorate menu of the VR mode (VR模式菜单界面).
/// </summary>
public class VRDecorateController : UIController
{
    public VRDecorateController() : base(UIType.VRDecorateView, UILayer.Back, UIDepth.Back) { }
}
