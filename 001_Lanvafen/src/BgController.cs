/// <summary>
/// Background behind the login and home screens (shown at start while nobody is signed in).
/// </summary>
public class BgController : UIController
{
    public BgController() : base(UIType.BgView, UILayer.Back, UIDepth.Back) { }
}
