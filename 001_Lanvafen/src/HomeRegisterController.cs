/// <summary>
/// Register controller for HomeRegisterView on the Forward layer and depth.
/// </summary>
public class HomeRegisterController : RegisterController
{
    public HomeRegisterController() : base(UIType.HomeRegisterView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
