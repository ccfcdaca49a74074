/// <summary>
/// View of NewRecycleBinController: the deleted plans, each with its name, a restore and a
/// delete-for-good button.
/// </summary>
public class NewRecycleBinView : ViewPresenter
{
    public ImageView close;
    public SupScrollView supScrollView;
}
