/*
 * Holds the design-search screen's drop boxes, search field and button, close control and scroll
 * views for NewFindDesignController. On awake it adds a LanguageView.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewFindDesignView : ViewPresenter {
    public DropBox styleDropBox;
    public DropBox houseTypeDropBox;
    public DropBox areaDropBox;
    public DropBox roomDropBox;
    public ImageView close;
    public ScrollViewPage scrollViewPage;
    public InputField searchInputField;
    public Button searchBtn;
    public SupScrollView supScrollView;
    protected override void WhenAwake() {
        transform.gameObject.AddComponent<LanguageView>();
    }
}
