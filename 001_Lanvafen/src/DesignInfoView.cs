using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

/// <summary>
/// View of DesignInfoController (方案信息界面): a design work's name, style, layout, views and
/// description, its gallery as a thumbnail strip with the chosen picture large, and the button
/// that opens the design.
/// </summary>
public class DesignInfoView : ViewPresenter
{
    public DesignWorkInfo designWorkInfo;
    public ImageView back;
    public ImageView close;
    public Text infoName;
    public Text style;
    public Text layout;
    public TextView viewCount;
    public TextView description;
    public TextView picname;
    public RawImageView picture;
    public RawImageScrollView rawImageScrollView;
    /// <summary>
    /// Highlight laid over the chosen thumbnail.
    /// </summary>
    public ViewPresenter hover;
    public ButtonView goAhead;
}
