using Lanvafen.HouseBox.Models;

/// <summary>
/// Parameters of the selected ceiling profile (吊顶长度界面), opened by PolyLofting with the
/// selected poly.
/// </summary>
public class CeilingProfileParamController : UIController
{
    /// <summary>
    /// The ceiling poly whose parameters are shown.
    /// </summary>
    public LowPoly poly;

    public CeilingProfileParamController() : base(UIType.CeilingProfileParamView, UILayer.Back, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is the selected LowPoly.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            poly = args[0] as LowPoly;
        }
    }
}
