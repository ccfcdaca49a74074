/// <summary>
/// View of ThreeDHouseTypeController.
/// </summary>
public class ThreeDHouseTypeImage : ViewPresenter
{
}
