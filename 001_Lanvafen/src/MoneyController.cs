/// <summary>
/// Opens MoneyView on the forward layer; if the view exists, its close control uses the shared
/// page-close handler before base setup runs.
/// </summary>
public class MoneyController : UIController
{
    public MoneyController() : base(UIType.MoneyView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (null != view)
        {
            (view as MoneyView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView();
        }
    }
}
