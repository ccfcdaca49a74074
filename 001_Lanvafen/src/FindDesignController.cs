/// <summary>
/// Floor plan design search (户型设计), opened from the search boxes with the typed keyword.
/// </summary>
public class FindDesignController : UIController
{
    public FindDesignController() : base(UIType.FindDesignView, UILayer.Forward, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is the keyword typed in the search box that opened the page.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            (view as FindDesignView).search.TextContent = args[0] as string ?? string.Empty;
        }
    }
}
