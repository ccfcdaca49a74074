/// <summary>
/// Thumbnail sorting page (缩略图分类界面).
/// </summary>
public class ThumbSortingController : UIController
{
    public ThumbSortingController() : base(UIType.ThumbSortingView, UILayer.Top, UIDepth.Forward) { }
}
