/// <summary>
/// View of VRDecorateController.
/// </summary>
public class VRDecorateView : ViewPresenter
{
}
