using UnityEngine.UI;

/// <summary>
/// View of InfoHandleController (资料处理界面): its title, the kind of operation and the id of the
/// goods it started from.
/// </summary>
public class InfoHandleView : ViewPresenter
{
    public Text viewTitle;
    public ImageView close;
    public ImageView back;
    /// <summary>
    /// Kind of operation the page was opened for.
    /// </summary>
    public int operatingType;
    /// <summary>
    /// Id of the goods being handled; -1 when none.
    /// </summary>
    public int oldGoodID = -1;
}
