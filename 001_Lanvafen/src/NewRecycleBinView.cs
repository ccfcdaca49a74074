/// <summary>
/// View of NewRecycleBinController.
/// </summary>
public class NewRecycleBinView : ViewPresenter
{
}
