/*
 * Holds the layout-works screen's style drop box, search controls, close control and scroll view.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewLayoutWorksView : ViewPresenter {
    public DropBox dropBox;
    public Button searchBtn;
    public InputField searchInputField;
    public ImageView closeBtn;
    public SupScrollView supScrollView;
}
