using Lanvafen.MelvoVio;

/// <summary>
/// Floor plan design search (户型设计), opened from the search boxes with the typed keyword.
/// </summary>
public class FindDesignController : UIController
{
    public FindDesignController() : base(UIType.FindDesignView, UILayer.Forward, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is the keyword typed in the search box that opened the page; the public design works
    /// with it are listed, as the new design search lists them.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            FindDesignView findView = view as FindDesignView;
            findView.search.TextContent = args[0] as string ?? string.Empty;
            APIHelper.GetDesignWorks(0, -1, -1, -1, -1, string.Empty, findView.search.TextContent, 1, 16, -1, (list, status) =>
            {
                if (status == 0 && findView)
                {
                    findView.supScrollView.FillItem = (i, item) => item.GetComponent<NewWorksView>().FillData(RawImageFlag.Plan, list.Items[i]);
                    findView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
                }
            });
        }
    }
}
