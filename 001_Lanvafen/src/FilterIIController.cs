/// <summary>
/// Picture filter panel shown inside PictureAdjustView (筛选界面).
/// </summary>
public class FilterIIController : UIController
{
    public FilterIIController() : base(UIType.FilterIIView, UILayer.Back, UIDepth.Forward) { }
}
