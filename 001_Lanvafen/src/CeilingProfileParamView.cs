/// <summary>
/// View of CeilingProfileParamController.
/// </summary>
public class CeilingProfileParamView : ViewPresenter
{
}
