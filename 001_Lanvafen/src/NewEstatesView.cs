/*
 * A view for estate search that, on awake, finds its search widgets, collects the EstateItemInfo
 * components under the input panel and hides the estate group list. Each frame with a left mouse
 * press, it hands UIUtility.IsHitUI a callback that hides that list again.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewEstatesView : ViewPresenter
{
    public ScrollViewPage estatesScrollView;
    public InputField inputField;
    public ImageView close;
    public GameObject hotGame, floorItem, inputFieldPanel;
    public SelectAreaBtn selectAreaBtn;
    public SupScrollView supScrollView;

    public Transform estateItemGroups;
	public EstateItemInfo[] estateItems;

    protected override void WhenAwake()
    {
        hotGame = transform.Find("Search/HotFloor/Text").gameObject;
        floorItem = transform.Find("Search/HotFloor/FloorItem").gameObject;
        inputFieldPanel = transform.Find("Search/InputFieldPanel").gameObject;

        selectAreaBtn = transform.Find("SelectAreaBtn").GetComponent<SelectAreaBtn>();
        supScrollView = transform.Find("ItemGroup/SupScrollView").GetComponent<SupScrollView>();
		// The collection runs before the group is hidden, because GetComponentsInChildren without
		// includeInactive skips inactive objects.
		estateItems = inputFieldPanel.transform.GetComponentsInChildren<EstateItemInfo>();
		estateItemGroups = inputFieldPanel.transform.Find("EstateItemGroups");
		estateItemGroups.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(inputFieldPanel.transform, null, () =>
            {
                estateItemGroups.gameObject.SetActive(false);
            });
        }
    }
}
