/// <summary>
/// Environment panel (环境编辑): time of day, skybox, sun, ambient light and quality, shown inside
/// PictureAdjustView. EnvironmentSettingView reads and writes the plan's settings itself.
/// </summary>
public class EnvironmentSettingController : UIController
{
    public EnvironmentSettingController() : base(UIType.EnvironmentSettingView, UILayer.Back, UIDepth.Forward) { }
}
