/// <summary>
/// View of RoomDecoDetailController.
/// </summary>
public class RoomDecoDetailView : ViewPresenter
{
}
