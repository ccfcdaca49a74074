/// <summary>
/// Render output panel (渲染输出面板), opened from the tools bar.
/// </summary>
public class RenderOutputController : UIController
{
    public RenderOutputController() : base(UIType.RenderOutputView, UILayer.Back, UIDepth.Forward) { }
}
