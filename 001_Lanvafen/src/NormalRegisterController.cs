/// <summary>
/// Register controller for NormalRegisterView on the Forward layer at LastDepth.
/// </summary>
public class NormalRegisterController : RegisterController
{
    public NormalRegisterController() : base(UIType.NormalRegisterView, UILayer.Forward, UIDepth.LastDepth)
    {
    }
}
