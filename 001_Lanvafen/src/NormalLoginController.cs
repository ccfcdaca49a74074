/// <summary>
/// Binds the normal login view to the forward UI layer at the last depth.
/// </summary>
public class NormalLoginController : LoginController
{
    public NormalLoginController() : base(UIType.NormalLoginView, UILayer.Forward, UIDepth.LastDepth)
    {
    }
}
