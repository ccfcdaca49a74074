/// <summary>
/// Binds the home login view to the forward UI layer and forward depth.
/// </summary>
public class HomeLoginController : LoginController
{
    public HomeLoginController() : base(UIType.HomeLoginView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
