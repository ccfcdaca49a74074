using UnityEngine.UI;

/// <summary>
/// View of CreateBrandController: the new brand's name, logo (picked from a file), description and
/// categories.
/// </summary>
public class CreateBrandView : ViewPresenter
{
    public ImageView close;
    public InputFieldView nameInput;
    public ButtonView logoBtn;
    public RawImage logo;
    public InputFieldView descriptionInput;
    public InputFieldView categorysInput;
    public ButtonView submit;
}
