/// <summary>
/// Decoration detail of one floor plan (单个户型装修详情界面).
/// </summary>
public class RoomDecoDetailController : UIController
{
    public RoomDecoDetailController() : base(UIType.RoomDecoDetailView, UILayer.Forward, UIDepth.Forward) { }
}
