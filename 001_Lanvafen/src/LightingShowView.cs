/// <summary>
/// View of LightingShowController (灯管预览).
/// </summary>
public class LightingShowView : ViewPresenter
{
}
