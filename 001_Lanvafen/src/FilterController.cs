/// <summary>
/// Filter panel (筛选界面).
/// </summary>
public class FilterController : UIController
{
    public FilterController() : base(UIType.FilterView, UILayer.Back, UIDepth.Forward) { }
}
