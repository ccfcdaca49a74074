/// <summary>
/// Recycle bin of my designs (回收站).
/// </summary>
public class NewRecycleBinController : UIController
{
    public NewRecycleBinController() : base(UIType.NewRecycleBinView, UILayer.Forward, UIDepth.Forward) { }
}
