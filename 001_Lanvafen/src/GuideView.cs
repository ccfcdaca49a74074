/// <summary>
/// View of GuideController: the step of the guide being shown.
/// </summary>
public class GuideView : ViewPresenter
{
    public int step;
}
