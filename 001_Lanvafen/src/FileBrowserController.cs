/// <summary>
/// File browser screen (文件浏览器界面). Pictures are chosen through the system dialog
/// (FileBrowser); GetLocalPic marks here whether the chosen picture goes on to the crop tool.
/// </summary>
public class FileBrowserController : UIController
{
    /// <summary>
    /// True when the picture being chosen is to be cropped.
    /// </summary>
    public bool isCropTool;

    public FileBrowserController() : base(UIType.FileBrowserView, UILayer.Top, UIDepth.Forward) { }
}
