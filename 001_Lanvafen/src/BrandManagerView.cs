using UnityEngine;

/// <summary>
/// View of BrandController: the brands found for the search text, one row each cloned from the
/// hidden brandItem (its Logo and Name children), and the button that opens CreateBrandView.
/// </summary>
public class BrandManagerView : ViewPresenter
{
    public ImageView close;
    public InputFieldView search;
    public ButtonView create;
    public Transform grid;
    public GameObject brandItem;
}
