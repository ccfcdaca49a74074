/// <summary>
/// New decorate category menu.
/// </summary>
public class NewDecorateSortController : UIController
{
    public NewDecorateSortController() : base(UIType.NewDecorateSortView, UILayer.Back, UIDepth.Forward) { }
}
